/*
 * Runs the bonus panel under the match field. Start loads stored bonus counts into the labels,
 * asks the tutorial controller which of the four stock bonuses (Tail, MagicWand, Tornado, Hand)
 * the current season and level allow, and shows each allowed button or its cover. A click goes
 * through CheckAndUse, which either starts the bonus or opens the buy window. PrepareUseBonus then
 * hands the bonus object two callbacks, ShowButtons to restore the panel and a lambda that spends
 * the bonus, and swaps the panel for a description view. The dragon button takes a separate path,
 * gated by the dragon's combo counter.
 */
using UnityEngine;

public class BonusesController : MonoBehaviour 
{
	public FieldController FieldController;
	public tk2dUIItem TornadoButton;
	public tk2dUIItem MagicWandButton;
	public tk2dUIItem TailButton;
	public tk2dUIItem HandButton;
	public tk2dUIItem DragonButton;
	public GameObject TornadoCover;
	public GameObject MagicWandCover;
	public GameObject TailCover;
	public GameObject HandCover;
	public MagicWand MagicWand;
	public Tail Tail;
	public Hand Hand;
	public Dragon Dragon;
	public TextMesh TailQuantity;
	public TextMesh MagicWandQuantity;
	public TextMesh TornadoQuantity;
	public TextMesh HandQuantity;

	public GameObject TailPlus;
	public GameObject MagicWandPlus;
	public GameObject TornadoPlus;
	public GameObject HandPlus;

	public TextMeshController BonusDescription;
	public GameObject DescriptionGroup;
	public GameObject ButtonsGroup;
	public GameObject[] AnotherGUI;
	public tk2dUIItem CancelButton;
	public TextMeshController CancelText;
	public tk2dSprite DescriptionSprite;

	public GameObject DesctiptionPlus;
	public TextMesh DesctiptionQuantity;

	public FieldTutorialsContoller TutorialController;

	/// <summary>
	/// Gates for the click handlers. They start true, and Start overwrites them from the tutorial
	/// controller, except the dragon flag, which is never queried and so stays true.
	/// </summary>
	private bool _isCanUseTail;
	private bool _isCanUseMagicWand;
	private bool _isCanUseTornado;
	private bool _isCanUseHand;
	private bool _isCanUseDragon;
	/// <summary>
	/// While true, CheckAndUse skips the input lock, the stock check and the purchase, and
	/// ConsumeBounsOrCoins spends nothing but clears the flag, so tutorial mode covers exactly one
	/// bonus use.
	/// </summary>
	private bool _tutorialMode;

	public GameObject BackgroundShadow;
	public tk2dSprite DragonButtonLabel;

	public void StartTutorialMode()
	{
		_tutorialMode = true;
	}

	public void EndTutorialMode()
	{
		_tutorialMode = false;
	}

	void Start()
	{
		RefreshQuantityText();

		_isCanUseTail = true;
		_isCanUseMagicWand = true;
		_isCanUseTornado = true;
		_isCanUseHand = true;
		_isCanUseDragon = true;

		AppController controller = AppController.GetInstance();
		int season = controller.currentSeason;
		int level = controller.currentLevel;

		_isCanUseTail = TutorialController.IsCanUseBonus(BonusTypes.Tail, season, level);
		_isCanUseMagicWand = TutorialController.IsCanUseBonus(BonusTypes.MagicWand, season, level);
		_isCanUseTornado = TutorialController.IsCanUseBonus(BonusTypes.Tornado, season, level);
		_isCanUseHand = TutorialController.IsCanUseBonus(BonusTypes.Hand, season, level);

		RefreshIcons();

		// Russian gets the "boom_ru" sprite and every other language gets "boom_en".
		if(LangManager.GetCurrentLanguage() == LangType.RU)
			DragonButtonLabel.SetSprite("boom_ru");
		else
			DragonButtonLabel.SetSprite("boom_en");
	}

	private void RefreshIcons()
	{
		ChangeIcon(_isCanUseHand, HandButton.gameObject, HandCover);
		ChangeIcon(_isCanUseMagicWand, MagicWandButton.gameObject, MagicWandCover);
		ChangeIcon(_isCanUseTail, TailButton.gameObject, TailCover);
		ChangeIcon(_isCanUseTornado, TornadoButton.gameObject, TornadoCover);
	}

