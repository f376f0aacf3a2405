using UnityEngine;

/// <summary>
/// Controller of a title screen (the preloader, and the menu that derives from it): stretches the
/// background over the visible area and shows the logo drawn for the current language.
/// </summary>
public class PreloaderController : MonoBehaviour
{
	/// <summary>
	/// The background and its size in world units at scale 1.
	/// </summary>
	public Transform Background;
	public Vector2 BackgroundSize = new Vector2(1024, 768);

	public tk2dSprite Logo;
	public GUILocalizationSprite[] LogoSprites;

	protected virtual void Start()
	{
		RescaleBackground();
		ChangeLogoSprite();
		LangManager.OnLanguageChanged += ChangeLogoSprite;
	}

	protected virtual void OnDestroy()
	{
		LangManager.OnLanguageChanged -= ChangeLogoSprite;
	}

	/// <summary>
	/// Scales the background evenly until it covers the camera's visible area.
	/// </summary>
	protected void RescaleBackground()
	{
		if (Background == null)
		{
			return;
		}
		tk2dCamera cam = FindObjectOfType(typeof(tk2dCamera)) as tk2dCamera;
		float width = Screen.width;
		float height = Screen.height;
		if (cam != null)
		{
			width = cam.ScreenExtents.width;
			height = cam.ScreenExtents.height;
		}
		float scale = Mathf.Max(width / BackgroundSize.x, height / BackgroundSize.y);
		Background.localScale = new Vector3(scale, scale, 1f);
	}

	protected void ChangeLogoSprite()
	{
		if (Logo == null)
		{
			return;
		}
		for (int i = 0; i < LogoSprites.Length; i++)
		{
			if (LogoSprites[i].Type == LangManager.CurrentLanguage)
			{
				Logo.SetSprite(LogoSprites[i].SpriteName);
				return;
			}
		}
	}
}
