/*
 * Holds one set of per-color float weights and an integer rune value for a level, filled from a
 * JSON object by key.
 */
using JsonObject;

namespace LevelLoading
{

    public class Factor
    {
        private const string BLUE_KEY = "blue";
        private const string GREEN_KEY = "green";
        private const string ORANGE_KEY = "orange";
        private const string PURPLE_KEY = "purple";
        private const string RED_KEY = "red";
        private const string RUNE_KEY = "rune";
        private const string YELLOW_KEY = "yellow";

        public float blue;
        public float green;
        public float orange;
        public float purple;
        public float red;
        public float yellow;
        public int rune;

        /// <summary>
        /// Copies each field from its own key, and no read depends on another, so the order does
        /// not matter. The given object must be non-null, because it is dereferenced with no check.
        /// </summary>
        public void ReadFromJson(JSON jsonObject)
        {
            blue = jsonObject.ToFloat(BLUE_KEY);
            green = jsonObject.ToFloat(GREEN_KEY);
            orange = jsonObject.ToFloat(ORANGE_KEY);
            purple = jsonObject.ToFloat(PURPLE_KEY);
            red = jsonObject.ToFloat(RED_KEY);
            yellow = jsonObject.ToFloat(YELLOW_KEY);
            rune = jsonObject.ToInt(RUNE_KEY);
        }
    }
}
