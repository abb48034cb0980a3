/*
 * Per-character data looked up by name: the Spine skeleton asset, the offset from the centre, and
 * the scale, which defaults to 1.
 */
using Spine.Unity;
using UnityEngine;

[System.Serializable]
public class SpeechCharacterObject
{
    public string Name;
    public SkeletonDataAsset SkeletonDataAsset;
    public Vector2 PosFromCenter;
    public float ScaleFactor = 1;

    public SpeechCharacterObject(string name, SkeletonDataAsset skeletonDataAsset, Vector2 posFromCenter, float scaleFactor)
    {
        Name = name;
        SkeletonDataAsset = skeletonDataAsset;
        PosFromCenter = posFromCenter;
        ScaleFactor = scaleFactor;
    }
}
