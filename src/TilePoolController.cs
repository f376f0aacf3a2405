/*
 * Pre-creates size tile objects, parks them deactivated under PoolParent, and lends them out from
 * the end of the list. GetFreeItem needs a non-empty pool; release reparents the item and returns
 * it.
 */
using UnityEngine;
using System.Collections.Generic;


public class TilePoolController : MonoBehaviour
{
	public List<MovingItem> _pool;

	public Transform PoolParent;
	public GameObject TilePrefab;

	public void Prepare(int size)
	{
		_pool = new List<MovingItem>();

		for (int i=0 ;i < size; i++)
		{
			var go = (GameObject)Instantiate(TilePrefab);
			var fish = go.GetComponent<Fish>();
			fish.Deactivate(PoolParent);

			_pool.Add(fish);
		}

	}

	public MovingItem GetFreeItem()
	{
		int lastIndex = _pool.Count - 1;
		var item = _pool[lastIndex];
		item.Activate();
		_pool.Remove(item);

		return item;

	}

	public void ReleaseItem(MovingItem itemToRealease)
	{
		itemToRealease.Deactivate(PoolParent);
		_pool.Add(itemToRealease);


	}
}
