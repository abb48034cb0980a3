/*
 * Chooses which help entry explains a level's goal. The level-definition overload turns the goal
 * type and its parameters into an entry id, then searches datas for it; the int overload searches
 * by id directly. A missing id gives null.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "HelpGameplayLevelGoalConfig", menuName = "ScriptableObjects/Configs/HelpGameplayLevelGoalConfig", order = 1)]
public class HelpGameplayLevelGoalConfig : ScriptableObject
{
    public const string KEY_PREFIX = "HelpDescription";
    public HelpGameplayLevelGoalData[] datas;

    /// <summary>
    /// Piece types that have their own help entry and are used as the id unchanged.
    /// </summary>
    private int[] correctPieceType = {
        GridElement.COICE,
        GridElement.COICE_SPECIAL_BOMB,
        GridElement.COICE_SPECIAL_INVERTER,
        GridElement.COICE_SPECIAL_MAGNET,
        GridElement.COICE_SPECIAL_FROST,
        GridElement.COICE_SPECIAL_SWAP,
        GridElement.BLINK,
        GridElement.BLINK_SPECIAL_CROSS_BOMB,
        GridElement.CHEST,
        GridElement.GRID_BLOCKER_COIN
        };

    /// <summary>
    /// Maps a base piece type to its partial variants, so a goal on BLINK_1_2 shows the help for
    /// BLINK.
    /// </summary>
    private Dictionary<int, int[]> mergePieceTypes = new Dictionary<int, int[]>()
    {
        {GridElement.BLINK, new int[] {GridElement.BLINK_1_2, GridElement.BLINK_2_2 } },
        {GridElement.BLINK_SPECIAL_CROSS_BOMB,  new int[] {GridElement.BLINK_SPECIAL_CROSS_BOMB_1_3, GridElement.BLINK_SPECIAL_CROSS_BOMB_2_3, GridElement.BLINK_SPECIAL_CROSS_BOMB_3_3 } },
        {GridElement.CHEST,  new int[] {GridElement.CHEST_1, GridElement.CHEST_2 } }
    };

    private UserData userData { get { return GlobalPlayerDataProvider.getInstance().globalUserData; } }

    public HelpGameplayLevelGoalData GetLevelGoalData(int levelId, LevelLoader.LevelDefinition levelDefinition)
    {
        // Stays 0 for goal types with no case below, such as 6, so the lookup then matches only an
        // entry whose id is 0, or returns null.
        int typeId = 0;

        switch (levelDefinition.levelGoalType)
        {
            case 0:
                // The piece type comes from the first value of the first goal parameter, so the
                // definition must hold at least one of each.
                int pieceType = levelDefinition.levelGoalParameters[0].values[0];
                if (correctPieceType.Contains(pieceType))
                {
                    typeId = pieceType;
                }
                else
                {
                    // Pieces not listed directly are matched against the merge variants; a piece
                    // found in neither list leaves typeId at 0.
                    foreach(var item in mergePieceTypes)
                    {
                        if (item.Value.Contains(pieceType))
                        {
                            typeId = item.Key;
                            break;
                        }
                    }
                }
                // This runs after the piece lookup, so any nonzero blocker entry overrides it with
                // the blocker-coin help.
                foreach (var blockersData in levelDefinition.blockersData)
                {
                    if (blockersData != 0)
                    {
                        typeId = GridElement.GRID_BLOCKER_COIN;
                        break;
                    }
                }
                break;
            case 1:
               // Offsets the parameter by 101; a Value of 3 gives id 104.
               int specialPieceType = levelDefinition.levelGoalParameters[0].Value + 101;
                typeId = specialPieceType;
             
                break;
            case 2:
                // Goal types 2 to 9 map to 300 plus the type, for example 7 to 307.
                typeId = 302;
                break;
            case 3:
                typeId = 303;
                break;
            case 4:
                typeId = 304;
                break;
            case 5:
                typeId = 305;
                break;
            case 7:
                typeId = 307;
                break;
            case 8:
                typeId = 308;
                break;
            case 9:
                typeId = 309;
                break;
        }

        return datas.FirstOrDefault(x => x.id == typeId);
    }

    public HelpGameplayLevelGoalData GetLevelGoalData(int id)
    {
        return datas.FirstOrDefault(x => x.id == id);
    }
}
