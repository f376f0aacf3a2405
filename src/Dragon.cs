using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The "boom" ability. Automatic combinations (cascades) charge its counter; at 10 the dragon
/// button fires it: its particle flies to up to three fish or stones in turn and hits each on
/// arrival.
/// </summary>
public class Dragon : MonoBehaviour
{
	public FieldController FieldController;
	// The flying fire; it is reused for each target in turn.
	public DragonParticle Particle;
	// The dragon on the field; hidden while a tutorial runs.
	public GameObject Graphics;

	private int _counter;
	private List<BaseItem> _targets;
	private int _targetIndex;
	private Action _onTilesDestroyed;

	/// <summary>
	/// Needs nothing from Init: tutorials hide the dragon before Init runs.
	/// </summary>
	public void Show(bool visible)
	{
		Graphics.SetActive(visible);
	}

	public void Init(float scale)
	{
		Particle.Init(scale);
		Particle.gameObject.SetActive(false);
	}

	public int GetCounter()
	{
		return _counter;
	}

	public void OnAutoCombination(int count)
	{
		_counter += count;
	}

	/// <summary>
	/// The destroyer calls back once every target has been hit and its damage played out; the
	/// board then falls and refills.
	/// </summary>
	public void Use(Action onStart, Action onTilesDestroyed)
	{
		_counter = 0;
		_onTilesDestroyed = onTilesDestroyed;
		onStart();

		_targets = FieldController.UseDragon(OnTilesDestroyed);
		_targetIndex = 0;
		FlyToNextTarget();
	}

	private void FlyToNextTarget()
	{
		if (_targetIndex < _targets.Count)
		{
			Particle.StartMove(_targets[_targetIndex].Coords, OnTargetReached);
		}
	}

	private void OnTargetReached()
	{
		BaseItem target = _targets[_targetIndex];
		_targetIndex++;
		FieldController.ReportDragonItemDamaged(target);
		FlyToNextTarget();
	}

	private void OnTilesDestroyed()
	{
		FieldController.EndDragonSequence();
		_onTilesDestroyed();
	}
}
