/*
 * The character list asset is loaded once from Resources and cached in a static field.
 * speechCharacterObjects copies its Characters into an array, or returns a single placeholder
 * named -None with no skeleton when the list is empty. FindObjectByName returns the first exact
 * name match, or null.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "SpeechCharacterObjects", menuName = "Dialogue/SpeechCharacterObjects", order = 2)]
public class SpeechCharacterObjects : ScriptableObject
{
    static SpeechCharacterObjects instance;
    public List<SpeechCharacterObject> Characters;

    public static SpeechCharacterObjects Instance
    {
        get
        {
            if (instance == null)
            {
                instance = Resources.Load("DialogueSystem/SpeechCharactersObject") as SpeechCharacterObjects;
            }

            return instance;
        }
    }

    public static SpeechCharacterObject[] speechCharacterObjects
    {
        get
        {
            SpeechCharacterObject[] result = Instance.Characters.ToArray();

            if (result.Length != 0)
            {
                return result;
            }

            // The placeholder lets a character named -None still resolve to an entry, with zero
            // offset and scale 1.
            return new SpeechCharacterObject[]
            {
                new SpeechCharacterObject($"-{SpeechCharacterData.FixedAnimNames.None}", null, Vector2.zero, 1),
            };
        }
    }

    public static SpeechCharacterObject FindObjectByName(string name)
    {
        SpeechCharacterObject result = speechCharacterObjects.FirstOrDefault(charObj => charObj.Name == name);

        return result;
    }
}
