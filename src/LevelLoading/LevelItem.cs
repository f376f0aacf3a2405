/*
 * Plain data for one grid cell, filled by Level.ReadItemsArray. bomb is never assigned there, so
 * it stays zero.
 */
using JsonObject;

namespace LevelLoading
{
    public class LevelItem
    {
        public string tile;
        public int bomb;        
        public bool rope;
        public bool web;
        public int stone;
        public bool ice;
        public int state;
        public bool rune;
        public bool cstone;
        public bool lava;
        public bool boss;
        public bool spider;
        public string color;
    }
}
