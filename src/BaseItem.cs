/*
 * Base for every piece placed on the field grid. Init or InitAtPosition parents the object, stores
 * its cell coordinates, type and owning FieldController, then lets subclasses redraw through
 * RefreshGraphics. Damage calls come from a TilesDestroyer, and the default handlers report the
 * item as damaged but not destroyed. ItemCoords is the integer grid position these methods use.
 */
using UnityEngine;

public class BaseItem : MonoBehaviour
{
	public tk2dSprite MainSprite;

	public ItemCoords Coords;

	protected Transform _transform;
	public Transform MainGraphicsTransform;

	public ItemType Type;

	public FieldController MyFieldController;

	protected TilesDestroyer _currentDestroyer; 

	/// <summary>
	/// Caches the transform lazily, so Init can run before Start on freshly created objects.
	/// </summary>
	protected void GetTransform()
	{
		if (_transform == null)
		{
			_transform = transform;
		}
	}

	protected virtual void Start()
	{
		GetTransform();
	}

	protected virtual void Update()
	{
		
	}

	public void Init(ItemCoords coords, Transform parent, ItemType type, FieldController fieldController)
	{
		GetTransform();
		_transform.parent = parent;
		_transform.localPosition = GetLocalPosition(coords);
		Coords = coords;
		Type = type;
		MyFieldController = fieldController;
		RefreshGraphics();
	}

	public void InitAtPosition(ItemCoords coords, Vector3 localPos, Transform parent, ItemType type, FieldController fieldController)
	{
		GetTransform();
		_transform.parent = parent;
		_transform.localPosition = localPos;
		Coords = coords;
		Type = type;
		MyFieldController = fieldController;
		RefreshGraphics();
	}

	public Vector3 GetLocalPosition(ItemCoords coords)
	{
		return new Vector3(coords.I * Constants.CELL_SIZE, coords.J * -Constants.CELL_SIZE);
	}

	/// <summary>
	/// Requires _transform to have been cached by Start or Init first.
	/// </summary>
	public void RefreshPosition()
	{
		_transform.localPosition = GetLocalPosition(Coords);
	}

	protected virtual void RefreshGraphics()
	{
		
	}

	public virtual void Damage(TilesDestroyer destroyer)
	{
		destroyer.OnSingleTileDamaged(this, false);
	}

	public virtual void DamageAsCenter(TilesDestroyer destroyer)
	{
		destroyer.OnSingleTileDamaged(this, false);
	}

	public virtual void DamageAsNearItem(TilesDestroyer destroyer)
	{
		destroyer.OnSingleTileDamaged(this, false);
	}

	public virtual bool IsCanDamageBackField()
	{
		return true;
	}
}

[System.Serializable]
public struct ItemCoords
{
	public int I;
	public int J;

	public ItemCoords(int i, int j)
	{
		I = i;
		J = j;
	}

	public override string ToString()
	{
		return string.Format("({0},{1})", I, J);
	}
}
