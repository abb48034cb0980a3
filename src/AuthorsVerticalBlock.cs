/*
 * Holds inspector references for one block of the authors screen: a localized header, a list of
 * localized name entries and an array of localized string keys, plus two static prefab paths.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Components;

public class AuthorsVerticalBlock : MonoBehaviour
{
    [SerializeField] public LocalizeStringEvent header;
    [SerializeField] public List<LocalizeStringEvent> names;
    [SerializeField] public LocalizedString[] keys;

    private static string headerEntryPrefabPath = "Authors/HeaderEntry.prefab";
    private static string nameEntryPrefabPath = "Authors/NameEntry.prefab";
    
   
}
