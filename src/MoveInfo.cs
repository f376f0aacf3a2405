/// <summary>
/// One item of a move batch and the cell it goes to.
/// </summary>
public class MoveInfo
{
	public MovingItem Item;
	public ItemCoords Target;

	public MoveInfo(MovingItem item, ItemCoords target)
	{
		Item = item;
		Target = target;
	}
}
