/*
 * Places target-fly particles and score popups from a shared pool at the screen spot of a field
 * cell. Init must run first to fill the pool and record the field scale. Each effect reports back
 * when it ends so its object can be released to the pool.
 */
using System;
using System.Collections;
using UnityEngine;

public class TaskParticlesController : MonoBehaviour
{
    public TaskParticlesPoolController PoolController;
    public Transform Target;

    private float _scale;
    private Transform _transform;

    private bool _isCanPlayTaskSound = true;

    public void Init(int size,float scale)
    {
        PoolController.Prepare(size,this,scale) ;
        _scale = scale;
        _transform = transform;
    }

    public void SetFieldScale()
    {

    }

    /// <summary>
    /// When the pool has no free particle, the callback still runs immediately so the caller is not
    /// left waiting.
    /// </summary>
    public void EmmitParticle(ItemCoords coords, TaskType type,TaskColor color,bool isFirstTask, Action callback)
    {
        TaskParticle item = PoolController.GetFreeItem();
        if (item != null)
        {
            item.StartFly(GetPostitionByItemCoords(coords), Target.position, isFirstTask, callback);
            item.SetGraphics(type,color);
        }
        else if (callback != null)
        {
            callback();
        }
    }

    public void EmmitPoints(ItemCoords coords, int points,TaskPointsType type)
    {
        TaskParticlePoints item = PoolController.GetFreePointItem();

        if (item != null)
        {
            item.StartAnimation(points, GetPostitionByItemCoords(coords), type);
        }
    }
    #region EVENTS
    /// <summary>
    /// The target sound plays at most once per 0.1 s; WaitTaskSound re-enables it.
    /// </summary>
    public void OnParticleMoveEnded(TaskParticle particle)
    {
        if (_isCanPlayTaskSound)
        {
            _isCanPlayTaskSound = false;
            StartCoroutine(WaitTaskSound());
            SoundManager.PlaySound(SoundType.Targret);
        }
        PoolController.ReleaseItem(particle);
    }

    public void OnParticleMoveEnded(TaskParticlePoints particle)
    {
        PoolController.ReleaseItem(particle);
    }

    IEnumerator WaitTaskSound()
    {
        yield return new WaitForSeconds(0.1f);
        _isCanPlayTaskSound = true;
    }
    #endregion

    #region PRIVATE
    private Vector3 GetPostitionByItemCoords(ItemCoords coords)
    {
        float x =coords.I * (Constants.CELL_SIZE * _scale) - _transform.localPosition.x*(1-_scale);
        float y = - coords.J * (Constants.CELL_SIZE * _scale) - _transform.localPosition.y * (1 - _scale);

        return new Vector3(x,y,0);
        
    }
    #endregion
}
