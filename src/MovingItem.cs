/*
 * A selectable item that glides to a grid cell: Move sets the target, Update steps toward it each
 * frame, and OnMoveFinished resets speed and notifies the ItemsMoveController. Deactivate and
 * Activate let the same object be parked and reused. Subclasses extend Move, OnMoveFinished and
 * ClearType.
 */
using UnityEngine;

public class MovingItem : SelectableItem
{
	protected Vector3 _localPosTarget;
	private bool _isNeedMove;

	private ItemsMoveController _currentController;

	protected bool _destroyReported;

	private float _additionalSpeed;

	private Vector3 _guiTarget;
	private bool _isNeedMoveGUI;

	protected override void Start()
	{
		base.Start();
	}

	public virtual void Move(ItemCoords target, ItemsMoveController currentController)
	{
		_localPosTarget = GetLocalPosition(target);
		_isNeedMove = true;
		_currentController = currentController;
	}

	protected virtual void Update()
	{
		MoveUpdate();
	}

	private void MoveUpdate()
	{
		if (_isNeedMove)
		{
			float mag = (_transform.localPosition - _localPosTarget).magnitude;
			// MoveTowards lands exactly on the target, so the zero test ends the move.
			if (mag > 0)
			{
				// Speed starts at half ITEM_SPEED and its bonus grows by 3 per second, passing 1
				// after about a third of a second, so moves top out near 1.5 times ITEM_SPEED.
				_transform.localPosition = Vector3.MoveTowards(_transform.localPosition, _localPosTarget, Time.deltaTime * Constants.ITEM_SPEED * (0.5f + _additionalSpeed));
				if (_additionalSpeed < 1f)
				{
					_additionalSpeed += Time.deltaTime * 3f;
				}
			}
			else
			{
				_isNeedMove = false;
				OnMoveFinished();
			}
		}
	}

	protected virtual void OnMoveFinished()
	{
		_additionalSpeed = 0;
		_currentController.OnItemMoveFinihed();
	}

	public void Deactivate(Transform parent)
	{
		GetTransform();
		_transform.parent = parent;
		_transform.position = Vector3.zero;
		gameObject.SetActive(false);
		_destroyReported = false;
		MainSprite.color = Color.white;
	}

	public void Activate()
	{
		gameObject.SetActive(true);
		ClearType();
	}

	protected virtual void ClearType()
	{

	}

	public override void Damage(TilesDestroyer destroyer)
	{
		
	}
}
