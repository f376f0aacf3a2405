using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The level (formats.md §3.4): the board with its cells, outlines and item prefabs, the HUD with
/// the task, the bonuses and their actors, the tutorials, particles and sounds. FieldController.Start
/// builds the board from AppController's current season and level. Buttons are named after their
/// fields, so `click TailButton` or `click ExitButton` work; `tap C R` clicks the board item there.
/// </summary>
public static class GameScene
{
	private const float CELL = 64f;

	public static void Build()
	{
		GameObject root = Parts.Root("Game");

		FieldController field = Parts.Add<FieldController>(root, "FieldController");
		FieldGenerator generator = Parts.Add<FieldGenerator>(root, "FieldGenerator");
		TilePoolController pool = Parts.Add<TilePoolController>(root, "TilePool");
		TaskController task = Parts.Add<TaskController>(root, "TaskController");
		BonusesController bonuses = Parts.Add<BonusesController>(root, "Bonuses");
		FieldTutorialsContoller tutorials = Parts.Add<FieldTutorialsContoller>(root, "Tutorials");

		field.FieldCamera = Parts.Add<tk2dCamera>(root, "Camera");
		field.MainAudioSource = field.gameObject.AddComponent<AudioSource>();
		field.Sounds = Sounds();
		field.PoolController = pool;
		field.TaskController = task;
		field.FieldGenerator = generator;
		field.TutorialsContoller = tutorials;
		field.BonusesController = bonuses;
		field.ParticlesController = Particles(root);
		field.SoundController = SoundController(root);

		// The board: 8×8 cells of 64 units, row 0 on top; items, ice, cell backgrounds and
		// outlines all sit under FieldParent, which FieldGenerator shifts to centre a smaller level.
		GameObject board = Parts.Child(root, "Board");
		board.transform.localPosition = new Vector3(-3.5f * CELL, 3f * CELL, 0f);
		field.FieldParent = board.transform;
		generator.FieldParent = board.transform;
		generator.BackgroundLines = Cells(board);
		generator.Outlines = Outlines(board);
		generator.FieldBackgroundParent = Parts.Child(board, "Ice").transform;
		generator.PoolController = pool;
		generator.FieldController = field;

		GameObject prefabs = Parts.Root("Prefabs");
		pool.PoolParent = pool.transform;
		pool.TilePrefab = FishPrefab(prefabs);
		generator.HolePrefab = ItemPrefab<Hole>(prefabs, "Hole", null);
		generator.BootPrefab = ItemPrefab<Boot>(prefabs, "Rune", "rune_red");
		generator.JarPrefab = ItemPrefab<Jar>(prefabs, "Ice", "ice_1");
		generator.StonePrefab = ItemPrefab<Stone>(prefabs, "Stone", "stone_1");
		generator.SpiderPrefab = ItemPrefab<Spider>(prefabs, "Spider", "spider");
		GameObject boss = ItemPrefab<Boss>(prefabs, "Boss", "boss");
		boss.GetComponent<Boss>().StarsAnimator = Parts.Add<Animator>(boss, "Stars");
		generator.BossPrefab = boss;

		// The flying target icons and points start from board cells, so their parent moves with
		// the board.
		GameObject taskParticles = Parts.Child(root, "TaskParticles");
		taskParticles.transform.localPosition = board.transform.localPosition;
		generator.FieldTaskParticlesParent = taskParticles.transform;

		Hud(root, task, field, taskParticles, prefabs);
		Bonuses(root, bonuses, field, tutorials, board.transform);
		Tutorials(tutorials, bonuses);

		BoardView view = Parts.Add<BoardView>(root, "BoardView");
		view.Field = field;
		view.Mesh = view.gameObject.AddComponent<TextMesh>();

		FieldGUIController gui = Parts.Add<FieldGUIController>(root, "GUI");
		gui.ExitButton = Parts.Button(gui.gameObject, "ExitButton", "buttonExit");
		gui.ExitButton.transform.localPosition = new Vector3(260f, 440f, 0f);
		gui.WindowPoint = Parts.Child(gui.gameObject, "WindowPoint").transform;

		UnityEngine.Object.Destroy(prefabs);
		root.SetActive(true);
	}

