/*
 * A one- or two-layer block that loses a layer per Damage. The result is shown after a 0.1 s
 * delay, reported to the task controller and the tile destroyer, and the object is destroyed once
 * no layers remain.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Jar : SelectableItem
{
	private int _level;

	private TilesDestroyer _tilesDestroyer;

	protected override void RefreshGraphics()
	{
		if (_level > 1)
		{
			MainSprite.SetSprite("ice_0");
		}
		else
		{
			MainSprite.SetSprite("ice_1");
		}
	}

	public void SetLevel(bool isDouble)
	{
		if (!isDouble)
			_level = 1;
		else
			_level = 2;

		RefreshGraphics();
	}

	public override void Damage(TilesDestroyer tilesDestroyer)
	{
		// A double jar goes from 2 to 1 and redraws with the other sprite; a single jar goes to 0
		// and is destroyed.
		_level--;
		if (_level <= 0)
			StartCoroutine(PlayAnimation(tilesDestroyer, true));
		else
			StartCoroutine(PlayAnimation(tilesDestroyer, false));
	}

	private IEnumerator PlayAnimation(TilesDestroyer tilesDestroyer, bool isDestroy)
	{
		yield return new WaitForSeconds(0.1f);

		MyFieldController.SoundController.PlaySound(SoundType.Stone);

		if (isDestroy)
		{
			MyFieldController.ParticlesController.EmmitJar1(Coords);
			MainSprite.renderer.enabled = false;
		}
		else
		{
			RefreshGraphics();
		}
		
		MyFieldController.TaskController.ReportBackItemDamaged(this);

		tilesDestroyer.OnSingleTileDamaged(this, isDestroy);

		if (isDestroy)
			Destroy(gameObject);
	}
}
