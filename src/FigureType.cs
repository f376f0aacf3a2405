using UnityEngine;

/// <summary>
/// Simple must be 0: pooled fish rely on the default meaning a plain piece. A run of 3 is Simple,
/// 4 a line (LongHorizontal/LongVertical), 5 or more SuperLong, crossing runs a Cross; LongCross
/// and DoubleCross come from swapping two specials together.
/// </summary>
public enum FigureType
{
	Simple = 0,
	LongHorizontal = 1,
	LongVertical = 2,
	Cross = 3,
	SuperLong = 4,
	LongCross = 5,
	DoubleCross = 6
}