	/// <summary>
	/// `tap C R`: the item in that board cell gets the mouse press and release a click on it
	/// sends. False when no level is open.
	/// </summary>
	public static bool Tap(int column, int row)
	{
		FieldController field = UnityEngine.Object.FindObjectOfType<FieldController>();
		if (field == null || Application.loadedLevelName != AppController.GAME_SCENE_NAME)
		{
			return false;
		}
		BaseItem[,] board = BoardView.Items(field, "_mainField");
		if (board == null || column < 0 || column >= 8 || row < 0 || row >= 8)
		{
			return true;
		}
		BaseItem item = board[column, row];
		if (item != null)
		{
			item.gameObject.SendMessage("OnMouseDown");
			item.gameObject.SendMessage("OnMouseUp");
		}
		return true;
	}

	/// <summary>
	/// One clip for each sound the level plays (SoundManager's channel).
	/// </summary>
	private static SoundData[] Sounds()
	{
		Array types = Enum.GetValues(typeof(SoundType));
		SoundData[] sounds = new SoundData[types.Length];
		for (int i = 0; i < types.Length; i++)
		{
			SoundType type = (SoundType)types.GetValue(i);
			sounds[i] = new SoundData { Type = type, Clip = new AudioClip { name = type.ToString() } };
		}
		return sounds;
	}

	private static FieldSoundController SoundController(GameObject root)
	{
		FieldSoundController sounds = Parts.Add<FieldSoundController>(root, "FieldSounds");
		foreach (string name in new[] { "ExplosionSource", "LightingCollectedSource", "ButterflyCollectedSource",
			"MetalSource", "SandSource", "BugSource", "CrateSource", "StoneSource" })
		{
			AudioSource source = Parts.Add<AudioSource>(sounds.gameObject, name);
			source.playOnAwake = false;
			source.clip = new AudioClip { name = name };
			Parts.SetPrivate(sounds, name, source);
		}
		return sounds;
	}

	private static FieldParticlesController Particles(GameObject root)
	{
		FieldParticlesController particles = Parts.Add<FieldParticlesController>(root, "FieldParticles");
		GameObject go = particles.gameObject;
		particles.Bubbles = Parts.Add<ParticleSystem>(go, "Bubbles");
		particles.Explode = Parts.Add<ParticleSystem>(go, "Explode");
		particles.LineParticle = Parts.Add<ParticleSystem>(go, "Line");
		particles.BombExplode = Parts.Add<ParticleSystem>(go, "BombExplode");
		particles.AmuletExplode = Parts.Add<ParticleSystem>(go, "AmuletExplode");
		particles.DamageEffect = Parts.Add<ParticleSystem>(go, "DamageEffect");
		particles.Jar1 = ParticleSet(go, "IcePiece", 5);
		particles.Aquarium1 = ParticleSet(go, "RopePiece", 3);
		particles.Aquarium2 = new ParticleSystem[0];
		particles.Conch = ParticleSet(go, "StonePiece", 4);
		// Blue, green, purple, red, white, yellow (EmmitStone's order).
		Parts.SetPrivate(particles, "stoneColors", new Color[]
		{
			new Color(0.2f, 0.5f, 1f), new Color(0.3f, 0.8f, 0.2f), new Color(0.6f, 0.3f, 0.8f),
			new Color(0.9f, 0.2f, 0.2f), new Color(1f, 1f, 1f), new Color(1f, 0.9f, 0.2f)
		});
		return particles;
	}

	private static ParticleSystem[] ParticleSet(GameObject parent, string name, int count)
	{
		ParticleSystem[] set = new ParticleSystem[count];
		for (int i = 0; i < count; i++)
		{
			set[i] = Parts.Add<ParticleSystem>(parent, name + (i + 1));
		}
		return set;
	}

	/// <summary>
	/// The cell backgrounds, BackgroundLines[row].Item[column]; a hole turns its cell off.
	/// </summary>
	private static BackgroundCellLine[] Cells(GameObject board)
	{
		GameObject cells = Parts.Child(board, "Cells");
		BackgroundCellLine[] lines = new BackgroundCellLine[8];
		for (int j = 0; j < 8; j++)
		{
			lines[j] = new BackgroundCellLine { Item = new GameObject[8] };
			for (int i = 0; i < 8; i++)
			{
				GameObject cell = Parts.Sprite(cells, "Cell " + i + " " + j, "cell").gameObject;
				cell.transform.localPosition = new Vector3(i * CELL, -j * CELL, 0f);
				lines[j].Item[i] = cell;
			}
		}
		return lines;
	}