	/// <summary>
	/// Exactly one of the pair is visible afterwards: the button when active, its cover otherwise.
	/// </summary>
	private void ChangeIcon(bool active, GameObject enabled, GameObject disabled)
	{
		if (active)
		{
			enabled.SetActive(true);
			disabled.SetActive(false);
		}
		else
		{
			enabled.SetActive(false);
			disabled.SetActive(true);
		}
	}
		
	/// <summary>
	/// Handlers are added here and removed in OnDisable with the same method groups, so repeated
	/// enable and disable cycles never leave a handler subscribed twice.
	/// </summary>
	private void OnEnable()
	{
		TornadoButton.OnClickUIItem += OnTornadoButtonPressed;
		MagicWandButton.OnClickUIItem += OnMagicWandButtonPressed;
		TailButton.OnClickUIItem += OnTailButtonPressed;
		CancelButton.OnClickUIItem += OnCancelButtonClick;
		HandButton.OnClickUIItem += OnHandPressed;
		DragonButton.OnClickUIItem += OnDragonPressed;
	}

	private void OnDisable()
	{
		TornadoButton.OnClickUIItem -= OnTornadoButtonPressed;
		MagicWandButton.OnClickUIItem -= OnMagicWandButtonPressed;
		TailButton.OnClickUIItem -= OnTailButtonPressed;
		CancelButton.OnClickUIItem -= OnCancelButtonClick;
		HandButton.OnClickUIItem -= OnHandPressed;
		DragonButton.OnClickUIItem -= OnDragonPressed;
	}

	private void OnTornadoButtonPressed(tk2dUIItem obj)
	{
		if(_isCanUseTornado)
			CheckAndUse(BonusTypes.Tornado);
	}

	private void OnMagicWandButtonPressed(tk2dUIItem obj)
	{
		if(_isCanUseMagicWand)
			CheckAndUse(BonusTypes.MagicWand);
	}

	private void OnTailButtonPressed(tk2dUIItem obj)
	{
		if(_isCanUseTail)
			CheckAndUse(BonusTypes.Tail);
	}

	private void OnHandPressed(tk2dUIItem obj)
	{
		if(_isCanUseHand)
			CheckAndUse(BonusTypes.Hand);
	}

	private void OnDragonPressed(tk2dUIItem obj)
	{
		if(_isCanUseDragon)
			CheckAndUseDragon();
	}

	/// <summary>
	/// The comparison is strict: with 100 coins and money = 100 the result is false.
	/// </summary>
	private bool IsHasMoney(int money)
	{
		return UserDataHolder.GetCoins() > money;
	}

	/// <summary>
	/// Nothing happens while the field has input locked or before Dragon.GetCounter() reaches
	/// DRAGON_COMBOS.
	/// </summary>
	private void CheckAndUseDragon()
	{
		if (FieldController.GetInputLockedState())
			return;

		if (Dragon.GetCounter() >= Constants.DRAGON_COMBOS)
			Dragon.Use(OnDragonUseStart, OnDragonTilesDestroyed);
	}

	/// <summary>
	/// Outside tutorial mode, a locked field ignores the click. With stock available the bonus
	/// starts with coins = false, so its stock will be spent. Otherwise the buy window opens.
	/// </summary>
	private void CheckAndUse(BonusTypes type)
	{
		if (_tutorialMode == false)
		{
			if (FieldController.GetInputLockedState())
				return;

			if (UserDataHolder.CheckBonus(type))
				PrepareUseBonus(type, false);
			else
			{
				// The purchase callback only refreshes counts and sends analytics, so after
				// buying, the player must press the bonus button again to use it.
				GoodiesBuyBonusWindow window = (GoodiesBuyBonusWindow)AppController.GetInstance().WindowsController.ShowWindow(WindowType.BuyBonus);
				window.Init((int)type, OnBonusPurchaseFinished);

				SendBuyBonusAnalyctis();
			}
		}
		else
		{
			// Passes coins = true, but ConsumeBounsOrCoins ignores the flag while tutorial mode is
			// on.
			PrepareUseBonus(type, true);
		}
	}

