/*
 * Serializable pair of strings naming a localization database and an entry key.
 */
using System;
using UnityEngine;
using UnityEngine.Localization;

[Serializable]
public class LocalizableTextKey
{
    public string database;
    public string key;
}
