/*
 * A board item that reacts to hits by telling the FieldController, showing a stunned sprite with
 * animated stars, and reporting itself as not destroyed. Stun(false) restores the normal look.
 * MoveToTarget starts a steered glide handled in Update, which holds SelectionLock while
 * travelling and runs the callback on arrival.
 */
using UnityEngine;

public class Boss : BaseItem
{
	public Animator StarsAnimator;

	private Vector3 _target;
	private bool _isMoving;

	private System.Action _callback;

	private Vector3 _dir;
	private float _timer;

	private bool selectionLock = false;
	public bool SelectionLock
	{
		get { return selectionLock; }
	}

	public override void DamageAsNearItem(TilesDestroyer destroyer)
	{
		MyFieldController.OnBossDamaged();
		Stun(true);
		base.DamageAsNearItem(destroyer);
	}

	public override void Damage(TilesDestroyer destroyer)
	{
		MyFieldController.OnBossDamaged();
		SoundManager.PlaySound(SoundType.BossKick);
		Stun(true);
		base.Damage(destroyer);
	}

	public void Stun(bool stunned)
	{
		if (stunned)
		{
			MainSprite.SetSprite("boss_stun");
			StarsAnimator.SetBool("active", true);
		}
		else
		{
			MainSprite.SetSprite("boss");
			StarsAnimator.SetBool("active", false);
		}
	}

	public void MoveToTarget(ItemCoords coords, System.Action callback)
	{
		_target = GetLocalPosition(coords);
		_isMoving = true;
		_callback = callback;
		_dir = Vector3.up;
	}

	protected override void Update()
	{
		base.Update();
		MoveUpdate();
	}

	/// <summary>
	/// Starting upward, the heading turns toward the target at 5 units per second while speed grows
	/// with _timer. After one second, or once within one cell, it switches to a straight approach.
	/// Within 10 units it snaps to the cell, clears the lock and invokes the callback, which must
	/// not be null.
	/// </summary>
	private void MoveUpdate()
	{
		if (_isMoving)
		{
			Vector3 movingVector = _target - _transform.localPosition;
			float dist = movingVector.magnitude;
			if (dist > 10)
			{
				selectionLock = true;

				if (dist >= Constants.CELL_SIZE && _timer < 1f)
				{
					_dir = Vector3.MoveTowards(_dir, movingVector.normalized, Time.deltaTime * 5f);
					_transform.localPosition += _dir * Time.deltaTime * Constants.ITEM_SPEED * (1f + _timer);
					_timer += Time.deltaTime;
				}
				else
				{
					_transform.localPosition = Vector3.MoveTowards(_transform.localPosition, _target, Time.deltaTime * Constants.ITEM_SPEED * (1f + _timer));
				}
			}
			else
			{
				RefreshPosition();
				selectionLock = false;
				_isMoving = false;
				_callback();
				_timer = 0f;
			}
		}
	}
}
