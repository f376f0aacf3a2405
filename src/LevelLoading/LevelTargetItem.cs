/*
 * Goal counts for a level read from JSON, with a check for whether any color-count goal is set.
 */
using UnityEngine;
using JsonObject;

namespace LevelLoading
{
    public class LevelTargetItem
    {
        private const string COLOR_KEY = "color";
        private const string ICE_KEY = "ice";
        private const string RUNE_KEY = "rune";
        private const string PURPLE_KEY = "purple";
        private const string BLUE_KEY = "blue";
        private const string YELLOW_KEY = "yellow";
        private const string RED_KEY = "red";
        private const string ORANGE_KEY = "orange";
        private const string GREEN_KEY = "green";
        private const string CSTONE_KEY = "cstone";

        public string color;
        public int ice;
        public int rune;
        public int orange;
        public int red;
        public int green;
        public int blue;
        public int yellow;
        public int purple;
        public int cstone;

        /// <summary>
        /// A null object is skipped, leaving every count at zero and color null. Otherwise each key
        /// is read into its own field.
        /// </summary>
        public void ReadFromJson(JSON json)
        {
            if (json != null)
            {
                color = json.ToString(COLOR_KEY);
                ice = json.ToInt(ICE_KEY);
                rune = json.ToInt(RUNE_KEY);
                purple = json.ToInt(PURPLE_KEY);
                blue = json.ToInt(BLUE_KEY);
                yellow = json.ToInt(YELLOW_KEY);
                red = json.ToInt(RED_KEY);
                orange = json.ToInt(ORANGE_KEY);
                green = json.ToInt(GREEN_KEY);
                cstone = json.ToInt(CSTONE_KEY);
            }
        }

        /// <summary>
        /// True when at least one of the six color counts is positive; ice, rune, cstone and color
        /// are not considered. Example: red=3 with the other colors at 0 gives true, while ice=5
        /// with every color at 0 gives false.
        /// </summary>
        public bool IsColorTile()
        {
            return orange > 0 || red > 0 || green > 0 || blue > 0 || yellow > 0 || purple > 0;
        }
    }
}
