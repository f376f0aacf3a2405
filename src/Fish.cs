/*
 * The main coloured tile. It can carry a super type that changes its sprite and the explosion
 * played when hit, plus overlays (aquarium levels, web, conch, oil, package, echinus countdown)
 * that block selection and change how damage resolves. Damage entry points store the
 * TilesDestroyer and start coroutines that play effects, wait, then report back through
 * OnSingleTileDamaged. Update drives three sprite animations: an idle jump, a stretch while
 * falling and a squash on landing, triggered by StartJumpAnim, Move and OnMoveFinished.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Fish : MovingItem
{
	private const float MAX_JUMP = 10;
	private const float SCALE_SPEED = 5f;

	/// <summary>
	/// ClearType resets this to Simple when the item is activated again.
	/// </summary>
	public FigureType _superType;

	public tk2dSpriteAnimator SpriteSuperIndicatior;
	private bool _isInPackage;
	public GameObject Package;

	public GameObject AquariumGraphics1;
	public GameObject AquariumGraphics2;

	public GameObject ConchGraphics;
	public GameObject OilGraphics;
	public GameObject WebGraphics;

	private int _aquariumLevel;

	private bool _isInWeb;
	private bool _isInConch;
	private bool _isInOil;

	public TextMesh EchinusText;
	public TextMesh EchinusTextShadow;
	/// <summary>
	/// -1 means no countdown; only values above zero count as echinus.
	/// </summary>
	private int _echinusSteps = -1;

	private bool _isJumpAnimationPlayed;
	private bool _isMoveDown;

	private Vector3 _maxJumpPos;
	private Vector3 _defaultJumpPosition;

	private bool _isPreMoveAnimationPlayed;

	private bool _isPostMoveAnimationPlayed;
	private bool _isPostIncrease;
	private bool _isPostDecrease;

	private bool _requaresScaleAnimation;

	/// <summary>
	/// Score modifiers passed to ReportTileDestroyed and reset after each report.
	/// </summary>
	private int _superPoints;
	private bool _simplePoints;

	public override void Damage(TilesDestroyer destroyer)
	{
		_currentDestroyer = destroyer;
		StartCoroutine(PerformDamage(false));
	}

	/// <summary>
	/// Only the oil overlay reacts to neighbouring hits; the stored destroyer is read after the
	/// coroutine's first wait, so setting it after StartCoroutine still reaches it.
	/// </summary>
	public override void DamageAsNearItem(TilesDestroyer destroyer)
	{
		StartCoroutine(PerformNearDamage());
		_currentDestroyer = destroyer;
	}

	public override void DamageAsCenter(TilesDestroyer destroyer)
	{
		_currentDestroyer = destroyer;
		StartCoroutine(PerformDamage(true));
	}

	/// <summary>
	/// SuperLong also turns the tile into RunFish, which has no colour case in RefreshGraphics, so
	/// the colour switch leaves the sprite alone and the SuperLong branch hides it behind the
	/// amulet animation.
	/// </summary>
	public void ChangeSuperType(FigureType type)
	{
		_superType = type;
		if (type == FigureType.SuperLong)
		{
			Type = ItemType.RunFish;
			MyFieldController.SoundController.PlaySound(SoundType.ButterflyCollected);
		}
		else
		{
			MyFieldController.SoundController.PlaySound(SoundType.LightingCollected);
		}
		RefreshGraphics();
	}

	public FigureType GetSuperType()
	{
		return _superType;
	}

	protected override void Update()
	{
		base.Update();
		JumpAnimUpdate();
		PostMoveAnimationUpdate();
		PreMoveAnimationUpdate();
	}

	/// <summary>
	/// Bounces the graphics between local zero and MAX_JUMP units up, rising at ITEM_SPEED/10 and
	/// falling at ITEM_SPEED/20, repeating until StopJumpAnim; the 1-unit tolerance flips direction
	/// before an exact hit.
	/// </summary>
	private void JumpAnimUpdate()
	{
		if (_isJumpAnimationPlayed)
		{
			if (_isMoveDown)
			{
				if ((MainGraphicsTransform.localPosition - _defaultJumpPosition).magnitude > 1f)
				{
					MainGraphicsTransform.localPosition = Vector3.MoveTowards(MainGraphicsTransform.localPosition, _defaultJumpPosition, Time.deltaTime * Constants.ITEM_SPEED /20);
				}
				else
				{
					_isMoveDown = false;
				}
			}
			else
			{
				if ((MainGraphicsTransform.localPosition - _maxJumpPos).magnitude > 1f)
				{
					MainGraphicsTransform.localPosition = Vector3.MoveTowards(MainGraphicsTransform.localPosition, _maxJumpPos, Time.deltaTime * Constants.ITEM_SPEED / MAX_JUMP);
				}
				else
				{
					_isMoveDown = true;
				}
			}
		}
	}

	/// <summary>
	/// Stretches the sprite vertically up to 1.2 during a long fall flagged in Move.
	/// </summary>
	private void PreMoveAnimationUpdate()
	{
		if (_isPreMoveAnimationPlayed)
		{
			if (MainSprite.scale.y < 1.2f)
			{
				MainSprite.scale += new Vector3(0, Time.deltaTime * SCALE_SPEED, 0);
			}
			else
			{
				_isPreMoveAnimationPlayed = false;
			}
		}
	}

	/// <summary>
	/// Landing squash in two phases: first height returns to 1 while width grows to 1.2, then both
	/// shrink back and the scale is snapped to exactly one to remove overshoot.
	/// </summary>
	private void PostMoveAnimationUpdate()
	{
		if (_isPostMoveAnimationPlayed)
		{
			if (_isPostIncrease)
			{
				if (MainSprite.scale.y > 1f)
				{
					MainSprite.scale -= new Vector3(0, Time.deltaTime * SCALE_SPEED, 0);
				}

				if (MainSprite.scale.x < 1.2f)
				{
					MainSprite.scale += new Vector3(Time.deltaTime * SCALE_SPEED, 0, 0);
				}

				if (MainSprite.scale.y <= 1f && MainSprite.scale.x >= 1.2f)
				{
					_isPostIncrease = false;
					_isPostDecrease = true;
				}
			}

			if (_isPostDecrease)
			{
				if (MainSprite.scale.y > 1f)
				{
					MainSprite.scale -= new Vector3(0, Time.deltaTime * SCALE_SPEED, 0);
				}

				if (MainSprite.scale.x > 1f)
				{
					MainSprite.scale -= new Vector3(Time.deltaTime * SCALE_SPEED, 0, 0);
				}

				if (MainSprite.scale.x <= 1f && MainSprite.scale.y <= 1f)
				{
					MainSprite.scale = Vector3.one;
					_isPostDecrease = false;
					_isPostMoveAnimationPlayed = false;
				}
			}
		}
	}

	public void StartJumpAnim()
	{
		_isJumpAnimationPlayed = true;
		_isMoveDown = false;
		_defaultJumpPosition = Vector3.zero;
		_maxJumpPos = _defaultJumpPosition + new Vector3(0, MAX_JUMP, 0);
	}

	/// <summary>
	/// Puts the graphics back at rest only when a jump was running.
	/// </summary>
	public void StopJumpAnim()
	{
		if (_isJumpAnimationPlayed)
			MainGraphicsTransform.localPosition = _defaultJumpPosition;
		
		_isJumpAnimationPlayed = false;
	}

	public override void Move(ItemCoords target, ItemsMoveController currentController)
	{
		StopJumpAnim();
		base.Move(target, currentController);
		// The vector points from target to current position; y above zero means a drop down the
		// grid, since rows go to negative y. A straight fall of two rows gives y = 2*CELL_SIZE and
		// x = 0, which passes all three tests and queues the stretch and squash.
		Vector3 movingVector = _transform.localPosition - _localPosTarget;
		if (movingVector.magnitude > Constants.CELL_SIZE && movingVector.y > 0 && Mathf.Abs(movingVector.x) < 0.1f)
		{
			_requaresScaleAnimation = true;
			_isPreMoveAnimationPlayed = true;
		}

		// Scale is reset after flagging, so the stretch always starts from 1.
		MainSprite.scale = new Vector3(1f, 1f, 1f);
	}

	/// <summary>
	/// Only moves that qualified in Move get the landing squash; others just return to normal
	/// scale.
	/// </summary>
	protected override void OnMoveFinished()
	{
		base.OnMoveFinished();
		if (_requaresScaleAnimation)
		{
			_isPostMoveAnimationPlayed = true;
			_isPostIncrease = true;
			_requaresScaleAnimation = false;
		}
		else
		{
			MainSprite.scale = Vector3.one;
		}
	}

	/// <summary>
	/// Picks the colour sprite, or its echinus version while the countdown runs, then lets the
	/// super type override it: lines show the pulsar indicator, rotated 90 degrees for vertical;
	/// SuperLong hides the main sprite behind the amulet; Cross swaps in a bomb sprite of the same
	/// colour. Overlay graphics are refreshed last.
	/// </summary>
	protected override void RefreshGraphics()
	{
		switch (Type)
		{
			case ItemType.RedTile:
				if (IsEchinus())
					MainSprite.SetSprite("echinus_red");
				else
					MainSprite.SetSprite("red");
				break;
			case ItemType.GreenTile:
				if (IsEchinus())
					MainSprite.SetSprite("echinus_green");
				else
					MainSprite.SetSprite("green");
				break;
			case ItemType.BlueTile:
				if (IsEchinus())
					MainSprite.SetSprite("echinus_blue");
				else
					MainSprite.SetSprite("blue");
				break;
			case ItemType.YellowTile:
				if (IsEchinus())
					MainSprite.SetSprite("echinus_yellow");
				else
					MainSprite.SetSprite("yellow");
				break;
			case ItemType.PurpleTile:
				if (IsEchinus())
					MainSprite.SetSprite("echinus_purple");
				else
					MainSprite.SetSprite("purple");
				break;
			case ItemType.WhiteTile:
				if (IsEchinus())
					MainSprite.SetSprite("echinus_white");
				else
					MainSprite.SetSprite("white");
				break;
		}
		RefreshEchinusText();

		// Renderer and indicator rotation are reset on every refresh, so a previous SuperLong or
		// vertical state does not linger.
		MainSprite.renderer.enabled = true;
		SpriteSuperIndicatior.transform.rotation = Quaternion.identity;
		switch (_superType)
		{
			case FigureType.LongHorizontal:
				SpriteSuperIndicatior.gameObject.SetActive(true);
				SpriteSuperIndicatior.Play("pulsar");
				break;
			case FigureType.LongVertical:
				SpriteSuperIndicatior.gameObject.SetActive(true);
				SpriteSuperIndicatior.Play("pulsar");
				SpriteSuperIndicatior.transform.rotation = Quaternion.Euler(0f, 0f, 90);
				break;
			case FigureType.SuperLong:
				MainSprite.renderer.enabled = false;
				SpriteSuperIndicatior.Play("amulet");
				SpriteSuperIndicatior.gameObject.SetActive(true);
				break;
			case FigureType.Simple:
				SpriteSuperIndicatior.gameObject.SetActive(false);
				break;
			case FigureType.Cross:
				SpriteSuperIndicatior.gameObject.SetActive(false);
				switch (Type)
				{
					case ItemType.RedTile:
						MainSprite.SetSprite("bomb_red");
						break;
					case ItemType.GreenTile:
						MainSprite.SetSprite("bomb_green");
						break;
					case ItemType.BlueTile:
						MainSprite.SetSprite("bomb_blue");
						break;
					case ItemType.YellowTile:
						MainSprite.SetSprite("bomb_yellow");
						break;
					case ItemType.PurpleTile:
						MainSprite.SetSprite("bomb_purple");
						break;
					case ItemType.WhiteTile:
						MainSprite.SetSprite("bomb_white");
						break;
				}
				break;
		}

		RefreshAquariumGraphics();
		RefreshWebGraphics();
	}

	protected override void ClearType()
	{
		base.ClearType();
		_superType = FigureType.Simple;
	}

	/// <summary>
	/// Overlays absorb the hit in the order oil, aquarium, web; oil still counts as destroyed,
	/// while aquarium and web only lose a layer. A plain tile reports its destruction; as the
	/// center it keeps its sprite and reports not destroyed, otherwise it is hidden and marked
	/// destroyed.
	/// </summary>
	private IEnumerator PerformDamage(bool asCenter)
	{
		bool destroy = false;
		bool clearOil = false;

		if (IsInOil())
		{
			MyFieldController.SoundController.PlaySound(SoundType.Sand);
			MyFieldController.OnOilDamaged();
			MyFieldController.TaskController.AddAditionalPoints(this, Constants.INFECTED_POINTS);
			destroy = true;
			clearOil = true;
		}
		else if (IsInAquarium())
		{
			MyFieldController.SoundController.PlaySound(SoundType.Metal);
			DamageAquarium();
			MyFieldController.ParticlesController.EmmitAquarium1(Coords);
			MyFieldController.ParticlesController.PlayDamageEffect(Coords);
			MyFieldController.TaskController.AddAditionalPoints(this, Constants.LOCKED_POINTS);
		}
		else if (IsInWeb())
		{
			MyFieldController.SoundController.PlaySound(SoundType.Sand);
			SetWebState(false);
			MyFieldController.NetDamaged();
			MyFieldController.TaskController.AddAditionalPoints(this, Constants.WEB_POINTS);
		}
		else
		{
			if (IsEchinus())
			{
				MyFieldController.SoundController.PlaySound(SoundType.Bug);
			}

			if (asCenter)
			{
				ClearEchinus();
				SetPackageState(false);
				ReportAboutDestroy();
			}
			else
			{
				ReportAboutDestroy();
				ClearEchinus();
				MainSprite.renderer.enabled = false;
				destroy = true;
				SetPackageState(false);
			}
		}

		MyFieldController.ParticlesController.EmmitBuubles(Coords);

		// Super effects play only when not hit as the center. Each case except DoubleCross adds
		// the explosion sound and an extra 0.3 s wait before the final 0.1 s, so a hit lightning
		// tile reports after 0.4 s.
		if (!asCenter)
		{
			bool superEffect = false;
			SpriteSuperIndicatior.gameObject.SetActive(false);
			switch (_superType)
			{
				case FigureType.Cross:
					superEffect = true;
					MyFieldController.ParticlesController.EmmitBombExplode(Coords, false);
					break;
				case FigureType.SuperLong:
					superEffect = true;
					MyFieldController.ParticlesController.EmmitAmuletExplode(Coords);
					break;
				case FigureType.LongHorizontal:
					MyFieldController.ParticlesController.EmmitLigtning(Coords, LightType.Horizontal);
					superEffect = true;
					break;
				case FigureType.LongVertical:
					MyFieldController.ParticlesController.EmmitLigtning(Coords, LightType.Vertical);
					superEffect = true;
					break;
				case FigureType.DoubleCross:
					MyFieldController.ParticlesController.EmmitBombExplode(Coords, true);
					break;
				case FigureType.LongCross:
					ItemCoords top = new ItemCoords(Coords.I + 1, Coords.J);
					ItemCoords bottom = new ItemCoords(Coords.I - 1, Coords.J);
					ItemCoords left = new ItemCoords(Coords.I, Coords.J - 1);
					ItemCoords right = new ItemCoords(Coords.I, Coords.J + 1);
					ItemCoords topRight = new ItemCoords(Coords.I + 1, Coords.J + 1);
					ItemCoords topLeft = new ItemCoords(Coords.I + 1, Coords.J - 1);
					ItemCoords bottomRight = new ItemCoords(Coords.I - 1, Coords.J + 1);
					ItemCoords bottomLeft = new ItemCoords(Coords.I - 1, Coords.J - 1);
					MyFieldController.ParticlesController.EmmitLigtning(Coords, LightType.Cross);
					MyFieldController.ParticlesController.EmmitLigtning(top, LightType.Cross);
					MyFieldController.ParticlesController.EmmitLigtning(bottom, LightType.Cross);
					MyFieldController.ParticlesController.EmmitLigtning(left, LightType.Cross);
					MyFieldController.ParticlesController.EmmitLigtning(right, LightType.Cross);
					MyFieldController.ParticlesController.EmmitLigtning(topRight, LightType.Cross);
					MyFieldController.ParticlesController.EmmitLigtning(topLeft, LightType.Cross);
					MyFieldController.ParticlesController.EmmitLigtning(bottomRight, LightType.Cross);
					MyFieldController.ParticlesController.EmmitLigtning(bottomLeft, LightType.Cross);
					superEffect = true;
					break;
			}

			if (superEffect)
			{
				MyFieldController.SoundController.PlaySound(SoundType.Explosion);
				yield return new WaitForSeconds(.3f);
			}
		}

		yield return new WaitForSeconds(0.1f);

		// Oil is cleared only after the wait, so its overlay stays visible during the effect.
		if (clearOil)
		{
			SetOilState(false);
		}
		_currentDestroyer.OnSingleTileDamaged(this, destroy);
	}

	/// <summary>
	/// Guarded by _destroyReported so one activation scores once; Deactivate clears the flag when
	/// the item is parked.
	/// </summary>
	private void ReportAboutDestroy()
	{
		if (!_destroyReported)
		{ 
			MyFieldController.TaskController.ReportTileDestroyed(this, _superPoints, _simplePoints);
			ClearPointsModifiers();
			_destroyReported = true;
		}
	}

	private IEnumerator PerformNearDamage()
	{
		bool destroy = false;
		bool clearOil = false;
		if (IsInOil())
		{
			MyFieldController.OnOilDamaged();
			MyFieldController.SoundController.PlaySound(SoundType.Sand);
			MyFieldController.TaskController.AddAditionalPoints(this, Constants.INFECTED_POINTS);
			ClearPointsModifiers();
			destroy = true;
			clearOil = true;
		}
		yield return new WaitForSeconds(0.1f);
		if (clearOil)
		{
			SetOilState(false);
		}
		_currentDestroyer.OnSingleTileDamaged(this, destroy);
	}

	public bool IsInPackage()
	{
		return _isInPackage;
	}

	private void RefreshPackageGraphics()
	{
		if (_isInPackage)
		{
			Package.SetActive(true);
		}
		else
		{
			Package.SetActive(false);
		}
	}

	public void SetPackageState(bool isEnabled)
	{
		_isInPackage = isEnabled;
		RefreshPackageGraphics();
	}

	public bool IsInWeb()
	{
		return _isInWeb;
	}

	private void RefreshWebGraphics()
	{
		if (_isInWeb)
		{
			WebGraphics.SetActive(true);
		}
		else
		{
			WebGraphics.SetActive(false);
		}
	}

	public void SetWebState(bool enabled, bool bySpider = false)
	{
		if (enabled)
		{
			_isInWeb = true;
		}
		else
		{
			_isInWeb = false;
		}
		RefreshWebGraphics();
	}

	public static bool CanCatch(BaseItem item)
	{
		bool result = false;

		// Callers must pass a Fish; the as cast gives null otherwise.
		if ((item as Fish).IsSimpleTile())
		{
			result = true;
		}
		
		return result;
	}

	public bool IsSimpleTile()
	{
		return IsSimpleExplosive();
	}

	/// <summary>
	/// False when any overlay blocks back-field damage, or when the super type is outside the seven
	/// listed kinds.
	/// </summary>
	public bool IsSimpleExplosive()
	{
		bool result = true;

		if (!IsCanDamageBackField())
		{
			result = false;
		}
		else if (GetSuperType() != FigureType.Simple &&
			GetSuperType() != FigureType.LongVertical &&
			GetSuperType() != FigureType.LongHorizontal &&
			GetSuperType() != FigureType.Cross &&
			GetSuperType() != FigureType.SuperLong &&
			GetSuperType() != FigureType.LongCross && 
			GetSuperType() != FigureType.DoubleCross)
		{
			result = false;
		}

		return result;
	}

	public bool IsInAquarium()
	{
		return _aquariumLevel > 0;
	}

	/// <summary>
	/// Decrements without a floor; IsInAquarium treats zero and below as free.
	/// </summary>
	public void DamageAquarium()
	{
		_aquariumLevel--;
		RefreshAquariumGraphics();
	}

	public void SetAquariumState(int level)
	{
		_aquariumLevel = level;
		RefreshAquariumGraphics();
	}

	/// <summary>
	/// Level 2 or more shows both layers, level 1 only the first, anything lower none.
	/// </summary>
	private void RefreshAquariumGraphics()
	{
		if (_aquariumLevel > 1)
		{
			AquariumGraphics1.SetActive(true);
			AquariumGraphics2.SetActive(true);
		}
		else if (_aquariumLevel > 0)
		{
			AquariumGraphics1.SetActive(true);
			AquariumGraphics2.SetActive(false);
		}
		else
		{
			AquariumGraphics1.SetActive(false);
			AquariumGraphics2.SetActive(false);
		}
	}

	private void RefreshConchGraphics()
	{
		if (_isInConch)
		{
			ConchGraphics.SetActive(true);
			MainSprite.renderer.enabled = false;
		}
		else
		{
			ConchGraphics.SetActive(false);
			MainSprite.renderer.enabled = true;
		}
	}

	public void SetConchState(bool enabled)
	{
		_isInConch = enabled;
		RefreshConchGraphics();
	}

	public bool IsInConch()
	{
		return _isInConch;
	}

	public bool IsInOil()
	{
		return _isInOil;
	}

	public void SetOilState(bool enabled)
	{
		_isInOil = enabled;
		RefreshOilGraphics();
	}

	/// <summary>
	/// Looks the renderers up by child name each time; entering oil hides the tile and its super
	/// indicator, while leaving oil only hides the oil overlay.
	/// </summary>
	private void RefreshOilGraphics()
	{
		MeshRenderer mainSprite = transform.FindChild("MainGraphics").GetComponent<MeshRenderer>();
		MeshRenderer superMainSprite = transform.FindChild("SuperIndicator").GetComponent<MeshRenderer>();
		if (_isInOil)
		{
			OilGraphics.SetActive(true);
			mainSprite.enabled = false;
			superMainSprite.enabled = false;
		}
		else
		{
			OilGraphics.SetActive(false);
		}
	}

	public void SetEchinusState(int echinusSteps)
	{
		_echinusSteps = echinusSteps;
		RefreshGraphics();
	}

	private void ClearEchinus()
	{
		_echinusSteps = -1;
		RefreshGraphics();
	}

	public int GetEchinusSteps()
	{
		return _echinusSteps;
	}

	public bool IsEchinus()
	{
		return _echinusSteps > 0;
	}

	/// <summary>
	/// Counts down one step and returns true once it reaches zero or below: from 3 it drops to 2,
	/// redraws and returns false; from 1 it drops to 0, hides the number and returns true.
	/// </summary>
	public bool DecreaseEchinus()
	{
		_echinusSteps--;
		if (_echinusSteps > 0)
		{
			RefreshGraphics();
			return false;
		}
		EchinusText.gameObject.SetActive(false);
		return true;
	}

	public void RefreshEchinusText()
	{
		if (IsEchinus())
		{
			EchinusText.gameObject.SetActive(true);
			EchinusText.text = _echinusSteps.ToString();
			EchinusTextShadow.text = _echinusSteps.ToString();
		}
		else
		{
			EchinusText.gameObject.SetActive(false);
		}
	}

	protected override bool IsCanSelect()
	{
		// Input lock and every overlay except package and echinus block selection.
		return !(MyFieldController.GetInputLockedState() || IsInAquarium() || IsInConch() || IsInOil() || IsInWeb());
	}

	public override bool IsCanDamageBackField()
	{
		return !(IsInOil() || IsInConch() || IsInAquarium() || IsInWeb());
	}

	/// <summary>
	/// Accumulates until the next destroy report clears it.
	/// </summary>
	public void AddSuperPoints(int value)
	{
		_superPoints += value;
	}

	private void ClearPointsModifiers()
	{
		_superPoints = 0;
		_simplePoints = false;
	}

	public void ChangeToSimplePoints()
	{
		_simplePoints = true;
	}
}
