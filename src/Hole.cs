/*
 * A board item with no behaviour of its own beyond the BaseItem defaults.
 */
using UnityEngine;

public class Hole : BaseItem
{
	
}
