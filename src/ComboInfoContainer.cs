using System.Collections.Generic;

/// <summary>
/// Everything one pass of the board is about to destroy: the matches by figure, and the runes
/// (Boots) that reached the bottom.
/// </summary>
public class ComboInfoContainer
{
	public List<CombinationInfo> Simple;
	public List<CombinationInfo> Crosses;
	public List<CombinationInfo> LongHorizontal;
	public List<CombinationInfo> LongVertical;
	public List<CombinationInfo> SuperLong;
	public List<CombinationInfo> SameColor;
	public List<BaseItem> Boots;

	public ComboInfoContainer()
	{
		Simple = new List<CombinationInfo>();
		Crosses = new List<CombinationInfo>();
		LongHorizontal = new List<CombinationInfo>();
		LongVertical = new List<CombinationInfo>();
		SuperLong = new List<CombinationInfo>();
		SameColor = new List<CombinationInfo>();
		Boots = new List<BaseItem>();
	}

	public int BootsLength()
	{
		return Boots.Count;
	}

	/// <summary>
	/// The number of matches; this is what the dragon's combo counter grows by.
	/// </summary>
	public int NoBootsLength()
	{
		return Simple.Count + Crosses.Count + LongHorizontal.Count + LongVertical.Count
			+ SuperLong.Count + SameColor.Count;
	}

	/// <summary>
	/// Runes count too: a rune that reaches the bottom with no match on the board must still be
	/// destroyed, or it is never collected.
	/// </summary>
	public bool IsHasCombos()
	{
		return NoBootsLength() > 0 || BootsLength() > 0;
	}

	public override string ToString()
	{
		return string.Format("simple: {0}, crosses: {1}, long h: {2}, long v: {3}, super long: {4}, same color: {5}, boots: {6}",
			Simple.Count, Crosses.Count, LongHorizontal.Count, LongVertical.Count, SuperLong.Count, SameColor.Count, Boots.Count);
	}
}