	/// <summary>
	/// Sends a store-view event. event_count is the running total of bonuses used, value2 is the
	/// current move count, and value4 and value5 come from the level's task data only when that
	/// data exists.
	/// </summary>
	private void SendBuyBonusAnalyctis()
	{
		AppController controller = AppController.GetInstance();
		AnalyticsEvent analyticsEvent = new AnalyticsEvent();
		analyticsEvent.event_id = "4.3";
		analyticsEvent.event_name = "view item store";
		analyticsEvent.event_category = "screen view";
		analyticsEvent.event_label = "open store";
		analyticsEvent.screen = "level";
		analyticsEvent.event_count = UserDataHolder.GetAmountBonusesUsed();
		analyticsEvent.value2 = FieldController.TaskController.GetAmountMoves();
		TaskData data = AppController.GetInstance().GetTaskForLevel(controller.currentSeason, controller.currentLevel);
		if (data != null)
		{
			analyticsEvent.value4 = data.Moves;
			analyticsEvent.value5 = data.Gold;
		}

		controller.AnalyticsSender.SendEvent(analyticsEvent);
	}

	private void OnBonusPurchaseFinished(PackagePurchased purchased)
	{
		RefreshQuantityText();

		SendBuyBonusAnalytics(purchased);
	}

	/// <summary>
	/// The order matters: the bonus-specific flow is started first, and only then are the shadow,
	/// the tutorial notice and the description panel shown.
	/// </summary>
	private void PrepareUseBonus(BonusTypes type, bool coins)
	{
		switch (type)
		{
			case BonusTypes.Tail:
				PrepareUseHoop(coins);
				break;
			case BonusTypes.Tornado:
				PrepareUseTornado(coins);
				break;
			case BonusTypes.MagicWand:
				PrepareUseDolphin(coins);
				break;
			case BonusTypes.Hand:
				PrepareUseHand(coins);
				break;
		}

		BackgroundShadow.SetActive(true);

		TutorialController.OnBonusSelected();
		ShowBonusDescription(type);
	}

	private void PrepareUseHoop(bool coins)
	{
		// Spending happens only when Tail invokes the lambda, not when the bonus is selected, so
		// backing out through ShowButtons alone costs nothing.
		Tail.Use(ShowButtons, () =>
		         {
					ConsumeBounsOrCoins(BonusTypes.Tail, coins);
		         });
	}

	private void PrepareUseDolphin(bool coins)
	{
		MagicWand.Use(ShowButtons, () =>
		              {
						ConsumeBounsOrCoins(BonusTypes.MagicWand, coins);
		              });
	}

	private void PrepareUseHand(bool coins)
	{
		// Hand also receives OnBonusTargetSelected, which forwards the moment a target is picked
		// to the tutorial controller.
		Hand.Use(ShowButtons, () =>
		         {
					ConsumeBounsOrCoins(BonusTypes.Hand, coins);
		         },
                 OnBonusTargetSelected);
	}

	/// <summary>
	/// Tornado has no bonus object of its own. It puts the field into selection mode, with the
	/// filter also admitting down, block and super-long items, and the chosen item comes back to
	/// OnTornadoSelectionFinished.
	/// </summary>
	private void PrepareUseTornado(bool coins)
	{
		SelectionFilter filter = new SelectionFilter();
		filter.IncludeDown = true;
		filter.IncludeBlock = true;
		filter.IncludeSuperLong = true;

		FieldController.PrepareSelectionMode((SelectableItem item) => 
		                                     {
													OnTornadoSelectionFinished(item, coins);
		                                     }, filter);
	}

	private void OnTornadoSelectionFinished(SelectableItem item, bool coins)
	{
		// A null item restores the panel without spending anything.
		if (item == null)
		{
			ShowButtons();
			return;
		}

		// The bonus is spent before the tornado runs, and ShowButtons is passed in as the
		// tornado's completion callback.
		ConsumeBounsOrCoins(BonusTypes.Tornado, coins);
        TutorialController.OnBonusUseEnded();
		FieldController.UseTornado(ShowButtons);
	}

