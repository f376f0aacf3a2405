using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The hand bonus: the player picks a piece, then any other movable piece; the two change places.
/// </summary>
public class Hand : MonoBehaviour
{
	public FieldController FieldController;

	private Action _onEnd;
	private Action _onConsume;
	private Action _onTargetSelected;
	private SelectableItem _grabbedItem;
	private SelectableItem _secondItem;
	private ItemsMoveController _moveController;

	public void Use(Action onEnd, Action onConsume, Action onTargetSelected)
	{
		_onEnd = onEnd;
		_onConsume = onConsume;
		_onTargetSelected = onTargetSelected;
		_grabbedItem = null;

		FieldController.PrepareSelectionMode(OnGrabbedItemSelected, CreateFilter());
	}

	/// <summary>
	/// Called when the second piece has reached the grabbed piece's old cell.
	/// </summary>
	public void OnTileDestroyed()
	{
		FieldController.EndHand();
		_onEnd();
	}

	/// <summary>
	/// Only pieces that can move; the grabbed piece cannot be picked again.
	/// </summary>
	private SelectionFilter CreateFilter()
	{
		SelectionFilter filter = new SelectionFilter();
		filter.ExcludeStatic = true;
		filter.IncludeSuperLong = true;
		if (_grabbedItem != null)
		{
			filter.ExcludeInstances.Add(_grabbedItem);
		}
		return filter;
	}

	/// <summary>
	/// A null item means the selection was cancelled; nothing is charged then.
	/// </summary>
	private void OnGrabbedItemSelected(SelectableItem item)
	{
		if (item == null)
		{
			_onEnd();
			return;
		}

		_grabbedItem = item;
		_grabbedItem.EnableSelectionIndicator(true);
		_onTargetSelected();
		StartCoroutine(StartSecondSelection());
	}

	/// <summary>
	/// The field ends selection mode after the selection callback returns, so the second pick is
	/// armed on the next frame.
	/// </summary>
	private IEnumerator StartSecondSelection()
	{
		yield return null;
		FieldController.PrepareSelectionMode(OnSecondItemSelected, CreateFilter());
	}

	/// <summary>
	/// The grabbed piece moves onto the second one's cell; then the field swaps them in the grid
	/// and moves the second piece into the grabbed one's old cell.
	/// </summary>
	private void OnSecondItemSelected(SelectableItem item)
	{
		_grabbedItem.EnableSelectionIndicator(false);
		if (item == null)
		{
			_onEnd();
			return;
		}

		_onConsume();
		_secondItem = item;
		FieldController.ReportHandAnimationStart();

		_moveController = new ItemsMoveController();
		_moveController.Prepare();
		_moveController.AddItemToMove(new MoveInfo(_grabbedItem as MovingItem, _secondItem.Coords));
		_moveController.StartMove(OnGrabbedItemMoved);
	}

	private void OnGrabbedItemMoved()
	{
		FieldController.OnHandSelection(_grabbedItem, _secondItem, this);
	}
}
