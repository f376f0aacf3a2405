using System.Collections.Generic;

/// <summary>
/// The pictures of wall posts, one per share text: the URL a post about that text shows.
/// </summary>
public static class PostWallPictures
{
	private const string BASE_URL = Constants.APP_LINK_FB + "/pictures/";

	private static Dictionary<LangElement, string> _pictures = new Dictionary<LangElement, string>();

	public static void Init()
	{
		_pictures = new Dictionary<LangElement, string>();
		_pictures.Add(LangElement.ShareLevelText, BASE_URL + "share_level.png");
		_pictures.Add(LangElement.ShareChampion, BASE_URL + "share_champion.png");
		_pictures.Add(LangElement.ShareOutrun, BASE_URL + "share_outrun.png");
		_pictures.Add(LangElement.ShareFact, BASE_URL + "share_fact.png");
		_pictures.Add(LangElement.ShareProgressText, BASE_URL + "share_progress.png");
	}

	/// <summary>
	/// For the windows that build posts; empty for a text with no picture.
	/// </summary>
	public static string GetPictureUrl(LangElement shareText)
	{
		string url;
		return _pictures.TryGetValue(shareText, out url) ? url : string.Empty;
	}
}
