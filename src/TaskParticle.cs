/*
 * Pooled sprite that flies from a start point to a target and then reports back to its controller.
 * The controller calls Init once to parent it under a pool and hide it. SetGraphics picks a sprite
 * from the task type and color, Activate shows it, and StartFly sets the start, target and
 * callback. Update then moves it every frame until it arrives, runs the callback and hands itself
 * to OnParticleMoveEnded.
 */
using System;
using UnityEngine;

public class TaskParticle : MonoBehaviour
{
	public tk2dSprite MainSprite;

	private Vector3 _target;

	private bool _isNeedMove;

	private Transform _transform;

	private TaskParticlesController _controller;

	private Action _callback;

	private float distance;

	private Vector3 _randomDirection;

	private float _timer;

	private float _maxTime;

	private TaskType _type;

	public void Init(TaskParticlesController controller, Transform poolParent, float scale)
	{
		_transform = base.transform;
		_transform.parent = poolParent;
		_transform.localPosition = Vector3.zero;
		_controller = controller;
		MainSprite.scale = new Vector3(scale, scale, scale);
		base.gameObject.SetActive(false);
	}

	public void SetGraphics(TaskType type, TaskColor color)
	{
		_type = type;
		string taskSpriteName = GetTaskSpriteName(type, color);
		// An empty name keeps whatever sprite was set before, e.g. a down task with an unmatched
		// color.
		if (!string.IsNullOrEmpty(taskSpriteName))
		{
			MainSprite.SetSprite(taskSpriteName);
		}
	}

	private string GetTaskSpriteName(TaskType type, TaskColor color)
	{
		switch (type)
		{
		case TaskType.red:
			return "task_tile_red";
		case TaskType.green:
			return "task_tile_green";
		case TaskType.blue:
			return "task_tile_blue";
		case TaskType.yellow:
			return "task_tile_yellow";
		case TaskType.purple:
			return "task_tile_purple";
		case TaskType.white:
			return "task_tile_white";
		case TaskType.back:
			return "task_ice";
		case TaskType.block:
			switch (color)
			{
			case TaskColor.red:
				return "task_stone_red";
			case TaskColor.green:
				return "task_stone_green";
			case TaskColor.blue:
				return "task_stone_blue";
			case TaskColor.yellow:
				return "task_stone_yellow";
			case TaskColor.purple:
				return "task_stone_purple";
			case TaskColor.white:
				return "task_stone_white";
			}
			// Block tasks with any other color fall back to plain stone, unlike down tasks, which
			// get an empty name.
			return "task_stone";
		case TaskType.down:
			switch (color)
			{
			case TaskColor.red:
				return "task_rune_red";
			case TaskColor.green:
				return "task_rune_green";
			case TaskColor.blue:
				return "task_rune_blue";
			case TaskColor.yellow:
				return "task_rune_yellow";
			case TaskColor.purple:
				return "task_rune_purple";
			case TaskColor.white:
				return "task_rune_white";
			}
			return string.Empty;
		default:
			return string.Empty;
		}
	}

	public void Activate()
	{
		base.gameObject.SetActive(true);
	}

	public void StartFly(Vector3 localStart, Vector3 target, bool isFirstTask, Action callback)
	{
		_transform.localPosition = localStart;
		_target = target;
		if (!isFirstTask)
		{
			// Later tasks aim 41 units lower on Y than the first one.
			_target -= new Vector3(0f, 41f, 0f);
		}
		_isNeedMove = true;
		_callback = callback;
		_randomDirection = new Vector3(global::UnityEngine.Random.Range(-1f, 1f), global::UnityEngine.Random.Range(0.3f, 1f), 0f);
		_maxTime = global::UnityEngine.Random.Range(0.3f, 0.5f);
	}

	private void Update()
	{
		if (_isNeedMove)
		{
			distance = (_transform.position - _target).magnitude;
			// At 750 units per second and a deltaTime of 0.02, a particle 100 units away moves 15
			// units this frame. MoveTowards never overshoots.
			if (distance > 2f)
			{
				_transform.position = Vector3.MoveTowards(_transform.position, _target, Time.deltaTime * 750f);
				return;
			}
			_transform.position = _target;
			_isNeedMove = false;
			if (_callback != null)
			{
				_callback();
				// Cleared so a later arrival cannot run it a second time.
				_callback = null;
			}
			_controller.OnParticleMoveEnded(this);
		}
	}

	public void Deactivate()
	{
		base.gameObject.SetActive(false);
		// Back at the pool parent's origin, ready for the next StartFly.
		_transform.localPosition = Vector3.zero;
	}

	public TaskType GetCurrentType()
	{
		return _type;
	}
}
