/// <summary>
/// The result of a social or server step: Code 10 is success, a negative code an error
/// (-13 a cancel on the social side); Text says what happened.
/// </summary>
public class BaseResponse
{
	public int Code { get; set; }
	public string Text { get; set; }

	public BaseResponse()
	{
		Text = string.Empty;
	}
}
