/*
 * Records a player's progress on one level and converts it to and from JSON. ToJsonObject and
 * ReadFromJsonObject use one shared set of keys, so an object written by the first reads back with
 * the same values through the second.
 */
using JsonObject;

namespace PlayerData
{
    public class Level
    {
        private const string MOVES_KEY = "moves";
        private const string SCORE_KEY = "score";
        private const string STARS_KEY = "stars";
        private const string TIME_KEY = "time";
        private const string PLAY_COUNT_KEY = "play_count";
        private const string WIN_KEY = "win";

        private const string NORMAL_ATTEMPTS_KEY = "normal_att";
        private const string JAR_ATTEMPTS_KEY = "jar_att";
        private const string TIME_ATTEMPTS_KEY = "time_att";

        public int Moves;
        public int Score;
        public int Time;
        public int Stars;
        public int PlayCount;
        public bool Win;

        public int NormalAttempts;
        public int JarAttempts;
        public int TimeAttempts;

        /// <summary>
        /// Writes all nine fields into a new object. Win goes in as a boolean and the other eight
        /// as ints, matching the reader used for each key in ReadFromJsonObject.
        /// </summary>
        public JSON ToJsonObject()
        {
            JSON output = new JSON();

            output.fields.Add(MOVES_KEY, Moves);
            output.fields.Add(SCORE_KEY, Score);
            output.fields.Add(STARS_KEY, Stars);
            output.fields.Add(TIME_KEY, Time);
            output.fields.Add(PLAY_COUNT_KEY, PlayCount);
            output.fields.Add(WIN_KEY, Win);
            output.fields.Add(NORMAL_ATTEMPTS_KEY, NormalAttempts);
            output.fields.Add(JAR_ATTEMPTS_KEY, JarAttempts);
            output.fields.Add(TIME_ATTEMPTS_KEY, TimeAttempts);

            return output;
        }

        /// <summary>
        /// Overwrites every field from its key, so no earlier value survives a read. The given
        /// object must be non-null, because it is dereferenced with no check.
        /// </summary>
        public void ReadFromJsonObject(JSON jsonObject)
        {
            Moves = jsonObject.ToInt(MOVES_KEY);
            Score = jsonObject.ToInt(SCORE_KEY);
            Stars = jsonObject.ToInt(STARS_KEY);
            Time = jsonObject.ToInt(TIME_KEY);
            PlayCount = jsonObject.ToInt(PLAY_COUNT_KEY);
            Win = jsonObject.ToBoolean(WIN_KEY);
            NormalAttempts = jsonObject.ToInt(NORMAL_ATTEMPTS_KEY);
            JarAttempts = jsonObject.ToInt(JAR_ATTEMPTS_KEY);
            TimeAttempts = jsonObject.ToInt(TIME_ATTEMPTS_KEY);
        }
    }
}
