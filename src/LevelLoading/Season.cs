/*
 * Loads a season's level definitions, plus its id, coins, star and is_close values, from JSON.
 */
using JsonObject;

namespace LevelLoading
{
    public class Season
    {
        public Level[] levels;
        public int id;
        public int star;
        public int coins;
        public bool is_close;

        public Season ()
        {
            levels = new Level[Constants.MAX_LEVEL_IN_SEASON];
        }

        /// <summary>
        /// Always builds exactly MAX_LEVEL_IN_SEASON levels, so the "levels" array must hold at
        /// least that many entries; any extra entries are ignored.
        /// </summary>
        public void ReadFromJson(JSON jsonObject)
        {
            JSON[] levelss = jsonObject.ToArray<JSON>("levels");
            for (int i = 0; i < levels.Length; i++)
            {
                levels[i] = new Level();
                levels[i].ReadFromJson(levelss[i]);
            }

            id = jsonObject.ToInt("id");
            coins = jsonObject.ToInt("coins");
            star = jsonObject.ToInt("star");
            is_close = jsonObject.ToBoolean("is_close");
        }
    }
}