	/// <summary>
	/// The board's edge, Outlines[row].Item[column]: each cell's eight edge and corner pieces,
	/// off until FieldGenerator draws the level's shape.
	/// </summary>
	private static OutlineLine[] Outlines(GameObject board)
	{
		GameObject outlines = Parts.Child(board, "Outlines");
		OutlineLine[] lines = new OutlineLine[8];
		for (int j = 0; j < 8; j++)
		{
			lines[j] = new OutlineLine { Item = new FieldOutlineController[8] };
			for (int i = 0; i < 8; i++)
			{
				FieldOutlineController outline = Parts.Add<FieldOutlineController>(outlines, "Outline " + i + " " + j);
				outline.transform.localPosition = new Vector3(i * CELL, -j * CELL, 0f);
				GameObject go = outline.gameObject;
				outline.Top = Edge(go, "Top");
				outline.Right = Edge(go, "Right");
				outline.Bottom = Edge(go, "Bottom");
				outline.Left = Edge(go, "Left");
				outline.TopRight = Corner(go, "TopRight");
				outline.BottomRight = Corner(go, "BottomRight");
				outline.BottomLeft = Corner(go, "BottomLeft");
				outline.TopLeft = Corner(go, "TopLeft");
				lines[j].Item[i] = outline;
			}
		}
		return lines;
	}

	private static GameObject Edge(GameObject parent, string name)
	{
		GameObject go = Parts.Child(parent, name);
		go.AddComponent<MeshRenderer>();
		go.AddComponent<tk2dSlicedSprite>().spriteName = "outline";
		return Parts.Hidden(go);
	}

	private static GameObject Corner(GameObject parent, string name)
	{
		return Parts.Hidden(Parts.Sprite(parent, name, "outlineCorner").gameObject);
	}

	/// <summary>
	/// The pooled fish: its sprite on "MainGraphics" (which also jumps for hints), the line/amulet
	/// indicator on "SuperIndicator" and the covers, all but the sprite off.
	/// </summary>
	private static GameObject FishPrefab(GameObject prefabs)
	{
		GameObject go = Parts.Child(prefabs, "Fish");
		Fish fish = go.AddComponent<Fish>();
		fish.MainSprite = Parts.Sprite(go, "MainGraphics", "red");
		fish.MainGraphicsTransform = fish.MainSprite.transform;
		GameObject indicator = Parts.Hidden(Parts.Child(go, "SuperIndicator"));
		indicator.AddComponent<MeshRenderer>();
		fish.SpriteSuperIndicatior = indicator.AddComponent<tk2dSpriteAnimator>();
		fish.SelectionIndicator = Cover(go, "Selection", "selection");
		fish.Package = Cover(go, "Package", "package");
		fish.AquariumGraphics1 = Cover(go, "Rope1", "rope_1");
		fish.AquariumGraphics2 = Cover(go, "Rope2", "rope_2");
		fish.ConchGraphics = Cover(go, "Conch", "conch");
		fish.OilGraphics = Cover(go, "Lava", "lava");
		fish.WebGraphics = Cover(go, "Net", "net");
		GameObject echinus = Parts.Hidden(Parts.Child(go, "Echinus"));
		fish.EchinusText = echinus.AddComponent<TextMesh>();
		fish.EchinusTextShadow = Parts.Add<TextMesh>(echinus, "Shadow");
		Engine.MakePrefab(go);
		return go;
	}

	private static GameObject Cover(GameObject parent, string name, string sprite)
	{
		return Parts.Hidden(Parts.Sprite(parent, name, sprite).gameObject);
	}

	/// <summary>
	/// A board item that shows its sprite on its own object (null: none).
	/// </summary>
	private static GameObject ItemPrefab<T>(GameObject prefabs, string name, string sprite) where T : BaseItem
	{
		GameObject go = Parts.Child(prefabs, name);
		T item = go.AddComponent<T>();
		if (sprite != null)
		{
			go.AddComponent<MeshRenderer>();
			item.MainSprite = go.AddComponent<tk2dSprite>();
			item.MainSprite.spriteName = sprite;
		}
		Engine.MakePrefab(go);
		return go;
	}

