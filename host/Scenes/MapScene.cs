/*
 * Builds the map scene as an object tree and wires every field that MapGUIController and its
 * helper components read. Build lays the checkpoints, mermaid and tutorial hint under MapContent,
 * which MapScrollController moves, so they all scroll together. ParallaxController also follows
 * MapContent's transform, and SwipeController reuses the same season arrow buttons that the map
 * holds. The HUD panels hang under Hud, outside MapContent, so they do not scroll. The private
 * helpers each build one piece and return the component that Build stores in the map.
 */
using UnityEngine;

/// <summary>
/// The map (formats.md §3.3): MapGUIController over one season's checkpoints on the scrolling map
/// (MapContent, 2360 units tall; y grows up the screen, 768 high), with the mermaid, the map
/// tutorial's hint and the parallax layers; the HUD over it: lives, coins, settings, friends, the
/// dragon, mail and the season arrows. Clickable objects: Level1..Level12 (the shown season's
/// levels), Bonus1..Bonus3, PrevSeasonButton, NextSeasonButton, LivesButton, CoinsButton,
/// DragonButton, DragonBubble, MailButton, SettingsPanelButton, FriendLeft, FriendRight...
/// </summary>
public static class MapScene
{
	/// <summary>
	/// Sizes PlayButtons, and its index drives each checkpoint's zigzag position and the "Level" +
	/// (i + 1) object name.
	/// </summary>
	private const int Levels = 12;
	private const int BonusLevels = 3;

