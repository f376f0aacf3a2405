using System;
using UnityEngine;

/// <summary>
/// A bonus whose actor flies over the field to a piece the player picks: the hoop and the dolphin.
/// The bonus is charged once a piece is picked; a cancelled pick ends it free.
/// </summary>
public abstract class SelectionBonus : MonoBehaviour
{
	protected const float SPEED = 1125f;

	public FieldController FieldController;
	// The flying actor; shown only while it flies.
	public GameObject Graphics;

	protected Action _onEnd;
	private Action _onConsume;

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
		OnTargetSelected(item);
	}

	protected abstract void OnTargetSelected(SelectableItem item);
}