	/// <summary>
	/// Moves, score with its bar and stars, the score goal and the level's target, the star
	/// emitter for leftover moves, the flying task icons and points, and the post-level windows.
	/// </summary>
	private static void Hud(GameObject root, TaskController task, FieldController field, GameObject taskParticles, GameObject prefabs)
	{
		GameObject hud = task.gameObject;
		task.FieldController = field;
		task.StepsText = Text(hud, "Moves", new Vector3(-220f, 420f, 0f));
		task.PointsText = Text(hud, "Score", new Vector3(-60f, 420f, 0f));
		task.Progressbar = Parts.Child(hud, "Progressbar").AddComponent<tk2dSlicedSprite>();
		task.Progressbar.gameObject.AddComponent<MeshRenderer>();
		task.Progressbar.spriteName = "progressbar";
		task.Progressbar.dimensions = new Vector2(40f, 20f);
		task.Progressbar.transform.localPosition = new Vector3(-60f, 370f, 0f);
		task.StarsUpper = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			task.StarsUpper[i] = Parts.Hidden(Parts.Sprite(task.Progressbar.gameObject, "Star" + (i + 1), "starUpper").gameObject);
		}

		// Goal 1 is always the score (bronze); goal 2 the level's target.
		task.Task1GameObject = Parts.Child(hud, "ScoreGoal");
		task.Task1GameObject.transform.localPosition = new Vector3(100f, 420f, 0f);
		task.Task1Icon = Parts.Sprite(task.Task1GameObject, "Task1Icon", "starPoints");
		task.Task1Number = Text(task.Task1GameObject, "Task1Number", new Vector3(0f, -30f, 0f));
		task.Task1Completed = Parts.Hidden(Parts.Sprite(task.Task1GameObject, "Task1Completed", "check").gameObject);
		task.Task2GameObject = Parts.Child(hud, "Target");
		task.Task2GameObject.transform.localPosition = new Vector3(180f, 420f, 0f);
		task.Task2Icon = Parts.Sprite(task.Task2GameObject, "Task2Icon", "task_tile_red");
		task.Task2Number = Text(task.Task2GameObject, "Task2Number", new Vector3(0f, -30f, 0f));
		task.Task2Completed = Parts.Hidden(Parts.Sprite(task.Task2GameObject, "Task2Completed", "check").gameObject);

		// Leftover moves fly as stars from the moves counter down to the score bar.
		TaskStarEmmiter emitter = Parts.Add<TaskStarEmmiter>(hud, "StarEmitter");
		emitter.TaskController = task;
		emitter.EmmisionPoint = task.StepsText.transform;
		emitter.TargetPoint = task.Progressbar.transform;
		GameObject star = Parts.Child(prefabs, "Star");
		EmmitedStar emitted = star.AddComponent<EmmitedStar>();
		emitted.StarTransform = Parts.Sprite(star, "StarGraphics", "star").transform;
		emitted.RotationSpeedCurve = AnimationCurve.Linear(0f, 1f, 1f, 0f);
		emitted.RotationAmp = 720f;
		Engine.MakePrefab(star);
		emitter.StarPrefab = star;
		task.Emmiter = emitter;

		TaskParticlesController particles = taskParticles.AddComponent<TaskParticlesController>();
		particles.Target = task.Task2Icon.transform;
		TaskParticlesPoolController particlePool = taskParticles.AddComponent<TaskParticlesPoolController>();
		particlePool.PoolParent = taskParticles.transform;
		particlePool.ParticlePrefab = TaskParticlePrefab(prefabs);
		particlePool.ParticlePointsPrefab = PointsPrefab(prefabs);
		particles.PoolController = particlePool;
		task.ParticlesController = particles;

