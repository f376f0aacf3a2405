/*
 * Routes the exit button and the Escape key into one shared exit check, hands the window anchor to
 * the shared windows controller at start, and picks the boom caption sprite for the current
 * language. Button handlers are attached in OnEnable and removed in OnDisable, so a disabled
 * object gets no clicks.
 */
using UnityEngine;

public class FieldGUIController : MonoBehaviour {

	public tk2dUIItem ExitButton;
	public Transform WindowPoint;

	public tk2dUIItem LivesButton;

	// Boom ability

	public tk2dUIItem BoomButton;
	public tk2dSprite BoomCaptionSprite;

	void Start () {
		AppController.GetInstance().WindowsController.SetWindowPoint(WindowPoint.position);
		UpdateLanguage();
	}

	void OnEnable()
	{
		// ExitButton must be assigned in the scene; BoomButton may be left unassigned.
		ExitButton.OnClickUIItem += ExitButton_OnClickUIItem;
		if(BoomButton != null)
		{
			BoomButton.OnClickUIItem += OnBoomButtonPressed; 
		} 
	}
	
	void OnDisable()
	{
		ExitButton.OnClickUIItem -= ExitButton_OnClickUIItem;
		if(BoomButton != null)
		{
			BoomButton.OnClickUIItem -= OnBoomButtonPressed;
		} 
	}
	
	void OnBoomButtonPressed(tk2dUIItem obj)
	{
	}

	private void OnLivesButtonPressed(tk2dUIItem obj)
	{
		WindowsController controller = AppController.GetInstance().WindowsController;
		GoodiesBuyLivesWindow window = controller.ShowWindow(WindowType.BuyLives) as GoodiesBuyLivesWindow;
		window.Init(true, BuyLivesReason.Store);
	}

	private void SettingsButton_OnClickUIItem (tk2dUIItem obj)
	{
		AppController.GetInstance().LoadSceneAsync("map");
	}
	
	private void ExitButton_OnClickUIItem (tk2dUIItem obj)
	{
		TryExit();
	}

	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			TryExit();
		}
	}

	private void TryExit()
	{
		// The && short-circuits, so the exit window is only requested when no window is open, and
		// a press while any window is showing does nothing. If ShowWindow returns null, the scene
		// switches straight to the map with no confirmation.
		if(AppController.GetInstance().WindowsController.WindowsCount()==0 && AppController.GetInstance().WindowsController.ShowWindow(WindowType.LevelExit)==null)
		{
			AppController.GetInstance().LoadSceneAsync("map");
		}
	}

	private void UpdateLanguage()
	{
		// Only EN and RU change the caption; any other language keeps the sprite already assigned
		// in the scene.
		switch(LangManager.CurrentLanguage)
		{
		case LangType.EN:
			if(BoomCaptionSprite != null)
			{
				BoomCaptionSprite.SetSprite("boomButtonEn");
			}
			break;
		case LangType.RU:
			if(BoomCaptionSprite != null)
			{
				BoomCaptionSprite.SetSprite("boomButtonRu");
			}
			break;
		}
	}
}
