/// <summary>
/// Random picks for the dragon's targets.
/// </summary>
public class RandomizeHelper
{
	/// <summary>
	/// Three random values in [min, maxInclusive], all different when the range holds at least
	/// three; a smaller range repeats values.
	/// </summary>
	public void Get3Random(int min, int maxInclusive, out int a, out int b, out int c)
	{
		a = UnityEngine.Random.Range(min, maxInclusive + 1);
		b = a;
		c = a;
		int size = maxInclusive - min + 1;
		if (size >= 2)
		{
			while (b == a)
			{
				b = UnityEngine.Random.Range(min, maxInclusive + 1);
			}
		}
		if (size >= 3)
		{
			while (c == a || c == b)
			{
				c = UnityEngine.Random.Range(min, maxInclusive + 1);
			}
		}
	}
}
