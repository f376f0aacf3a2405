/*
 * Spins its object around the local Z axis at Speed degrees per second, scaled by frame time.
 */
using UnityEngine;

public class ObjectRotator : MonoBehaviour
{
    public float Speed;
    private Transform _trans;

    private void Start()
    {
        _trans = transform;
    }

    private void Update()
    {
        _trans.Rotate(0f, 0f, Time.deltaTime * Speed);
    }
}