	public static void Build()
	{
		// The root starts inactive, so no component added below runs Awake or OnEnable until the
		// SetActive(true) call at the end.
		GameObject root = Parts.Root("Map");
		MapGUIController map = root.AddComponent<MapGUIController>();
		tk2dCamera camera = Parts.Add<tk2dCamera>(root, "Camera");
		map.WindowPoint = Parts.Child(root, "WindowPoint").transform;
		// 512 is the midpoint of the HUD's x range (the arrows sit at 40 and 984), and 384 is half
		// of the 768 screen height.
		map.WindowPoint.localPosition = new Vector3(512f, 384f, 0f);

		GameObject content = Parts.Child(root, "MapContent");
		Parts.Sprite(content, "MapBackground", "map");
		// MapScrollController sits on the root but moves MainTransform, so only MapContent and its
		// children scroll.
		map.MapScrollController = root.AddComponent<MapScrollController>();
		map.MapScrollController.MainTransform = content.transform;
		map.MapScrollController.tk2dMainCamera = camera;

		map.PlayButtons = new PlayButtonController[Levels];
		for (int i = 0; i < Levels; i++)
		{
			// x cycles through 300, 512, 724, 512 to make a zigzag path, while y climbs 180 per
			// level. For example, i = 5 gives 5 % 4 = 1, so x = 512 and y = 150 + 900 = 1050. The
			// last level, i = 11, lands at (512, 2130), inside the 2360-tall map.
			float x = new float[] { 300f, 512f, 724f, 512f }[i % 4];
			map.PlayButtons[i] = Checkpoint(content, "Level" + (i + 1), i, false, new Vector3(x, 150f + i * 180f, 0f));
		}
		// A bonus checkpoint with its chest after every fourth level.
		map.BonusButtons = new PlayButtonController[BonusLevels];
		for (int i = 0; i < BonusLevels; i++)
		{
			// Each bonus sits at x = 880, beside the path, 90 units above level 4i+4. For i = 0:
			// 150 + 3 × 180 + 90 = 780, halfway between Level4 (y 690) and Level5 (y 870). For i =
			// 2: 150 + 11 × 180 + 90 = 2220, above Level12.
			map.BonusButtons[i] = Checkpoint(content, "Bonus" + (i + 1), i, true, new Vector3(880f, 150f + (4 * i + 3) * 180f + 90f, 0f));
		}

		map.Mermaid = Parts.Sprite(content, "Mermaid", "mermaid").gameObject.AddComponent<MermaidIndicator>();
		map.MermaidOffset = new Vector3(-90f, 40f, 0f);

		// The first visit's hint: a wand at the first checkpoint and its tip.
		MapTutorialsController tutorial = Parts.Add<MapTutorialsController>(root, "MapTutorial");
		// The hint starts hidden. Its position (300, 260) is 110 units above Level1 at (300, 150),
		// and it is a child of MapContent, so it scrolls with the checkpoint.
		tutorial.SelectCheckpointGroup = Parts.Hidden(Parts.Child(content, "TutorialHint"));
		tutorial.SelectCheckpointGroup.transform.localPosition = new Vector3(300f, 260f, 0f);
		Parts.Sprite(tutorial.SelectCheckpointGroup, "Wand", "wand");
		tutorial.SelectCheckPointTip = Parts.Text(tutorial.SelectCheckpointGroup, "Tip");
		tutorial.MapScrollController = map.MapScrollController;
		// Empty arrays rather than null, so the controller finds no groups or tips for these modes
		// instead of a missing array.
		tutorial.NormalModeGroups = new GameObject[0];
		tutorial.NormalModeTips = new TextMeshController[0];
		tutorial.JarModeGroups = new GameObject[0];
		tutorial.JarModeTips = new TextMeshController[0];
		tutorial.TimeModeGroups = new GameObject[0];
		tutorial.TimeModeTips = new TextMeshController[0];
		map.MapTutorialsController = tutorial;

		// Runs after MapContent exists, because the parallax targets its transform.
		Parallax(root, content.transform);

		GameObject hud = Parts.Child(root, "Hud");
		map.PrevSeasonButton = Parts.Button(hud, "PrevSeasonButton", "arrowLeft");
		map.PrevSeasonButton.transform.localPosition = new Vector3(40f, 384f, 0f);
		map.NextSeasonButton = Parts.Button(hud, "NextSeasonButton", "arrowRight");
		map.NextSeasonButton.transform.localPosition = new Vector3(984f, 384f, 0f);
		// The swipe controller gets the same PrevSeasonButton and NextSeasonButton items the map
		// holds, not copies.
		SwipeController swipe = root.AddComponent<SwipeController>();
		swipe.mapGUIController = map;
		swipe.PrevButton = map.PrevSeasonButton;
		swipe.NextButton = map.NextSeasonButton;
		swipe.minSwipeDist = 150f;
		swipe.maxSwipeTime = 1f;

		Lives(hud);
		Coins(hud);
		SettingsPanelController settings = Parts.SettingsPanel(hud);
		settings.OpenSettingsButton = Parts.Button(settings.gameObject, "SettingsWindowButton", "buttonSettings");
		Friends(hud);
		map.MapDragonButton = Dragon(hud);
		map.MapMailButton = Mail(hud);

		// Activated last, so every wired field is already set when the components first wake.
		root.SetActive(true);
	}

