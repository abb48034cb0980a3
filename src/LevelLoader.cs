/*
 * Turns a level's JSON map into a LevelDefinition. GetLevelDefinition picks the JSON for a level
 * id from levelConfig, falling back to defaultLevel, and lets JsonUtility fill the public fields.
 * SetData then builds row-major 2D grids from the flat layer arrays and parses the map's string
 * properties into numbers, throwing when a required layer or property is absent. The nested
 * serializable classes mirror the JSON shape. LayerConfig maps element ids to layer names, and the
 * health data classes carry per-element remaining health for a cell.
 */
using System;
using System.Linq;
using UnityEngine;

[Serializable]
public class LevelLoader : MonoBehaviour
{
    [SerializeField] LevelConfig levelConfig;
    [SerializeField] TextAsset defaultLevel;

    public LevelDefinition GetLevelDefinition(int levelId)
    {
        TextAsset file;
        // Ids of 0 or below always use defaultLevel.
        if (levelId > 0)
        {
            try
            {
                // Any exception from this lookup falls back to defaultLevel.
                file = levelConfig.levels.Find(level => level.id == levelId).jsonFile;
            }
            catch
            {
                file = defaultLevel;
            }
        } else
        {
            file = defaultLevel;
        }

        // JsonUtility does not serialize multidimensional arrays, so the int[,] grids stay unset
        // until SetData builds them.
        var levelDefinition = JsonUtility.FromJson<LevelDefinition>(file.text);
        levelDefinition.SetData();
        return levelDefinition;
    }

    [Serializable] public class Layer
    {
        public int[] data;
        public int height;
        public int id;
        public string name;
        public int opacity;
        public Property[] properties;
        public string type;
        public bool visible;
        public int width;
        public int x;
        public int y;
    }

    [Serializable] public class Parameter
    {
        public int[] values;
        /// <summary>
        /// The first number; a single-number parameter such as "5" holds just [5].
        /// </summary>
        public int Value => values[0];
        public Parameter(string parseString)
        {
            // "3-12" becomes [3, 12]. Any part that is not an integer throws.
            values = parseString.Split('-').Select(s => Convert.ToInt32(s)).ToArray();
        }
    }

    [Serializable] public class Property
    {
        public string name;
        public string value;
    }

    [Serializable] public class Tileset
    {
        public int firstgid;
        public string source;
    }

    [Serializable] public class LevelDefinition
    {
        /// <summary>
        /// Layer names are matched exactly and case-sensitively against the JSON layer names.
        /// </summary>
        public const string PiecesLayerName = "pieces";
        public const string AttachmentsLayerName = "attachments";
        public const string HolesLayerName = "holes";
        public const string DropsLayerName = "drops";
        public const string PathsLayerName = "paths";
        public const string BlockersLayerName = "blockers";

        /// <summary>
        /// Map-level property names, also matched exactly; a missing one makes SetProperties throw.
        /// </summary>
        const string PiecesTypesPropertyName = "PieceTypes";
        const string SpiritTypesPropertyName = "Spirit Helpers";
        const string SpiritCountsPropertyName = "Spirit Counts";
        const string MovesCountPropertyName = "Moves Count";
        const string LevelGoalTypePropertyName = "Level Goal Type";
        const string LevelGoalParameterPropertyName = "Level Goal Parameter";
        const string LevelGoalCountPropertyName = "Level Goal Count";
        const string IndicatorGoalCountPropertyName = "Star Goals";

        public LayerConfig layerConfig = new LayerConfig();

        public int height;
        public int width;
        public int tileheight;
        public int tilewidth;
        public Layer[] layers;
        public Tileset[] tilesets;
        public Property[] properties;

        /// <summary>
        /// Each grid is indexed [y, x], row first.
        /// </summary>
        public int[,] piecesData;
        public int[,] attachmentsData;
        public int[,] holesData;
        public int[,] dropsData;
        public int[,] pathsData;
        public int[,] blockersData;

        public BlockerProperties blockersProperties;
        public DropProperties dropProperties;

        public int[] elementsId;
        public int[] spiritHelpers;
        public int[] spiritCounts;
        public int movesCount;
        public int levelGoalType;
        public int[] levelGoalCounts;
        public Parameter[] levelGoalParameters;
        public int[] IndicatorGoalCount;

        public CellHealthData cellAttachmentsHealthData;

        /// <summary>
        /// Layers are read before properties, and either step throws if its named entry is missing.
        /// </summary>
        public void SetData()
        {
            SetLayersData();
            SetProperties();
        }

        public void SetLayersData()
        {
            // Each grid is allocated height by width and starts filled with 0.
            piecesData = new int[height, width];
            attachmentsData = new int[height, width];
            holesData = new int[height, width];
            dropsData = new int[height, width];
            pathsData = new int[height, width];
            blockersData = new int[height, width];
            var piecesLayer = ExtractLayer(PiecesLayerName);
            var attachmentsLayer = ExtractLayer(AttachmentsLayerName);
            var holesLayer = ExtractLayer(HolesLayerName);
            var dropsLayer = ExtractLayer(DropsLayerName);
            var pathsLayer = ExtractLayer(PathsLayerName);
            var blockersLayer = ExtractLayer(BlockersLayerName);

            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    // The flat index is x plus y times width; with width 9, cell x=2, y=3 reads
                    // entry 29. A layer array shorter than width times height throws.
                    dropsData[y, x] = dropsLayer.data[x + y * width];
                    holesData[y, x] = holesLayer.data[x + y * width];
                    pathsData[y, x] = pathsLayer.data[x + y * width];
                    blockersData[y, x] = blockersLayer.data[x + y * width];
                    // Pieces and attachments are copied only where the holes layer has 0, so hole
                    // cells keep 0 in those two grids.
                    if (holesData[y, x] == 0)
                    {
                        piecesData[y, x] = piecesLayer.data[x + y * width];
                        attachmentsData[y, x] = attachmentsLayer.data[x + y * width];
                    }
                }
            }

