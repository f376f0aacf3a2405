/// <summary>
/// Owns the SocialDataContainer and persists it through PlayerPrefsSaver. AddToFriendProgressList
/// parses a server reply, replaces the whole progress list and saves it at once. A friend's season
/// and level are the indices of the last won checkpoint, scanning seasons and then checkpoints.
/// Wins at season 0 checkpoint 4 and at season 1 checkpoint 2 give season 1, level 2, and no wins
/// give 0, 0. Clean empties the list and the stored copy.
/// </summary>
public class SocialDataHolder
{
	public SocialDataContainer Container;

	public SocialDataHolder()
	{
		Container = new SocialDataContainer();
	}

	public void ReadData()
	{
		Container = PlayerPrefsSaver.ReadSocialDataContainer();
	}

	public void WriteData()
	{
		PlayerPrefsSaver.WriteSocialDataContainer(Container);
	}

    public void AddToFriendProgressList(string serverResponce)
    {
        ServerDataModel.FriendsProgressInfoRoot root = new ServerDataModel.FriendsProgressInfoRoot();

        JsonObject.JSON json = new JsonObject.JSON(serverResponce);

        root.ReadFromJson(json);

        Container.FriendProgressList = new System.Collections.Generic.List<FriendsProgress>();

        for (int i = 0; i < root.friends.Length; i++)
        {
            FriendsProgress progress = CalculateFriendProgress(root.friends[i]);
            Container.FriendProgressList.Add(progress);
        }
		WriteData();
    }

    private FriendsProgress CalculateFriendProgress(ServerDataModel.FriendsProgressInfo info)
    {
        int lastSeason = 0, lastLevel = 0;

        for (int i = 0; i < info.seasons.Length; i++)
        {
            for (int j = 0; j < info.seasons[i].checkpoints.Length; j++)
            {
                if (info.seasons[i].checkpoints[j].win)
                {
                    lastSeason = i;
                    lastLevel = j;
                }
            }
        }
        return new FriendsProgress { Id = info.user_id, level = lastLevel, season = lastSeason, coin = info.isCoinsDayM };
    }

	public void Clean()
	{
		Container.FriendProgressList.Clear();
		PlayerPrefsSaver.CleanSocialDataContainer();
	}
}
