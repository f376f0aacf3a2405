/*
 * Pre-instantiates two parallel pools, task particles and point particles, and hands them out from
 * the end of each list. Prepare must run before any get or release call, since it creates both
 * lists. The get methods return null once a pool is empty; only the particle getter calls Activate
 * on hand-out, while both release paths call Deactivate before returning the object to its list.
 */
using UnityEngine;
using System.Collections.Generic;


public class TaskParticlesPoolController : MonoBehaviour
{
	public List<TaskParticle> _pool;
	public List<TaskParticlePoints> _poolPoints;

	public Transform PoolParent;
	public GameObject ParticlePrefab;
	public GameObject ParticlePointsPrefab;


	public void Prepare(int size, TaskParticlesController controller, float scale)
	{
		_pool = new List<TaskParticle>();
		_poolPoints = new List<TaskParticlePoints>();

		// Each pass adds one object of each kind, so both pools start with size entries.
		for (int i=0 ;i < size; i++)
		{
			var go = (GameObject)Instantiate(ParticlePrefab);
			var par = go.GetComponent<TaskParticle>();
			par.Init(controller, PoolParent, scale);

			_pool.Add(par);

			go = (GameObject)Instantiate(ParticlePointsPrefab);
			var parPoins = go.GetComponent<TaskParticlePoints>();
			parPoins.Init(controller, PoolParent, scale);

			_poolPoints.Add(parPoins);
		}

	}

	public TaskParticle GetFreeItem()
	{
		int lastIndex = _pool.Count - 1;
		if (lastIndex >= 0)
		{
			var par = _pool[lastIndex];
			par.Activate();
			_pool.Remove(par);

			return par;
		}
		else
			return null;

	}

	public TaskParticlePoints GetFreePointItem()
	{
		int lastIndex = _poolPoints.Count - 1;
		if (lastIndex >= 0)
		{
			var par = _poolPoints[lastIndex];
			_poolPoints.Remove(par);

			return par;
		}
		else
			return null;

	}

	public void ReleaseItem(TaskParticle itemToRealease)
	{
		itemToRealease.Deactivate();
		_pool.Add(itemToRealease);


	}

	public void ReleaseItem(TaskParticlePoints itemToRelease)
	{
		itemToRelease.Deactivate();
		_poolPoints.Add(itemToRelease);


	}
}