		task.PostLevelHelper = Parts.Add<PostLevelWindowHelper>(root, "PostLevel");
	}

	private static GameObject TaskParticlePrefab(GameObject prefabs)
	{
		GameObject go = Parts.Child(prefabs, "TaskParticle");
		TaskParticle particle = go.AddComponent<TaskParticle>();
		go.AddComponent<MeshRenderer>();
		particle.MainSprite = go.AddComponent<tk2dSprite>();
		Engine.MakePrefab(go);
		return go;
	}

	/// <summary>
	/// Up to four digit sprites that rise and fade.
	/// </summary>
	private static GameObject PointsPrefab(GameObject prefabs)
	{
		GameObject go = Parts.Child(prefabs, "Points");
		TaskParticlePoints points = go.AddComponent<TaskParticlePoints>();
		GameObject numbers = Parts.Child(go, "Numbers");
		points.NumbersParent = numbers.transform;
		points.Numbers = new tk2dSprite[4];
		for (int i = 0; i < 4; i++)
		{
			points.Numbers[i] = Parts.Sprite(numbers, "Digit" + (i + 1), "0");
			points.Numbers[i].transform.localPosition = new Vector3(i * 16f, 0f, 0f);
		}
		points.AlphaChange = AnimationCurve.Linear(0f, 1f, 1f, 0f);
		points.PosChange = AnimationCurve.Linear(0f, 0f, 1f, 40f);
		Engine.MakePrefab(go);
		return go;
	}

	/// <summary>
	/// The bonus buttons (each with its count or "+", and a locked cover until its tutorial level),
	/// the dragon ("boom") button, the description shown while a bonus is in use with its cancel
	/// button, and the bonus actors.
	/// </summary>
	private static void Bonuses(GameObject root, BonusesController bonuses, FieldController field, FieldTutorialsContoller tutorials, Transform board)
	{
		GameObject go = bonuses.gameObject;
		bonuses.FieldController = field;
		bonuses.TutorialController = tutorials;
		bonuses.ButtonsGroup = Parts.Child(go, "Buttons");
		bonuses.ButtonsGroup.transform.localPosition = new Vector3(0f, -400f, 0f);
		GameObject buttons = bonuses.ButtonsGroup;

		bonuses.TailButton = BonusButton(buttons, "Tail", "bonus_1", -240f, out bonuses.TailQuantity, out bonuses.TailPlus, out bonuses.TailCover);
		bonuses.MagicWandButton = BonusButton(buttons, "MagicWand", "bonus_2", -120f, out bonuses.MagicWandQuantity, out bonuses.MagicWandPlus, out bonuses.MagicWandCover);
		bonuses.TornadoButton = BonusButton(buttons, "Tornado", "bonus_3", 0f, out bonuses.TornadoQuantity, out bonuses.TornadoPlus, out bonuses.TornadoCover);
		bonuses.HandButton = BonusButton(buttons, "Hand", "bonus_4", 120f, out bonuses.HandQuantity, out bonuses.HandPlus, out bonuses.HandCover);
		bonuses.DragonButton = Parts.Button(buttons, "DragonButton", "buttonDragon");
		bonuses.DragonButton.transform.localPosition = new Vector3(240f, 0f, 0f);
		bonuses.DragonButtonLabel = Parts.Sprite(bonuses.DragonButton.gameObject, "DragonButtonLabel", "boom_en");

		GameObject description = Parts.Hidden(Parts.Child(go, "Description"));
		description.transform.localPosition = new Vector3(0f, -400f, 0f);
		bonuses.DescriptionGroup = description;
		bonuses.DescriptionSprite = Parts.Sprite(description, "DescriptionSprite", "bonus_1");
		bonuses.BonusDescription = Text(description, "BonusDescription", new Vector3(0f, 60f, 0f));
		bonuses.DesctiptionQuantity = Parts.Add<TextMesh>(description, "DesctiptionQuantity");
		bonuses.DesctiptionPlus = Parts.Sprite(description, "DesctiptionPlus", "plus").gameObject;
		bonuses.CancelButton = Parts.Button(description, "CancelButton", "buttonCancel");
		bonuses.CancelButton.transform.localPosition = new Vector3(200f, 0f, 0f);
		bonuses.BackgroundShadow = Parts.Hidden(Parts.Sprite(go, "BackgroundShadow", "shadow").gameObject);
		bonuses.AnotherGUI = new GameObject[0];

		GameObject actors = Parts.Child(root, "BonusActors");
		field.Tornado = Parts.Add<Tornado>(actors, "Tornado");
		field.Tornado.Graphics = Cover(field.Tornado.gameObject, "TornadoGraphics", "tornado");
		bonuses.Tail = Parts.Add<Tail>(actors, "Tail");
		bonuses.Tail.FieldController = field;
		bonuses.Tail.Graphics = Cover(bonuses.Tail.gameObject, "Hoop", "hoop");
		bonuses.MagicWand = Parts.Add<MagicWand>(actors, "MagicWand");
		bonuses.MagicWand.FieldController = field;
		bonuses.MagicWand.Graphics = Cover(bonuses.MagicWand.gameObject, "Dolphin", "dolphin");
		bonuses.Hand = Parts.Add<Hand>(actors, "Hand");
		bonuses.Hand.FieldController = field;

		Dragon dragon = Parts.Add<Dragon>(actors, "Dragon");
		dragon.transform.localPosition = new Vector3(240f, -320f, 0f);
		dragon.FieldController = field;
		dragon.Graphics = Parts.Sprite(dragon.gameObject, "DragonGraphics", "dragon").gameObject;
		dragon.Particle = Parts.Add<DragonParticle>(dragon.gameObject, "DragonFire");
		dragon.Particle.gameObject.AddComponent<MeshRenderer>();
		dragon.Particle.gameObject.AddComponent<tk2dSprite>().spriteName = "fire";
		dragon.Particle.TargetParent = board;
		bonuses.Dragon = dragon;
	}

	private static tk2dUIItem BonusButton(GameObject parent, string name, string sprite, float x,
		out TextMesh quantity, out GameObject plus, out GameObject cover)
	{
		tk2dUIItem button = Parts.Button(parent, name + "Button", sprite);
		button.transform.localPosition = new Vector3(x, 0f, 0f);
		quantity = Parts.Add<TextMesh>(button.gameObject, name + "Quantity");
		plus = Parts.Sprite(button.gameObject, name + "Plus", "plus").gameObject;
		cover = Parts.Hidden(Parts.Sprite(parent, name + "Cover", "bonusLocked").gameObject);
		cover.transform.localPosition = button.transform.localPosition;
		return button;
	}

	/// <summary>
	/// One tutorial per FieldTutorialType (index 0, None, is never shown), each a few tips that
	/// appear one at a time, and the closing "now try it yourself" message.
	/// </summary>
	private static void Tutorials(FieldTutorialsContoller tutorials, BonusesController bonuses)
	{
		GameObject go = tutorials.gameObject;
		tutorials.BonusesController = bonuses;
		LangElement[][] tips =
		{
			null,
			new[] { LangElement.tutor_1_1 },
			new[] { LangElement.tutor_2_1, LangElement.tutor_2_2 },
			new[] { LangElement.tutor_4_1, LangElement.tutor_4_2 },
			new[] { LangElement.tutor_3_1, LangElement.tutor_3_2 },
			new[] { LangElement.tutor_5_1, LangElement.tutor_5_2 },
			new[] { LangElement.tutor_6_1, LangElement.tutor_6_2 },
			new[] { LangElement.Tutorial12, LangElement.tutor_12_1 },
			new[] { LangElement.Tutorial13, LangElement.tutor_13_1 },
			new[] { LangElement.Tutorial14, LangElement.tutor_14_1 },
			new[] { LangElement.Tutorial15, LangElement.tutor_15_1 },
			new[] { LangElement.tutor_8_1 },
			new[] { LangElement.tutor_7_1 },
			new[] { LangElement.tutor_7_2 },
			new[] { LangElement.tutor_9_1, LangElement.tutor_9_2, LangElement.tutor_9_3 },
			new[] { LangElement.tutor_11_1 },
			new[] { LangElement.tutor_10_1 }
		};
		tutorials.Tutorials = new FieldTutorial[tips.Length];
		for (int t = 1; t < tips.Length; t++)
		{
			FieldTutorial tutorial = Parts.Add<FieldTutorial>(go, "Tutorial" + (FieldTutorialType)t);
			tutorial.Steps = new TutorialStepObject[tips[t].Length];
			for (int s = 0; s < tips[t].Length; s++)
			{
				GameObject step = Parts.Hidden(Parts.Child(tutorial.gameObject, "Step" + (s + 1)));
				step.transform.localPosition = new Vector3(0f, 300f, 0f);
				tutorial.Steps[s] = new TutorialStepObject { Root = step, TextMesh = Text(step, "Tip", Vector3.zero), Tip = tips[t][s] };
			}
			tutorials.Tutorials[t] = tutorial;
		}
		tutorials.YourselfGroup = Parts.Hidden(Parts.Child(go, "Yourself"));
		tutorials.YourselfText = Text(tutorials.YourselfGroup, "YourselfText", new Vector3(0f, 300f, 0f));
	}

	private static TextMeshController Text(GameObject parent, string name, Vector3 position)
	{
		TextMeshController text = Parts.Text(parent, name);
		text.transform.localPosition = position;
		return text;
	}
}

