using UnityEngine;

/// <summary>
/// A block on the board; it never moves and cannot be swapped, only picked by bonuses. Level is
/// the crack stage: it starts at the block level from the level file (colour stones 3 by default)
/// and rises by one with each hit; above 3 the stone breaks. So a stone of level 1 takes three
/// hits, a default colour stone (level 3) one, and the breaking hit is the one a block target
/// counts (Level > 3).
/// </summary>
public class Stone : SelectableItem
{
	private const int LAST_LEVEL = 3;

	private int _level;
	private bool _isBroken;

	public int Level
	{
		get { return _level; }
	}

	public void ChangeLevel(int level)
	{
		_level = level;
		RefreshGraphics();
	}

	public override void Damage(TilesDestroyer destroyer)
	{
		Hit(destroyer);
	}

	/// <summary>
	/// Which neighbouring matches reach a stone is decided by TilesDestroyer: any colour for a
	/// plain stone, only its own colour for a colour stone.
	/// </summary>
	public override void DamageAsNearItem(TilesDestroyer destroyer)
	{
		Hit(destroyer);
	}

	protected override bool IsCanSelect()
	{
		return false;
	}

	/// <summary>
	/// Every hit is reported to the destroyer exactly once. A stone hit again after it broke in the
	/// same pass only reports, so it is neither counted nor cleared twice.
	/// </summary>
	private void Hit(TilesDestroyer destroyer)
	{
		if (_isBroken)
		{
			destroyer.OnSingleTileDamaged(this, false);
			return;
		}

		_level++;
		_isBroken = _level > LAST_LEVEL;

		MyFieldController.ParticlesController.EmmitStone(Coords, Type);
		MyFieldController.SoundController.PlaySound(SoundType.Stone);
		if (!_isBroken)
		{
			RefreshGraphics();
		}
		MyFieldController.TaskController.ReportBlockItemDamaged(this);

		destroyer.OnSingleTileDamaged(this, _isBroken);
		if (_isBroken)
		{
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// "stone_1".."stone_3" for plain stones, "stone_red_3" and so on for colour stones.
	/// </summary>
	protected override void RefreshGraphics()
	{
		string color = GetColorName();
		if (color == null)
		{
			MainSprite.SetSprite("stone_" + _level);
		}
		else
		{
			MainSprite.SetSprite("stone_" + color + "_" + _level);
		}
	}

	private string GetColorName()
	{
		switch (Type)
		{
			case ItemType.StoneRed:
				return "red";
			case ItemType.StoneGreen:
				return "green";
			case ItemType.StoneBlue:
				return "blue";
			case ItemType.StoneYellow:
				return "yellow";
			case ItemType.StonePurple:
				return "purple";
			case ItemType.StoneWhite:
				return "white";
		}
		return null;
	}
}
