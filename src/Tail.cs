using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The hoop bonus: the player picks a piece, the hoop flies to it and destroys that one piece.
/// </summary>
public class Tail : MonoBehaviour
{
	private const float SPEED = 1125f;

	public FieldController FieldController;
	// The flying hoop; shown only during the flight.
	public GameObject Graphics;

	private Action _onEnd;
	private Action _onConsume;
	private SelectableItem _target;

	public void Use(Action onEnd, Action onConsume)
	{
		_onEnd = onEnd;
		_onConsume = onConsume;

		SelectionFilter filter = new SelectionFilter();
		filter.IncludeBlock = true;
		filter.IncludeSuperLong = true;
		FieldController.PrepareSelectionMode(OnItemSelected, filter);
	}

	/// <summary>
	/// Called by the destroyer when the piece's damage has played out.
	/// </summary>
	public void OnTileDestroyed()
	{
		FieldController.EndHoop();
		_onEnd();
	}

	/// <summary>
	/// A null item means the selection was cancelled; nothing is charged then.
	/// </summary>
	private void OnItemSelected(SelectableItem item)
	{
		if (item == null)
		{
			_onEnd();
			return;
		}

		_onConsume();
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
