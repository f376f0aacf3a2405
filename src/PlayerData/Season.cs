/*
 * Holds a player's progress across a season's regular and bonus levels, and whether the season is
 * opened, and converts it to and from JSON. The constructor fills both fixed-size arrays with
 * default Level objects. Because of that, ReadFormJson only has to overwrite existing entries and
 * ToJsonObject can serialize every slot without null checks.
 */
using JsonObject;

namespace PlayerData
{
    public class Season
    {
        private const string LEVELS_KEY = "levels";
        private const string BONUS_LEVELS_KEY = "bonus_levels";
        private const string OPENED_KEY = "is_opened";

        public Level[] Levels;
        public Level[] BonusLevels;
        public bool IsOpened;

        public Season()
        {
            Levels = new Level[Constants.MAX_LEVEL_IN_SEASON];
            BonusLevels = new Level[Constants.MAX_BONUS_LEVEL_COUNT];

            for (int i = 0; i < Levels.Length; i++)
            {
                Levels[i] = new Level();
            }

            for (int i = 0; i < BonusLevels.Length; i++)
            {
                BonusLevels[i] = new Level();
            }
        }

        public void ReadFormJson(JSON inputJson)
        {
            JSON[] levels = inputJson.ToArray<JSON>(LEVELS_KEY);
            JSON[] bonusLevels = inputJson.ToArray<JSON>(BONUS_LEVELS_KEY);

            // Copies only the smaller of stored count and capacity. For example, with 3 stored
            // levels only Levels[0], [1] and [2] are overwritten and the rest keep their current
            // values; stored entries beyond capacity are dropped.
            int enumCount = Levels.Length < levels.Length ? Levels.Length : levels.Length;
            for (int i = 0; i < enumCount; i++)
            {
                Levels[i].ReadFromJsonObject(levels[i]);
            }
            enumCount = BonusLevels.Length < bonusLevels.Length ? BonusLevels.Length : bonusLevels.Length;
            for (int i = 0; i < enumCount; i++)
            {
                BonusLevels[i].ReadFromJsonObject(bonusLevels[i]);
            }

            IsOpened = inputJson.ToBoolean(OPENED_KEY);
        }

        /// <summary>
        /// Writes every slot of both arrays, so a save always holds the full fixed counts that
        /// ReadFormJson later bounds by capacity.
        /// </summary>
        public JSON ToJsonObject()
        {
            JSON inJSON = new JSON();

            JSON[] levels = new JSON[Levels.Length];
            JSON[] bonusLevels = new JSON[BonusLevels.Length];

            for (int i = 0; i < Levels.Length; i++)
            {
                levels[i] = Levels[i].ToJsonObject();
            }

            for (int i = 0; i < BonusLevels.Length; i++)
            {
                bonusLevels[i] = BonusLevels[i].ToJsonObject();
            }

            inJSON.fields.Add(OPENED_KEY, IsOpened);
            inJSON.fields.Add(LEVELS_KEY, levels);
            inJSON.fields.Add(BONUS_LEVELS_KEY, bonusLevels);

            return inJSON;
        }
    }
}
