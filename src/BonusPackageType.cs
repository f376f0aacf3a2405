/// <summary>
/// The bonus packages sold for coins, two for each bonus; they mirror TransactionItem.Package1..8.
/// </summary>
public enum BonusPackageType
{
	Package1,
	Package2,
	Package3,
	Package4,
	Package5,
	Package6,
	Package7,
	Package8
}
