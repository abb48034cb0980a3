/*
 * Settings asset read through DialogueSceneManager: the fade time for speech text and whether
 * speech audio plays.
 */
using UnityEngine;


[CreateAssetMenu(fileName = "DialoguesSettings", menuName = "Dialogue/Settings", order = 3)]
public class DialoguesSettings : ScriptableObject
{
    [Header("Dialogues Settings:")]
    public float TextAnimationTimeSec;
    public bool SoundsIsActive;

    [Space(20)]
    [Header("Editor Settings:")]
    public string SPREADSHEET_ID = "YOUR_SPREADSHEET_ID";
}
