using UnityEngine;

/// <summary>
/// Sits still on its cell; after each player step FieldController.SpiderLogic webs the nearest
/// catchable fish next to its web. Nothing on the board damages it.
/// </summary>
public class Spider : BaseItem
{
}