/// <summary>
/// What the player sees of the board, as text for `screen` (there is no renderer): one line a
/// row, a cell a blank (~ while its item stands off the cell) and four characters: the piece
/// (r g b y p w a colour, * amulet, u rune, # stone, B boss, S spider, . empty, blank a hole), its
/// special (- | line, + bomb; a stone's level), its cover (r rope, n net, l lava; a colour stone's
/// colour) and the ice under it (i, I two layers).
/// Redrawn in the GUI pass of every frame.
/// </summary>
public class BoardView : MonoBehaviour
{
	public FieldController Field;
	public TextMesh Mesh;

	private void OnGUI()
	{
		BaseItem[,] main = Items(Field, "_mainField");
		BaseItem[,] back = Items(Field, "_backField");
		if (main == null)
		{
			return;
		}
		System.Text.StringBuilder text = new System.Text.StringBuilder();
		for (int j = 0; j < 8; j++)
		{
			text.Append('\n');
			for (int i = 0; i < 8; i++)
			{
				text.Append(OffCell(main[i, j]) ? '~' : ' ').Append(Piece(main[i, j])).Append(Ice(back[i, j]));
			}
		}
		Mesh.text = text.ToString();
	}

	public static BaseItem[,] Items(FieldController field, string name)
	{
		return (BaseItem[,])typeof(FieldController).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(field);
	}