	/// <summary>
	/// Spends either coins or a stored bonus according to the flag, or, in tutorial mode, just ends
	/// that mode. After that the cancel button is hidden, because the bonus is committed.
	/// </summary>
	private void ConsumeBounsOrCoins(BonusTypes type, bool coins)
	{
		if (_tutorialMode == false)
		{
			if (coins)
				UserDataHolder.UseBonusWithCoins(type);
			else
				UserDataHolder.UseBonus(type);
		}
		else
			EndTutorialMode();

		CancelButton.gameObject.SetActive(false);
		SendUseBonusAnalytics(type);
	}

	/// <summary>
	/// Bonus levels send nothing. The use counter is raised before it is read, so event_count
	/// includes this use: with 3 earlier uses it reports 4.
	/// </summary>
	private void SendUseBonusAnalytics(BonusTypes type)
	{
		AppController controller = AppController.GetInstance();

		if (controller.currentLevelVersion == LevelType.Bonus)
			return;

		int price = UserDataHolder.GetBonusPrice(type);
		AnalyticsEvent analyticsEvent = new AnalyticsEvent();
		analyticsEvent.event_id = "4.1"; 
		analyticsEvent.event_name = "use item"; 
		analyticsEvent.event_category = "spend resource"; 
		analyticsEvent.screen = "level";

		switch (type)
		{
			case BonusTypes.Hand:
				analyticsEvent.event_label = "Hand";
				break;
			case BonusTypes.MagicWand:
				analyticsEvent.event_label = "MagicWand";
				break;
			case BonusTypes.Tornado:
				analyticsEvent.event_label = "Tornado";
				break;
			case BonusTypes.Tail:
				analyticsEvent.event_label = "Tail";
				break;
		}

		UserDataHolder.AddAmountBonusesUsed();
		analyticsEvent.event_count = UserDataHolder.GetAmountBonusesUsed();
		analyticsEvent.item_operations = 1;

		// The task controller is found by scene search. If none exists, value2 and value4 are left
		// unset.
		TaskController taskController = FindObjectOfType(typeof(TaskController)) as TaskController;
		if (taskController != null)
		{
			TaskData data = taskController.GetCurrentTask();
			analyticsEvent.value2 = taskController.GetCurrentMoves();
			analyticsEvent.value4 = data.Moves;
		}

		controller.AnalyticsSender.SendEvent(analyticsEvent);
	}

	/// <summary>
	/// Skipped in bonus levels. event_count takes the transaction id before it is increased, so
	/// with an id of 7 this event reports 7 and the next purchase reports 8.
	/// </summary>
	private void SendBuyBonusAnalytics(PackagePurchased purchased)
	{
		AppController controller = AppController.GetInstance();

		if (controller.currentLevelVersion == LevelType.Bonus)
			return;

		AnalyticsEvent analyticsEvent = new AnalyticsEvent();
		analyticsEvent.event_id = "4.2"; 
		analyticsEvent.event_name = "get item"; 
		analyticsEvent.event_category = "purchase"; 
		analyticsEvent.screen = "level";
		
		switch (purchased.BonusType)
		{
			case BonusTypes.Hand:
				analyticsEvent.event_label = "Hand";
				break;
			case BonusTypes.MagicWand:
				analyticsEvent.event_label = "MagicWand";
				break;
			case BonusTypes.Tornado:
				analyticsEvent.event_label = "Tornado";
				break;
			case BonusTypes.Tail:
				analyticsEvent.event_label = "Tail";
				break;
		}

		analyticsEvent.event_count = controller.AnalyticsSender.GetInnerTransactionId();
		controller.AnalyticsSender.IncreaseInnerTransactionId();
		analyticsEvent.coin_operations = purchased.Price;
		analyticsEvent.item_operations = purchased.Count; 

		TaskController taskController  = FindObjectOfType(typeof(TaskController)) as TaskController;
		if (taskController != null)
		{
			TaskData data = taskController.GetCurrentTask();
			analyticsEvent.value2 = taskController.GetCurrentMoves();
			analyticsEvent.value4 = data.Moves;
		}
		

		controller.AnalyticsSender.SendEvent(analyticsEvent);
	}

