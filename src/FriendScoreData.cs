/// <summary>
/// A friends' top for one level: three slots, the player among them; a slot is null when there
/// was nobody to put in it.
/// </summary>
public class FriendScoreData
{
	public LevelsTop.FriendData[] Data;
	public int Level;
	public int Season;

	public FriendScoreData()
	{
		Data = new LevelsTop.FriendData[0];
	}
}
