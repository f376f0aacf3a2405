using UnityEngine;

/// <summary>
/// The start menu (formats.md §3.2): MenuGUIController with its buttons, the language drop-down and
/// the settings panel. Laid out signed out; MenuGUIController.Start switches to the signed-in
/// buttons. Button objects are named after their fields, so `click PlayAsGuestButton` works.
/// </summary>
public static class MenuScene
{
	public static void Build()
	{
		GameObject root = Parts.Root("Menu");
		MenuGUIController menu = root.AddComponent<MenuGUIController>();
		menu.Camera = Parts.Add<tk2dCamera>(root, "Camera");
		menu.Background = Parts.Sprite(root, "Background", "background").transform;
		menu.Logo = Parts.Sprite(root, "Logo", "logoEn");
		menu.LogoSprites = PreloaderScene.LogoSprites();
		menu.WindowPoint = Parts.Child(root, "WindowPoint").transform;

		menu.PlayButton = Parts.Button(root, "PlayButton", "buttonPlay");
		Parts.Hidden(menu.PlayButton.gameObject);
		menu.PlayAsGuestButton = Parts.Button(root, "PlayAsGuestButton", "buttonPlay");
		// The sign-in button; the network chooser (AuthButton) is not on this screen.
		menu.FBAuthButton = Parts.Button(root, "FBAuthButton", "buttonFB");
		menu.SocialIcon = Parts.Sprite(menu.FBAuthButton.gameObject, "SocialIcon", "iconFB");
		menu.FirstAuthIcon = Parts.Sprite(menu.FBAuthButton.gameObject, "FirstAuthIcon", "firstAuthBonus");
		menu.AuthDisabled = Parts.Hidden(Parts.Sprite(root, "AuthDisabled", "buttonFBDisabled").gameObject);
		menu.LocalizedTexts = new GUILocalizedText[]
		{
			Parts.Label(menu.PlayButton.gameObject, LangElement.PlayLabel),
			Parts.Label(menu.PlayAsGuestButton.gameObject, LangElement.PlayLabel),
			Parts.Label(menu.FBAuthButton.gameObject, LangElement.ButtonLoginLabel)
		};
		menu.LocalizedTransforms = new GUILocalizedTransform[0];
		menu.ExitButton = Parts.Button(root, "ExitButton", "buttonExit");
		menu.HelpButton = Parts.Button(root, "HelpButton", "buttonHelp");
		menu.SettingsButton = Parts.Button(root, "SettingsButton", "buttonSettings");
		menu.CheatButton = Parts.Button(root, "CheatButton", "buttonCheat");
		menu.Indicator = Parts.Hidden(Parts.Sprite(root, "Indicator", "loading").gameObject);

		// Language drop-down: the current language's button opens it, the other one switches.
		GameObject languages = Parts.Child(root, "LanguagePanel");
		menu.LangAnimator = languages.AddComponent<Animator>();
		menu.LanguageButton = Parts.Button(languages, "LanguageButton", "iconEn");
		menu.LangActiveIcon = menu.LanguageButton.GetComponent<tk2dSprite>();
		menu.UnactiveLanguageButton = Parts.Button(languages, "UnactiveLanguageButton", "iconRu");
		menu.LangAnotherIcon = menu.UnactiveLanguageButton.GetComponent<tk2dSprite>();

		// Settings drop-down with the logout button.
		SettingsPanelController panel = Parts.SettingsPanel(root);
		menu.LogoutButton = Parts.Button(panel.gameObject, "LogoutButton", "buttonLogout");
		Parts.Hidden(menu.LogoutButton.gameObject);
		menu.LogoutIcon = Parts.Sprite(menu.LogoutButton.gameObject, "LogoutIcon", "iconLogoutFB");
		menu.SettingsAnimator = panel.SettingsAnimator;
		menu.SettingPanel = panel;

		root.SetActive(true);
	}
}
