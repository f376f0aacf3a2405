/// <summary>
/// A window that offers sharing; told when a wall post has succeeded and its animation ended.
/// </summary>
public interface IShareReciever
{
	void OnShareEnds();
}
