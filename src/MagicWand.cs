using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The dolphin bonus: the player picks a piece, the dolphin swims along that piece's row from
/// left to right and hits every piece of the row as it passes.
/// </summary>
public class MagicWand : SelectionBonus
{
	private const float CELL = 64f;

	/// <summary>
	/// Called by the destroyer when every piece of the row has been hit and its damage played out.
	/// </summary>
	public void OnTilesDestroyed()
	{
		FieldController.ReportDolphinFinished();
		_onEnd();
	}

	protected override void OnTargetSelected(SelectableItem item)
	{
		List<BaseItem> items = FieldController.UseMagicWand(item.Coords, this);
		StartCoroutine(Swim(item.transform.parent, item.Coords.J, items));
	}

	/// <summary>
	/// The items come in column order; pieces that a RunFish in the row pulls in from elsewhere
	/// follow it in the list and are hit together with it. Each piece is hit once, even if the
	/// list names it twice.
	/// </summary>
	private IEnumerator Swim(Transform field, int row, List<BaseItem> items)
	{
		List<BaseItem> hitItems = new List<BaseItem>();
		int next = 0;
		float x = -CELL;

		Graphics.SetActive(true);
		while (x < 8 * CELL)
		{
			x += Time.deltaTime * SPEED;
			Graphics.transform.position = field.TransformPoint(new Vector3(x, -row * CELL, 0f));

			while (next < items.Count && (items[next].Coords.J != row || items[next].Coords.I * CELL <= x))
			{
				if (!hitItems.Contains(items[next]))
				{
					hitItems.Add(items[next]);
					FieldController.ReportDolphinCollides(items[next]);
				}
				next++;
			}
			yield return null;
		}
		Graphics.SetActive(false);
	}
}
