/*
 * Config asset mapping each GameElementAnimation type to a default asset path plus optional
 * per-variation paths. Lookup takes the first entry of the requested type, then the first
 * variation whose number matches, falling back to defaultPath; an unknown type yields an empty
 * string, which GameElementVisual reports as NotImplemented.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "GameElementVisualPaths", menuName = "ScriptableObjects/Visuals/GameElementVisualPaths", order = 1)]
public class GameElementVisualPaths : ScriptableObject
{
    [System.Serializable]
    public class AnimationEntry
    {
        [HideInInspector] public string name;
        public GameElementAnimation type;
        public string defaultPath;
        public List<AnimationVariation> variations;
    }

    [System.Serializable]
    public class AnimationVariation
    {
        public int variation;
        public string path;
    }

    [SerializeField] private List<AnimationEntry> entries;

    /// <summary>
    /// Example: a type with variations 1 and 2, asked for variation 3, returns defaultPath. The
    /// default argument is 0, while requests default to -1.
    /// </summary>
    public string AnimationPath(GameElementAnimation type, int variation = 0)
    {
        foreach (var animEntry in entries)
        {
            if (animEntry.type == type)
            {
                foreach (var tuple in animEntry.variations)
                {
                    if (tuple.variation == variation)
                    {
                        return tuple.path;
                    }
                }

                return animEntry.defaultPath;
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Same lookup as AnimationPath, returning the same path string.
    /// </summary>
    public string GetAnimationEntry(GameElementAnimation type, int variation = 0)
    {
        foreach (var animEntry in entries)
        {
            if (animEntry.type == type)
            {
                foreach (var tuple in animEntry.variations)
                {
                    if (tuple.variation == variation)
                    {
                        return tuple.path;
                    }
                }

                return animEntry.defaultPath;
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Keeps each hidden entry name in step with its type so inspector lists show readable labels.
    /// </summary>
    private void OnValidate()
    {
        foreach (var entry in entries)
        {
            entry.name = entry.type.ToString();
        }
    }
}
