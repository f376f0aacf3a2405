/*
 * Builds one level's definition from JSON: its scalar settings, two Factor weight sets, two
 * LevelTargetItem goals and a grid of LevelItem cells. ReadFromJson drives the whole read and
 * calls ReadItemsArray, which relies on rows and cols having been read first. Each nested object
 * is created new and then filled by its own ReadFromJson. The grid leaves a cell null wherever the
 * source entry is null. When the items list is absent, the grid becomes a FIELD_SIZE square in
 * which every cell has an empty tile.
 */
using System.Collections.Generic;
using JsonObject;

namespace LevelLoading
{
    public class Level
    {
        private const string BOSSCOLOR_KEY = "bossColor";
        private const string FACTOR_KEY = "factor";
        private const string FACTOR2_KEY = "factor2";
        private const string ID_KEY = "id";
        private const string LEVEL_KEY = "level";
        private const string MOVES_KEY = "moves";
        private const string COLS_KEY = "cols";
        private const string ROWS_KEY = "rows";
        private const string SEASON_KEY = "season";
        private const string BRONZE_KEY = "bronze";
        private const string SILVER_KEY = "silver";
        private const string GOLD_KEY = "gold";
        private const string TARGET1_KEY = "target1";
        private const string TARGET2_KEY = "target2";
        /// <summary>
        /// Keys from TILE_KEY down are cell keys used by ReadItemsArray. STATE_KEY and COLOR_KEY
        /// are never switch cases. They are read only alongside ice, rune or cstone.
        /// </summary>
        private const string TILE_KEY = "tile";
        private const string ROPE_KEY = "rope";
        private const string STONE_KEY = "stone";
        private const string ICE_KEY = "ice";
        private const string STATE_KEY = "state";
        private const string RUNE_KEY = "rune";
        private const string CSTONE_KEY = "cstone";
        private const string LAVA_KEY = "lava";
        private const string BOSS_KEY = "boss";
        private const string COLOR_KEY = "color";
        private const string WEB_KEY = "net";
        private const string SPIDER_KEY = "spider";

        public string bossColor;
        public Factor factor;
        public Factor factor2;
        public int id;
        /// <summary>
        /// Indexed [row, column] and sized rows by cols, except in the fallback case where the
        /// level has no items list.
        /// </summary>
        public LevelItem[,] items;
        public int season;
        public int level;
        public int moves;
        public int cols;
        public int rows;
        public int bronze;
        public int silver;
        public int gold;
        public LevelTargetItem target1;
        public LevelTargetItem target2;

        public void ReadFromJson(JSON jsonObject)
        {
            bossColor = jsonObject.ToString(BOSSCOLOR_KEY);

            // Both factor sets are always allocated, so callers see non-null factor and factor2
            // after a read.
            JSON factorJSON = jsonObject.ToJSON(FACTOR_KEY);
            factor = new Factor();
            factor.ReadFromJson(factorJSON);

            JSON factor2JSON = jsonObject.ToJSON(FACTOR2_KEY);
            factor2 = new Factor();
            factor2.ReadFromJson(factor2JSON);

            id = jsonObject.ToInt(ID_KEY);
            cols = jsonObject.ToInt(COLS_KEY);
            rows = jsonObject.ToInt(ROWS_KEY);
            level = jsonObject.ToInt(LEVEL_KEY);
            season = jsonObject.ToInt(SEASON_KEY);
            moves = jsonObject.ToInt(MOVES_KEY);
            // rows and cols must be assigned above before this call, because ReadItemsArray sizes
            // the grid from them. If the "items" key is missing, or its value is not a
            // List<object>, null is passed and the fallback grid is built.
            ReadItemsArray(jsonObject.fields.ContainsKey("items") ? jsonObject.fields["items"] as List<object> : null);
            bronze = jsonObject.ToInt(BRONZE_KEY);
            silver = jsonObject.ToInt(SILVER_KEY);
            gold = jsonObject.ToInt(GOLD_KEY);
            // Both targets are always allocated. LevelTargetItem.ReadFromJson skips a null object,
            // so if ToJSON yields null, that target keeps zero counts and a null color.
            JSON target1JSON = jsonObject.ToJSON(TARGET1_KEY);
            target1 = new LevelTargetItem();
            target1.ReadFromJson(target1JSON);
            JSON target2JSON = jsonObject.ToJSON(TARGET2_KEY);
            target2 = new LevelTargetItem();
            target2.ReadFromJson(target2JSON);
        }