	/// <summary>
	/// An item moving to its cell, or whose graphics stand off it (a hinted fish jumps).
	/// </summary>
	private static bool OffCell(BaseItem item)
	{
		if (item == null)
		{
			return false;
		}
		Vector3 shown = item.transform.localPosition;
		if (item.MainGraphicsTransform != null)
		{
			shown += item.MainGraphicsTransform.localPosition;
		}
		return shown != item.GetLocalPosition(item.Coords);
	}

	private static string Piece(BaseItem item)
	{
		if (item == null)
		{
			return ".  ";
		}
		Fish fish = item as Fish;
		if (fish != null)
		{
			string special = " ";
			switch (fish.GetSuperType())
			{
				case FigureType.LongHorizontal:
					special = "-";
					break;
				case FigureType.LongVertical:
					special = "|";
					break;
				case FigureType.Cross:
					special = "+";
					break;
			}
			string cover = fish.IsInAquarium() ? "r" : fish.IsInWeb() ? "n" : fish.IsInOil() ? "l" : " ";
			return (item.Type == ItemType.RunFish ? "*" : Colour(item.Type)) + special + cover;
		}
		Stone stone = item as Stone;
		if (stone != null)
		{
			return "#" + stone.Level + (item.Type == ItemType.Stone ? " " : Colour(item.Type - ItemType.StoneRed + ItemType.RedTile));
		}
		if (item is Boot)
		{
			return "u  ";
		}
		if (item is Boss)
		{
			return "B  ";
		}
		if (item is Spider)
		{
			return "S  ";
		}
		return "   ";
	}

	private static string Colour(ItemType type)
	{
		switch (type)
		{
			case ItemType.RedTile:
				return "r";
			case ItemType.GreenTile:
				return "g";
			case ItemType.BlueTile:
				return "b";
			case ItemType.YellowTile:
				return "y";
			case ItemType.PurpleTile:
				return "p";
			case ItemType.WhiteTile:
				return "w";
		}
		return "?";
	}

	private static string Ice(BaseItem item)
	{
		if (item == null)
		{
			return " ";
		}
		return item.MainSprite.CurrentSpriteName == "ice_0" ? "I" : "i";
	}
}
