/// <summary>
/// Describes one purchase: price, count, bonus type and a Lives flag. The bonus panel reads the
/// price, count and type for analytics.
/// </summary>
public class PackagePurchased
{
	public int Price;
	public int Count;
	public BonusTypes BonusType;
	public bool Lives;

	public PackagePurchased ()
	{
	}
}
