/*
 * Parses the server's friends-progress reply. FriendsProgressInfoRoot reads the "friends" array
 * and builds one FriendsProgressInfo per entry, and each entry reads its user id, its seasons and
 * a coin flag.
 */
namespace ServerDataModel
{
    public class FriendsProgressInfo
    {
        public string user_id;
        public SeasonData[] seasons;
        /// <summary>
        /// Starts as true, but ReadFromJson overwrites it with whatever the "isCoinsDayM" key
        /// yields.
        /// </summary>
        public bool isCoinsDayM = true;

        public void ReadFromJson(JsonObject.JSON root)
        {
            user_id = root.ToString("user_uid");

            JsonObject.JSON[] seassonsJson = root.ToArray<JsonObject.JSON>("seasons");

            // Seasons keep their JSON order, so an index here is the season's position in the
            // reply.
            seasons = new SeasonData[seassonsJson.Length];

            for (int i = 0; i < seassonsJson.Length; i++)
            {
                seasons[i] = new SeasonData();
                seasons[i].ReadFromOptimizedJsonObject(seassonsJson[i]);
            }

            isCoinsDayM = root.ToBoolean("isCoinsDayM");
        }
    }

    public class FriendsProgressInfoRoot
    {
        public FriendsProgressInfo[] friends;

        public void ReadFromJson(JsonObject.JSON json)
        {
            JsonObject.JSON[] friends = json.ToArray<JsonObject.JSON>("friends");

            this.friends = new FriendsProgressInfo[friends.Length];

            for (int i = 0; i < this.friends.Length; i++)
            {
                this.friends[i] = new FriendsProgressInfo();
                this.friends[i].ReadFromJson(friends[i]);
            }
        }
    }
}
