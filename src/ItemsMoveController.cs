using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Moves a batch of items to their cells and calls back once all have arrived. Each item moves
/// itself in its own Update (MovingItem.Move) and reports its arrival here. A batch with nothing
/// to move calls back on the next frame, never from inside StartMove, so the caller's chain is
/// never re-entered.
/// </summary>
public class ItemsMoveController
{
	private List<MoveInfo> _moves = new List<MoveInfo>();
	private int _finishedCount;
	private bool _isMoving;
	private Action _onAllMoved;
	// Counts the batches started, so a next-frame call back belongs to its own batch only.
	private int _batch;

	// Runs the next-frame callbacks; it lives in the current scene.
	private FrameRunner _runner;

	/// <summary>
	/// Starts a new batch.
	/// </summary>
	public void Prepare()
	{
		_moves.Clear();
		_finishedCount = 0;
	}

	public void AddItemToMove(MoveInfo info)
	{
		_moves.Add(info);
	}

	public void StartMove(Action onAllMoved)
	{
		_isMoving = true;
		_onAllMoved = onAllMoved;
		_finishedCount = 0;
		_batch++;

		if (_moves.Count == 0)
		{
			if (_runner == null)
			{
				_runner = new GameObject("ItemsMoveController").AddComponent<FrameRunner>();
			}
			_runner.StartCoroutine(FinishOnNextFrame(_batch));
			return;
		}

		foreach (MoveInfo info in _moves)
		{
			info.Item.Move(info.Target, this);
		}
	}

	/// <summary>
	/// Called by each item when it reaches its cell.
	/// </summary>
	public void OnItemMoveFinihed()
	{
		_finishedCount++;
		if (_finishedCount == _moves.Count)
		{
			Finish();
		}
	}

	public bool GetMoveState()
	{
		return _isMoving;
	}

	private IEnumerator FinishOnNextFrame(int batch)
	{
		yield return null;
		if (batch == _batch)
		{
			Finish();
		}
	}

	private void Finish()
	{
		// Cleared before the call, so the callback may start the next batch.
		_isMoving = false;
		Action callback = _onAllMoved;
		_onAllMoved = null;
		if (callback != null)
		{
			callback();
		}
	}

	private class FrameRunner : MonoBehaviour
	{
	}
}
