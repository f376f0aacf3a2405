/*
 * Moves one star toward a target point along a curved path from a random rightward start heading,
 * spinning its child StarTransform, and removes it on arrival. Init must run before the first
 * Update, because Update reads _target and _controller. A finished star calls ReportStarFinished
 * on its TaskStarEmmiter and is then destroyed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class EmmitedStar : MonoBehaviour
{
    public Transform StarTransform;
    public AnimationCurve RotationSpeedCurve;
    public float RotationAmp;

    private float _rotationSpeed;
    private float _rotationTime;

    private const float LERP_FACTOR = 0.6f;
    private Vector3 _target;
    private TaskStarEmmiter _controller;
    private Transform _transform;
    private Vector3 _targetDirection;
    private Vector3 _resultDirection;
    private Vector3 _randomDirection;

    public void Init(Vector3 target, TaskStarEmmiter emmitter)
    {
        _target = target;
        _controller = emmitter;
        _transform = transform;
        // The initial heading is 0.2–0.5 along local x. Update lerps it toward the target by
        // Time.deltaTime each frame, which bends the path.
        _randomDirection = new Vector3(UnityEngine.Random.Range(0.2f, 0.5f), 0f, 0f);
        _resultDirection = _randomDirection;        
    }

    void Update()
    {
        float distatace = (transform.position - _target).magnitude;

        // The star also stops once it is no longer above the target, so passing below the target
        // ends it as well.
        if (distatace > 1f)
        {
            if (_transform.position.y > _target.y)
            {
                _targetDirection = Vector3.ClampMagnitude(_target - _transform.position, 1f);
                _resultDirection = Vector3.Lerp(_resultDirection, _targetDirection, Time.deltaTime);
                _transform.Translate(_resultDirection * Time.deltaTime * 750f);

                _rotationSpeed = RotationSpeedCurve.Evaluate(_rotationTime)*RotationAmp;
                StarTransform.Rotate(Vector3.forward, Time.deltaTime * _rotationSpeed);
                
                if (_rotationTime<1f)
                {
                    _rotationTime += Time.deltaTime;
                }
            
            }else
            {
                _controller.ReportStarFinished();
                Destroy(gameObject);
            }
        }else
        {
            _controller.ReportStarFinished();
            Destroy(gameObject);            
        }
        
    }

}