	private void RefreshQuantityText()
	{
		RefreshSingleTextMesh(TailQuantity, BonusTypes.Tail, TailPlus);
		RefreshSingleTextMesh(MagicWandQuantity, BonusTypes.MagicWand, MagicWandPlus);
		RefreshSingleTextMesh(TornadoQuantity, BonusTypes.Tornado, TornadoPlus);
		RefreshSingleTextMesh(HandQuantity, BonusTypes.Hand, HandPlus);
	}

	/// <summary>
	/// A count above zero shows the number and hides the plus sign. A count of zero or less shows
	/// only the plus sign.
	/// </summary>
	private void RefreshSingleTextMesh(TextMesh textMesh, BonusTypes type, GameObject plus)
	{
		int quantity = UserDataHolder.GetBonus(type);
		if (quantity > 0)
		{
			plus.SetActive(false);
			textMesh.gameObject.SetActive(true);

			textMesh.text = quantity.ToString();
		}
		else
		{
			textMesh.gameObject.SetActive(false);
			plus.SetActive(true);
		}
	}

	/// <summary>
	/// Hides the other GUI and the button group, then fills the description with the sprite and
	/// localized text for the type. Commit is called last, after the text is set.
	/// </summary>
	private void ShowBonusDescription(BonusTypes type)
	{
		EnableAnoterGUI(false);
		ButtonsGroup.SetActive(false);
		DescriptionGroup.SetActive(true);
		CancelButton.gameObject.SetActive(true);
		switch (type)
		{
			case BonusTypes.Hand:
				DescriptionSprite.SetSprite("bonus_4");
				BonusDescription.Text = LangManager.GetText(LangElement.BonusDescriptionHand);
				break;
			case BonusTypes.MagicWand:
				DescriptionSprite.SetSprite("bonus_2");
				BonusDescription.Text = LangManager.GetText(LangElement.BonusDescriptionMagicWand);
				break;
			case BonusTypes.Tail:
				DescriptionSprite.SetSprite("bonus_1");
				BonusDescription.Text = LangManager.GetText(LangElement.BonusDescriptionTail);
				break;
			case BonusTypes.Tornado:
				DescriptionSprite.SetSprite("bonus_3");
				BonusDescription.Text = LangManager.GetText(LangElement.BonusDescriptionTornado);
				break;
		}

		// The description reuses the same quantity helper, so it shows the stored count or the
		// plus sign just as the buttons do.
		RefreshSingleTextMesh(DesctiptionQuantity, type, DesctiptionPlus);

		BonusDescription.Commit();
	}

	/// <summary>
	/// Reverses ShowBonusDescription and also refreshes every count, since a bonus may just have
	/// been spent.
	/// </summary>
	private void ShowButtons()
	{
		RefreshQuantityText();

		ButtonsGroup.SetActive(true);
		DescriptionGroup.SetActive(false);
		EnableAnoterGUI(true);
        TutorialController.OnBonusUseEnded();

		BackgroundShadow.SetActive(false);
	}

	private void OnBonusTargetSelected()
	{
		TutorialController.OnBonusTargetSelected();
	}

	private void EnableAnoterGUI(bool enabled)
	{
		for (int i = 0; i < AnotherGUI.Length; i++)
		{
			AnotherGUI[i].SetActive(enabled);
		}
	}

	/// <summary>
	/// Acts only while the field is in selection mode, which the Tornado path uses; in any other
	/// state the click does nothing.
	/// </summary>
	private void OnCancelButtonClick(tk2dUIItem obj)
	{
		if (FieldController.GetSelectionModeState())
			FieldController.EndSelectionMode();
	}

	private void OnDragonUseStart()
	{
	}

	private void OnDragonTilesDestroyed()
	{
	}

	/// <summary>
	/// Forwards the auto-combination count to the dragon.
	/// </summary>
	public void OnAutoCombination(int count)
	{
		Dragon.OnAutoCombination(count);
	}
}
