/*
 * A rune piece that moves like a tile, and any Damage removes it. Damage tells the destroyer it
 * was destroyed, reports to the task controller at most once per activation through
 * _destroyReported, then destroys the GameObject.
 */
using UnityEngine;

public class Boot : MovingItem
{
	public TaskColor Color;

	public override void Damage(TilesDestroyer destroyer)
	{
		destroyer.OnSingleTileDamaged(this, true);
		if (!_destroyReported)
		{
			MyFieldController.TaskController.ReportDownItemDestroyed(this);
			_destroyReported = true;
		}
		Destroy(gameObject);
	}

	protected override void RefreshGraphics()
	{
		switch (Color)
		{
			case TaskColor.blue:
				MainSprite.SetSprite("rune_blue");
				break;
			case TaskColor.green:
				MainSprite.SetSprite("rune_green");
				break;
			case TaskColor.purple:
				MainSprite.SetSprite("rune_purple");
				break;
			case TaskColor.red:
				MainSprite.SetSprite("rune_red");
				break;
			case TaskColor.white:
				MainSprite.SetSprite("rune_white");
				break;
			case TaskColor.yellow:
				MainSprite.SetSprite("rune_yellow");
				break;
		}
	}
}