            // Both constructors read named properties from their layer's own property list.
            blockersProperties = new BlockerProperties(blockersLayer);
            dropProperties = new DropProperties(dropsLayer);
        }

        public void SetProperties()
        {
            // "1,2,5" becomes [1, 2, 5].
            elementsId = ExtractProperty(PiecesTypesPropertyName).value.Split(',').Select(s => Convert.ToInt32(s)).ToArray();
            var spiritTypes = ExtractProperty(SpiritTypesPropertyName).value;
            // An empty value gives an empty array. Without this check, splitting "" yields [""],
            // which Convert.ToInt32 rejects.
            spiritHelpers = spiritTypes == string.Empty ? new int[] { } : spiritTypes.Split(',').Select(s => Convert.ToInt32(s)).ToArray();

            var spiritCounts = ExtractProperty(SpiritCountsPropertyName).value;
            this.spiritCounts = spiritCounts == string.Empty ? new int[] { } : spiritCounts.Split(',').Select(s => Convert.ToInt32(s)).ToArray();

            movesCount = Convert.ToInt32(ExtractProperty(MovesCountPropertyName).value);
            levelGoalType = Convert.ToInt32(ExtractProperty(LevelGoalTypePropertyName).value);
            // Each comma entry becomes a Parameter, so "3-12,5" gives two parameters, [3, 12] and
            // [5].
            levelGoalParameters = ExtractProperty(LevelGoalParameterPropertyName).value.Split(',').Select(s=> new Parameter(s)).ToArray();
            // These two lists have no empty-string check, so an empty value throws.
            levelGoalCounts = ExtractProperty(LevelGoalCountPropertyName).value.Split(',').Select(s => Convert.ToInt32(s)).ToArray();
            IndicatorGoalCount = ExtractProperty(IndicatorGoalCountPropertyName).value.Split(',').Select(s => Convert.ToInt32(s)).ToArray();
        }

        private Property ExtractProperty(string propertyName)
        {
            // Returns the first property with that exact name, so a duplicate name later in the
            // array is ignored.
            var property = Array.Find(properties, p => p.name == propertyName);
            if (property == null)
            {
                throw new Exception(propertyName + " property not found");
            }

            return property;
        }

        private Layer ExtractLayer(string layerName)
        {
            // The first layer with a matching name wins.
            var predefinedLayer = Array.Find(layers, l => l.name == layerName);
            if (predefinedLayer == null)
            {
                throw new Exception(layerName + " layer not found");
            }


            return predefinedLayer;
        }

        /// <summary>
        /// Replaces any earlier health data as a whole.
        /// </summary>
        public void InstallCellHealthData(ElementHealthData[] pieceHealthData, AttachmentsHealthData[] attachmentsHealthData)
        {
            cellAttachmentsHealthData = new CellHealthData(pieceHealthData, attachmentsHealthData);
        }

        public void InstallLayerData(string layerName, int[] data)
        {
            // Only the raw flat array changes. The grids stay as they were until SetLayersData
            // runs again. The name must match an existing layer.
            var layer = Array.Find(layers, l => l.name == layerName);
            layer.data = data;
        }
    }

    /// <summary>
    /// The parameterless constructor keeps the empty-array defaults. The other constructor stores
    /// the given arrays as passed.
    /// </summary>
    [Serializable]
    public class CellHealthData
    {
        public ElementHealthData[] piecesHealthData = new ElementHealthData[] { };
        public AttachmentsHealthData[] attachmentsHealthData = new AttachmentsHealthData[] { };

        public CellHealthData()
        {

        }

        public CellHealthData(ElementHealthData[] piecesHealthData, AttachmentsHealthData[] attachmentsHealthData)
        {
            this.piecesHealthData = piecesHealthData;
            this.attachmentsHealthData = attachmentsHealthData;
        }
    }

    [Serializable]
    public class AttachmentsHealthData
    {
        public ElementHealthData[] attachmentDatas = new ElementHealthData[] { };

        public AttachmentsHealthData()
        {

        }

        public AttachmentsHealthData(ElementHealthData[] attachmentDatas)
        {
            this.attachmentDatas = attachmentDatas;
        }
    }

    [Serializable]
    public class ElementHealthData
    {
        public int id;
        public int remainingHealth;
        public ElementHealthData()
        {

        }

        public ElementHealthData(int id, int remainingHealth)
        {
            this.id = id;
            this.remainingHealth = remainingHealth;
        }
    }

    [Serializable]
    public class LayerConfig
    {
        /// <summary>
        /// Ids used by GetLayerNameById; the holes entry covers 100 through 127.
        /// </summary>
        public LayerData[] layerDatas = new LayerData[]
        {
            new LayerData(LevelDefinition.PiecesLayerName, 2, 3, 4, 5, 6, 7, 8, 10, 11, 12, 13, 52, 53, 55, 56, 57, 58),
            new LayerData(LevelDefinition.HolesLayerName, Enumerable.Range(100, 28).ToArray()),
            new LayerData(LevelDefinition.DropsLayerName, 99),
            new LayerData(LevelDefinition.AttachmentsLayerName, 1100, 1112, 1011, 1010, 1311, 1310, 1313, 20, 21, 22, 23, 24, 25, 26, 35, 40, 41, 48, 49),
            new LayerData(LevelDefinition.BlockersLayerName, 30, 31,32, 33)
        };

        public string GetLayerNameById(int id)
        {
            // Returns the name of the first LayerData whose id list contains the id. An id in no
            // list logs an error.
            var layer = layerDatas.FirstOrDefault(x => x.ids.Contains(id));
            if(layer == null)
            {
                Debug.LogError(string.Format("Cant find layer name for {0}", id));
            }
            return layer.name;
        }
    }

    [Serializable]
    public class LayerData
    {
        public string name;
        public int[] ids;

        /// <summary>
        /// params lets the ids be listed inline, as in the layerDatas table.
        /// </summary>
        public LayerData(string name, params int[] ids)
        {
            this.name = name;
            this.ids = ids;
        }
    }

    public class BlockerProperties
    {
        public int maxCount;

        public int group1UnlockCount;
        public int group2UnlockCount;
        public int group3UnlockCount;

        public BlockerProperties(Layer blockersLayer)
        {
             // Each named property must exist on the layer, or reading .value throws, and its text
             // must be an integer.
             maxCount = Convert.ToInt32(Array.Find(blockersLayer.properties, p => p.name == "Max Count").value);
             group1UnlockCount = Convert.ToInt32(Array.Find(blockersLayer.properties, p => p.name == "Group 1 Unlock Count").value);
             group2UnlockCount = Convert.ToInt32(Array.Find(blockersLayer.properties, p => p.name == "Group 2 Unlock Count").value);
             group3UnlockCount = Convert.ToInt32(Array.Find(blockersLayer.properties, p => p.name == "Group 3 Unlock Count").value);
        }
    }

    public class DropProperties
    {
        public int maxCount;
        public int itemId;
        public DropProperties(Layer dropsLayer)
        {
            // Same rule for the drops layer's two properties.
            maxCount = Convert.ToInt32(Array.Find(dropsLayer.properties, p => p.name == "DropItemMaxCount").value);
            itemId = Convert.ToInt32(Array.Find(dropsLayer.properties, p => p.name == "DropItemType").value);
        }
    }
}
