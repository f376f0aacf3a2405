using System.Collections.Generic;

/// <summary>
/// One match: Center is where a new special piece forms, Items are the other pieces of the match.
/// </summary>
public class CombinationInfo
{
	public BaseItem Center;
	public List<BaseItem> Items;

	public CombinationInfo()
	{
		Items = new List<BaseItem>();
	}
}