        /// <summary>
        /// Each outer entry is row i and each inner entry is cell j, written to items[i, j]. More
        /// entries than rows or cols would index out of bounds; fewer entries leave the trailing
        /// cells null. For example, with rows=2, cols=3 and lines [[a,null,b],null], only [0,0] and
        /// [0,2] get a LevelItem and the other four cells stay null.
        /// </summary>
        private void ReadItemsArray(List<object> lines)
        {
            items = new LevelItem[rows, cols];
            if (lines != null)
            {
                for (int i = 0; i < lines.Count; i++)
                {
                    if (lines[i] != null)
                    {
                        // This local list shadows the items field, which is why the grid is
                        // written through this.items in the loop below.
                        List<object> items = lines[i] as List<object>;
                        for (int j = 0; j < items.Count; j++)
                        {
                            if (items[j] != null)
                            {
                                JSON item = items[j] as JSON;
                                this.items[i, j] = new LevelItem();
                                // Walks the keys the cell actually has instead of probing each
                                // known key. As a result, only keys that are present assign
                                // fields, and unknown keys fall to default and are ignored.
                                foreach(var key in item.fields.Keys)
                                {
                                    switch(key)
                                    {
                                        case TILE_KEY:
                                            this.items[i, j].tile = item.ToString(TILE_KEY);
                                            break;
                                        case ROPE_KEY:
                                            this.items[i, j].rope = item.ToBoolean(ROPE_KEY);
                                            break;
                                        case WEB_KEY:
                                            this.items[i,j].web = item.ToBoolean(WEB_KEY);
                                            break;
                                        case STONE_KEY:
                                            this.items[i, j].stone = item.ToInt(STONE_KEY);
                                            break;
                                        // Ice also pulls the companion "state" value from the same
                                        // cell.
                                        case ICE_KEY:
                                            this.items[i, j].ice = item.ToBoolean(ICE_KEY);
                                            this.items[i, j].state = item.ToInt(STATE_KEY);
                                            break;
                                        // Both rune and cstone write color. When a cell has both
                                        // keys, the same color value is read twice.
                                        case RUNE_KEY:                                            
                                            this.items[i, j].rune = item.ToBoolean(RUNE_KEY);
                                            this.items[i, j].color = item.ToString(COLOR_KEY);
                                            break;
                                        case CSTONE_KEY:
                                            this.items[i, j].cstone = item.ToBoolean(CSTONE_KEY);
                                            this.items[i, j].color = item.ToString(COLOR_KEY);
                                            this.items[i, j].state = item.ToInt(STATE_KEY);
                                            break;
                                        case LAVA_KEY:
                                            this.items[i, j].lava = item.ToBoolean(LAVA_KEY);
                                            break;
                                        case BOSS_KEY:
                                            this.items[i, j].boss = item.ToBoolean(BOSS_KEY);
                                            break;
                                        case SPIDER_KEY:
                                            this.items[i, j].spider = item.ToBoolean(SPIDER_KEY);
                                            break;
                                        default:
                                            break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Replaces the rows-by-cols array with a FIELD_SIZE square. Every cell here exists
                // with an empty tile string, so unlike the parsed path no cell is null.
                items = new LevelItem[Constants.FIELD_SIZE, Constants.FIELD_SIZE];
                for (int i = 0; i < items.GetLength(0); i++)
                {
                    for (int j = 0; j < items.GetLength(1); j++)
                    {
                        items[i, j] = new LevelItem();
                        items[i, j].tile = string.Empty;
                    }
                }
            }
        }
    }
}
