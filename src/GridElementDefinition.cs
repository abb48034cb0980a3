using System;
using UnityEngine;

/**
    Whenever a new piece is generator, it will receive an instance of this blueprint class.
    Each piece uses the information to populate its own fields.
    It has two important values:
     - Prefab                   The prefab which the piece will instantiate
     - MatchId                  A unique id which defines the type of the piece
                                Pieces with the same match id will match with each other
*/
[Serializable]
public class GridElementDefinition
{
    /// <summary>
    /// A piece blueprint: prefab, preview sprite, destruction sound, colour and definition data.
    /// </summary>
    [HideInInspector]
    public string name;
    public GridElementDefinitionData data;
    public GameObject prefab;
    public Sprite previewImage;
    public string destructionSoundName;
    public Color rgbColor = Color.white;

    /// <summary>
    /// Builds the inspector name as "prefab (definition id)" and fills a missing preview from the
    /// prefab's first SpriteRenderer, including inactive children.
    /// </summary>
    public void UpdateName() { 
        if (prefab != null) {
            name = prefab.name + " (" + data.DefintionId.ToString() + ")";
        } else
        {
            Debug.LogError("Missing prefab for piece with id " + data.InstanceId.ToString());
        }
        if (previewImage == null) {
            // Any missing component along the chain throws; the catch leaves the preview null.
            try
            {
                previewImage = prefab
                    .GetComponent<IGridElement>()
                    .GetVisualComponent()
                    .GetComponentInChildren<SpriteRenderer>(includeInactive: true)
                    .sprite;
            } catch { }
        }
    }
}
