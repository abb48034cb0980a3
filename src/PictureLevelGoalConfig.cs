/*
 * Asset holding images keyed by integer id; FindImageById returns the image of the first entry
 * with that id.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "PictureLevelGoalConfig", menuName = "ScriptableObjects/Configs/PictureLevelGoalConfig", order = 1)]
public class PictureLevelGoalConfig : ScriptableObject
{
    public List<PictureLevelGoalData> pictureLevelGoalDatas;

    /// <summary>
    /// With no matching id, FirstOrDefault gives null and reading image throws a
    /// NullReferenceException.
    /// </summary>
    public Texture2D FindImageById(int id)
    {
        return pictureLevelGoalDatas.FirstOrDefault(x => x.id == id).image;
    }
}

[System.Serializable]
public class PictureLevelGoalData
{
    public int id;
    public Texture2D image;
}
