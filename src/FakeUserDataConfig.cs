/*
 * Defines a ScriptableObject asset, made from the editor's Create menu, that holds a serialized
 * text asset and a list of fake user records.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

[CreateAssetMenu(fileName = "FakeUserDataConfig", menuName = "ScriptableObjects/Configs/FakeUserDataConfig", order = 1)]
public class FakeUserDataConfig : ScriptableObject
{
    [SerializeField]
    private TextAsset textAsset;

    public FakeUserDatas fakeUserDatas = new FakeUserDatas();
}

/// <summary>
/// Marked Serializable so Unity can store the list inside the config asset.
/// </summary>
[Serializable]
public class FakeUserDatas
{
    public List<UserData> fakeUsers = new List<UserData>();
}
