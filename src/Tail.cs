using System.Collections;
using UnityEngine;

/// <summary>
/// The hoop bonus: the player picks a piece, the hoop flies to it and destroys that one piece.
/// </summary>
public class Tail : SelectionBonus
{
	private SelectableItem _target;

	/// <summary>
	/// Called by the destroyer when the piece's damage has played out.
	/// </summary>
	public void OnTileDestroyed()
	{
		FieldController.EndHoop();
		_onEnd();
	}

	protected override void OnTargetSelected(SelectableItem item)
	{
		_target = item;
		FieldController.PrepareHoop(item, this);
		StartCoroutine(FlyToTarget());
	}

	private IEnumerator FlyToTarget()
	{
		Transform graphics = Graphics.transform;
		Vector3 startPosition = graphics.position;
		Vector3 target = _target.transform.position;

		Graphics.SetActive(true);
		while (graphics.position != target)
		{
			graphics.position = Vector3.MoveTowards(graphics.position, target, Time.deltaTime * SPEED);
			yield return null;
		}
		Graphics.SetActive(false);
		graphics.position = startPosition;

		FieldController.UseHoop(_target);
	}
}
