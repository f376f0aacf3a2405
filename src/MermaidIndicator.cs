/*
 * Slides its object toward a target local position at a fixed speed each frame and invokes a
 * callback once on arrival. StartMove arms a move, and GetMovingState reports whether it is still
 * under way.
 */
using System;
using UnityEngine;

public class MermaidIndicator : MonoBehaviour
{
    private const float SPEED = 300;

    private Transform _transform;

    private Vector3 _target;

    private Action _callback;

    private bool _isMoveEnded;

    private bool _isNeedMove;

    void Start ()
	{
	    _transform = transform;
	}



    public void StartMove(Vector3 target, Action callback)
    {
        _target = target;
        _isMoveEnded = false;
        _callback = callback;
        _isNeedMove = true;
    }


    public bool GetMovingState()
    {
        return _isNeedMove;
    }

	// Update is called once per frame
	void Update ()
	{
	    if (_isNeedMove)
	    {
	        float deltaMove = (_transform.localPosition - _target).magnitude;
            
            if (deltaMove > 0f)
            {
                // MoveTowards never overshoots, so the distance reaches exactly zero. For example,
                // a target 600 units away at 300 units per second takes about two seconds.
                _transform.localPosition = Vector3.MoveTowards(_transform.localPosition, _target, Time.deltaTime * SPEED);    
            }
            else
            {
                if (!_isMoveEnded)
                {
                    if (_callback != null)
                    {
                        _callback();
                    }
                
                    // Clearing the flag makes the callback fire only once; a new StartMove re-arms
                    // it.
                    _isMoveEnded = true;
                    _isNeedMove = false;                    
                }
            }
        }
	}
}
