/*
 * Holds every grid element definition and answers lookups by DefintionId. Each lookup scans the
 * array with First, which throws when no definition matches. The Find and Is methods let that
 * exception through. The sprite, color and sound getters catch it, log an error and return null,
 * Color.clear or an empty string.
 */
using System.Linq;

using UnityEngine;


[CreateAssetMenu(
    fileName = "PiecesConfig",
    menuName = "ScriptableObjects/Configs/Piece",
    order = 1)]
public class PiecesConfig : ScriptableObject
{
    public GridElementDefinition[] definitions;

    public GridElementDefinitionData FindPieceDataById(int id)
    {
        return definitions.ToList().First(piece => piece.data.DefintionId == id).data;
    }

    public GameObject FindPiecePrefabById(int id)
    {
        return definitions.ToList().First(piece => piece.data.DefintionId == id).prefab;
    }

    
    public Sprite GetSpritePreviewForId(int id)
    {
        try
        {
            return definitions.ToList().First(piece => piece.data.DefintionId == id).previewImage;
        }catch
        {
            Debug.LogError("Could not find preview for " + id);
        }
        return null;
    }

    public Color GetRgbColorForId(int id)
    {
        try
        {
            return definitions.ToList().First(piece => piece.data.DefintionId == id).rgbColor;
        }catch
        {
            Debug.LogError("Could not find preview for " + id);
        }
        return Color.clear;
    }

    public string GetDestructionSoundForPieceId(int id)
    {
        try
        {
            return definitions.ToList().First(piece => piece.data.DefintionId == id).destructionSoundName;
        }catch
        {
            Debug.LogError("Could not find preview for " + id);
        }
        return string.Empty;
    }
  
    public bool IsColoredPiece(int? id)
    {
        // A null id counts as uncoloured, and no lookup is made.
        return id != null ? FindPieceDataById((int)id).IsColored : false;
    }

    public bool IsBonusPiece(int id)
    {
        return FindPieceDataById(id).IsBonus;
    }

    public bool IsObstaclePiece(int id)
    {
        return FindPieceDataById(id).IsObstacle;
    }

    public bool IsDropPiece(int id)
    {
        // Checks a fixed id rather than a flag from the definitions.
        return id == 98;
    }

	/// <summary>
	/// Unity runs this in the editor when the asset changes; it calls UpdateName on each
	/// definition.
	/// </summary>
	private void OnValidate()
    {
        foreach (var item in definitions)
        {
            item.UpdateName();
        }
    }
}
