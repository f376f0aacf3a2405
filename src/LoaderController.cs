using UnityEngine;

/// <summary>
/// The loading indicator shown while a scene loads. It lives under the persistent AppController
/// object; Refresh redraws its label in the current language before it is shown (a spinner, if
/// any, is an ObjectRotator in its view).
/// </summary>
public class LoaderController : MonoBehaviour
{
	public TextMeshController Label;

	public void Refresh()
	{
		if (Label != null)
		{
			Label.Text = LangManager.GetText(LangElement.LoadingLabel);
			Label.Commit();
		}
	}
}
