/*
 * Holds the cell sprite and derives a cell's size in world units from it.
 */
using UnityEngine;


[CreateAssetMenu(
    fileName = "CellsConfig",
    menuName = "ScriptableObjects/Configs/Cell",
    order = 1)]
public class CellsConfig : ScriptableObject
{
    public Sprite cellSprite;

    public Vector2 CellSize 
    { 
        get {
            // Uses the whole texture divided by pixelsPerUnit: a 256-pixel texture at 100 pixels
            // per unit gives 2.56 units.
            return new Vector2(cellSprite.texture.width / cellSprite.pixelsPerUnit,
                cellSprite.texture.height / cellSprite.pixelsPerUnit);
        } 
    }
}