	/// <summary>
	/// A checkpoint: its sprite, click item, collider and PlayButtonController on one object; the
	/// number, stars and conches (normal levels) or the lock and the chest (bonus levels) under it.
	/// </summary>
	private static PlayButtonController Checkpoint(GameObject parent, string name, int index, bool bonus, Vector3 position)
	{
		// Bonus checkpoints use the "cap_bonus" sprite, and normal ones start on
		// "checkPoint_disabled". Parts.Button returns the click item, which sits on the same
		// object as the sprite.
		tk2dUIItem item = Parts.Button(parent, name, bonus ? "cap_bonus" : "checkPoint_disabled");
		GameObject go = item.gameObject;
		go.transform.localPosition = position;
		go.AddComponent<Collider>();
		PlayButtonController button = go.AddComponent<PlayButtonController>();
		// Parts.Button added the tk2dSprite to this same object, so GetComponent finds it here.
		button.MainSprite = go.GetComponent<tk2dSprite>();
		button.IsBonus = bonus;
		// The index is zero-based within its kind, so Level1 and Bonus1 both get 0. SeasonNumber
		// starts at 0 for every checkpoint.
		button.LevelNumber = index;
		button.SeasonNumber = 0;
		button.LevelNumberTextMesh = Parts.Text(go, "Number");
		// Bonus checkpoints return early with empty Stars and Conches arrays, so code that loops
		// over them sees none rather than null.
		if (bonus)
		{
			button.LockIcon = Parts.Sprite(go, "Lock", "lock");
			GameObject chest = Parts.Child(go, "Chest");
			button.Chest = chest.AddComponent<ChestController>();
			button.Chest.MainSprite = Parts.Sprite(chest, "ChestSprite", "chest_closed");
			button.Chest.Emmiter = Parts.Hidden(Parts.Child(chest, "Sparkles"));
			button.Stars = new GameObject[0];
			button.Conches = new GameObject[0];
			return button;
		}
		button.StarBackground = Parts.Child(go, "Stars");
		// Three stars and, below, three conches, all created hidden under their background
		// objects.
		button.Stars = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			button.Stars[i] = Parts.Hidden(Parts.Sprite(button.StarBackground, "Star" + (i + 1), "star").gameObject);
		}
		button.ConchBackground = Parts.Child(go, "Conches");
		button.Conches = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			button.Conches[i] = Parts.Hidden(Parts.Sprite(button.ConchBackground, "Conch" + (i + 1), "conch").gameObject);
		}
		return button;
	}

	/// <summary>
	/// Two background layers that follow the map at half and a quarter of its speed.
	/// </summary>
	private static void Parallax(GameObject root, Transform map)
	{
		GameObject go = Parts.Child(root, "Parallax");
		ParallaxController parallax = go.AddComponent<ParallaxController>();
		// The parallax reads the map object's position, and targetTransfom points it at
		// MapContent's transform, which MapScrollController moves.
		parallax.control = ParallaxControl.ObjectPosition;
		parallax.targetTransfom = map;
		parallax.catchTarget = true;
		parallax.elements = new ParallaxObject[]
		{
			Layer(go, "Clouds", "clouds", 2f),
			Layer(go, "DeepWater", "deepWater", 4f / 3f)
		};
	}

	private static ParallaxObject Layer(GameObject parent, string name, string sprite, float mass)
	{
		GameObject layer = Parts.Sprite(parent, name, sprite).gameObject;
		// Every layer sits at the layout's centre point, at z = 5 where the map items use z = 0.
		layer.transform.localPosition = new Vector3(512f, 384f, 5f);
		return new ParallaxObject { gameObject = layer, mass = mass, confine = ConfineAxis.X };
	}

	private static void Lives(GameObject hud)
	{
		GameObject go = Parts.Child(hud, "LivesPanel");
		LivesPanelController lives = go.AddComponent<LivesPanelController>();
		lives.LivesText = Parts.Text(go, "Lives");
		lives.TimerText = Parts.Text(go, "LivesTimer");
		lives.UnlimitedText = Parts.Text(go, "Unlimited");
		lives.LivesButton = Parts.Button(go, "LivesButton", "buttonPlus");
		lives.BubblesGroup = Parts.Child(go, "Hearts");
		// Five heart objects under Hearts, named Heart1..Heart5. They are created visible, unlike
		// the checkpoint stars.
		lives.Bubbles = new GameObject[5];
		for (int i = 0; i < 5; i++)
		{
			lives.Bubbles[i] = Parts.Sprite(lives.BubblesGroup, "Heart" + (i + 1), "heart").gameObject;
		}
		lives.RestoreLifeClip = new AudioClip { name = "RestoreLife" };
	}

	private static void Coins(GameObject hud)
	{
		GameObject go = Parts.Child(hud, "CoinsPanel");
		CoinsPanelController coins = go.AddComponent<CoinsPanelController>();
		coins.CoinsText = Parts.Text(go, "Coins");
		coins.CoinsButton = Parts.Button(go, "CoinsButton", "buttonPlus");
	}

	/// <summary>
	/// Four friend slots with arrows, and the random friend's avatar.
	/// </summary>
	private static void Friends(GameObject hud)
	{
		GameObject go = Parts.Child(hud, "FriendPanel");
		FriendPanel panel = go.AddComponent<FriendPanel>();
		// Four slots, each with its own click item on the slot object and a hidden coin icon.
		panel.Nodes = new FriendNode[4];
		for (int i = 0; i < 4; i++)
		{
			GameObject slot = Parts.Child(go, "Friend" + (i + 1));
			FriendNode node = slot.AddComponent<FriendNode>();
			node.Button = slot.AddComponent<tk2dUIItem>();
			node.ImageRenderer = Parts.Child(slot, "Avatar").AddComponent<MeshRenderer>();
			node.DefaultAvatar = Parts.Sprite(slot, "DefaultAvatar", "avatarPlus").gameObject;
			node.LevelNumber = Parts.Child(slot, "Level").AddComponent<TextMesh>();
			node.CoinIcon = Parts.Hidden(Parts.Sprite(slot, "Coin", "coin").gameObject);
			panel.Nodes[i] = node;
		}
		panel.ButtonLeft = Parts.Button(go, "FriendLeft", "arrowLeft");
		// The arrow sprites are read back from the button objects, which Parts.Button built with a
		// tk2dSprite.
		panel.ButtonLeftGraphics = panel.ButtonLeft.GetComponent<tk2dSprite>();
		panel.ButtonRight = Parts.Button(go, "FriendRight", "arrowRight");
		panel.ButtonRightGraphics = panel.ButtonRight.GetComponent<tk2dSprite>();
		panel.RandomFriendButton = Parts.Button(go, "RandomFriend", "avatarFrame");
		// The random friend's avatar renderer and default avatar are children of its button, so
		// they move with it.
		panel.RandomPersonAvatar = Parts.Child(panel.RandomFriendButton.gameObject, "RandomAvatar").AddComponent<MeshRenderer>();
		panel.DefaultAvatar = Parts.Sprite(panel.RandomFriendButton.gameObject, "RandomDefaultAvatar", "avatarDummy").gameObject;
		// A mid-grey, fully opaque colour.
		panel.DisabledColor = new Color(0.5f, 0.5f, 0.5f, 1f);
	}

	private static MapDragonButton Dragon(GameObject hud)
	{
		GameObject go = Parts.Child(hud, "Dragon");
		MapDragonButton dragon = go.AddComponent<MapDragonButton>();
		dragon.Parent = go;
		dragon.DragonUI_Item = Parts.Button(go, "DragonButton", "dragon");
		dragon.Bubble = Parts.Hidden(Parts.Child(go, "Bubble"));
		// The bubble's click item is inside the hidden Bubble object, so it shows only when the
		// bubble is shown.
		dragon.BubbleUI_Item = Parts.Button(dragon.Bubble, "DragonBubble", "bubble");
		dragon.MessageTextMesh = Parts.Text(dragon.Bubble, "Message");
		dragon.MaxShowTime = 3;
		dragon.MaxHideTime = 1;
		return dragon;
	}

	private static MapMailButton Mail(GameObject hud)
	{
		GameObject go = Parts.Child(hud, "Mail");
		MapMailButton mail = go.AddComponent<MapMailButton>();
		mail.MainButton = Parts.Button(go, "MailButton", "buttonMail");
		// The count text is a child of the mail button rather than of Mail, so it sits on the
		// button.
		mail.QuantityTextMesh = Parts.Text(mail.MainButton.gameObject, "Quantity");
		return mail;
	}
}
