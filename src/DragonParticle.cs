/*
 * Flies this object from its resting spot to a field cell, then puts it back. Init must run first:
 * it records the parent, local position and scale. StartMove reparents to TargetParent, sets the
 * target and shows the object. Update steers it until it is within 10 units, then OnMoveEnds hides
 * it, restores its parent and position, and invokes the callback.
 */
using UnityEngine;

public class DragonParticle : MonoBehaviour {

	private Transform _transform;
	private Transform _defaultParent;
	private Vector3 _defaultPosition;
	private Vector3 _target;
	private float _scale;

	public Transform TargetParent;
	private bool _isNeedMove;

	private System.Action _callback;

	void Start () 
	{

	}

	public void Init(float scale)
	{
		_transform = GetComponent<Transform>();
		_defaultParent = _transform.parent;
		_defaultPosition = _transform.localPosition;
		_scale = scale;
	}


	public void StartMove(ItemCoords coords, System.Action callback)
	{
		_transform.parent = TargetParent;

		// This runs after reparenting, so localPosition here is relative to TargetParent. With
		// _scale 1 the correction term vanishes and x is just I * CELL_SIZE.
		_target = GetPostitionByItemCoords(coords);
		
        _isNeedMove = true;
		
        gameObject.SetActive(true);

		_callback = callback;
	}


	void Update () 
	{
		if (_isNeedMove)
		{
			Vector3 delta = _target - _transform.localPosition;

			if (delta.magnitude > 10f)
			{

				// Speed is 1125 local units per second (750 × 1.5).
				_transform.localPosition = Vector3.MoveTowards(_transform.localPosition, _target, Time.deltaTime * 750f * 1.5f);

				// Vector3.Angle gives 0–180 degrees. The sign of delta.y mirrors it below the x
				// axis, so the object faces its heading.
				float angle = Vector3.Angle(Vector3.right,delta) * Mathf.Sign(delta.y);

				_transform.rotation = Quaternion.Euler(0f,0f, angle);

			}else
			{
				_isNeedMove = false;
				OnMoveEnds();
			}
		}
	}


	private Vector3 GetPostitionByItemCoords(ItemCoords coords)
	{
		float x = coords.I * (Constants.CELL_SIZE * _scale)-(_transform.localPosition.x*(1f-_scale));
		float y = -coords.J * (Constants.CELL_SIZE * _scale) -(_transform.localPosition.y*(1f-_scale));

		return new Vector3(x, y, 0);
	}

	private void OnMoveEnds()
	{
		gameObject.SetActive(false);

		_transform.parent = _defaultParent;

		_transform.localPosition = _defaultPosition;


		if (_callback != null) 
		{
			_callback();
		}
	}
    
}
