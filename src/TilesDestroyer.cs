/*
 * Works out which tiles a match destroys and counts their destruction until every expected report
 * arrives. StartDestroyAnimation takes a whole combo set at once, while PrepareDestroySequence
 * stores per-item entries to fire later; both gather items through AddToDamageList into plain,
 * center and near lists, counting each entry in _tilesToDestoy, then call Damage, DamageAsCenter
 * or DamageAsNearItem with this destroyer. OnSingleTileDamaged counts reports and clears grid
 * cells, and when the counts meet it returns pieces to the pool and runs the callback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


//Первое мое решение может быть не самым оптимальным, но как первое приближение будет норм
public class TilesDestroyer
{
	/// <summary>
	/// Both grids are the caller's arrays indexed [I, J], so clears here change them for the
	/// caller.
	/// </summary>
	BaseItem[,] _mainField;
	BaseItem[,] _backField;
	TilePoolController _poolController;
	FieldController _fieldController;

	/// <summary>
	/// Expected OnSingleTileDamaged calls this run: one per entry counted while the lists are
	/// built.
	/// </summary>
	int _tilesToDestoy;
	/// <summary>
	/// Reports received so far; completion fires only when this equals _tilesToDestoy exactly.
	/// </summary>
	int _destroyedTiles;

	Action _callback; // Который запустится при окончании анимации разрушения

	bool _isAnimated = false;

	/// <summary>
	/// Pieces cleared from the main grid this run, each listed once and pooled at completion.
	/// </summary>
	List<BaseItem> itemToRelease;


	public TilesDestroyer(FieldController fieldController, BaseItem[,] mainField, BaseItem[,] backField)
	{
		_mainField = mainField;
		_backField = backField;
		_poolController = fieldController.PoolController;
		_fieldController = fieldController;
	}
	/// <summary>
	/// While true, completion leaves _isAnimated set, so only EndDamageSequence clears it.
	/// </summary>
	bool _sequenceMode = false;

	List<ItemSequenceData> _sequenceDataList;
	//Sequence mode
	public void PrepareDestroySequence(List<BaseItem> itemsList, Action onDestroyAnimationEnds)
	{
		_isAnimated = true; //True, because without sequence we are not dropping to update field
		_callback = onDestroyAnimationEnds;
		_destroyedTiles = 0;
		_tilesToDestoy = 0;
		// The expected count sums over every entry, so completion needs reports from all of them,
		// however they are fired.
		_sequenceDataList = new List<ItemSequenceData>();
		itemToRelease = new List<BaseItem>();
		_sequenceMode = true;

		List<BaseItem> tmpCenterList = new List<BaseItem>();
		List<BaseItem> tmpItemsToDamage = new List<BaseItem>();
		List<BaseItem> tmpNearItems = new List<BaseItem>();

		foreach (var item in itemsList)
		{
			// These counts mark where this item's additions begin; nothing here or in nested calls
			// removes entries, so each tail is exactly what this item added.
			int countToDamage = tmpItemsToDamage.Count;
			int countCenter = tmpCenterList.Count;
			int countNear = tmpNearItems.Count;

			// With asCenter and getNear false throughout, only the damage list grows, so center
			// and near slices stay empty. An item an earlier blast already took is skipped: if A's
			// horizontal blast reaches B, B sits in A's slice and B's own entry omits it.
			AddToDamageList(item, tmpItemsToDamage, tmpCenterList, tmpNearItems, false, false);

			//Create temp sequence data
			var sequenceData = new ItemSequenceData();
			sequenceData.MainItem = item;

			sequenceData.DamageList = new List<BaseItem>();
			for (int k=countToDamage; k<tmpItemsToDamage.Count; k++)
			{
				sequenceData.DamageList.Add(tmpItemsToDamage[k]);
			}

			sequenceData.CenterList = new List<BaseItem>();
			for (int k=countCenter; k<tmpCenterList.Count; k++)
			{
				sequenceData.CenterList.Add(tmpCenterList[k]);
			}

			sequenceData.NearList = new List<BaseItem>();
			for (int k=countNear; k<tmpNearItems.Count; k++)
			{
				sequenceData.NearList.Add(tmpNearItems[k]);
			}


			_sequenceDataList.Add(sequenceData);

		}





	}

	/// <summary>
	/// Fires every entry whose main item is this instance; an item that was never prepared does
	/// nothing.
	/// </summary>
	public void DamageItemInSequence(BaseItem itemInSequence)
	{
		foreach (var i in _sequenceDataList)
		{
			if (itemInSequence == i.MainItem)
			{
				DamageInSequesnce(i);
			}
		}
	}

	public void DamageAllItemsInSequence()
	{
		foreach (var i in _sequenceDataList)
		{
			DamageInSequesnce(i);
		}
	}

	void DamageInSequesnce(ItemSequenceData sequenceData)
	{
		foreach (var item in sequenceData.DamageList)
		{
			item.Damage(this);
		}
		foreach (var item in sequenceData.CenterList)
		{
			item.DamageAsCenter(this);
		}
		foreach (var item in sequenceData.NearList)
		{
			item.DamageAsNearItem(this);
		}
	}

	/// <summary>
	/// Leaves the counters and callback as they are, so later reports still compare against the
	/// prepared total.
	/// </summary>
	public void EndDamageSequence()
	{

		_isAnimated = false;
		_sequenceMode = false;
	}
	//End of sequence mode

	//Основной метод
	public void StartDestroyAnimation(ComboInfoContainer comboInfoContainer, Action onDestoyAnimationEnds)
	{
		// Groups are only collected first; nothing is damaged until all are gathered, so an item
		// shared by two groups enters the damage or center list once.
		_isAnimated = true;

		_destroyedTiles = 0;
		_tilesToDestoy = 0;

		_callback = onDestoyAnimationEnds;

		List<BaseItem> tmpCenterList = new List<BaseItem>();
		List<BaseItem> tmpItemsToDamage = new List<BaseItem>();
		List<BaseItem> tmpNearItems = new List<BaseItem>();

		itemToRelease = new List<BaseItem>();

		// Same-color groups take no neighbours; every later group type adds each member's four
		// orthogonal neighbours.
		foreach (var sameColor in comboInfoContainer.SameColor)
		{
			AddToDamageList(sameColor.Center, tmpItemsToDamage, tmpCenterList, tmpNearItems, false, false);

			foreach (var item in sameColor.Items)
			{
				AddToDamageList(item, tmpItemsToDamage, tmpCenterList, tmpNearItems, false, false);
			}
		}


		foreach (var simpleInfo in comboInfoContainer.Simple)
		{
			AddToDamageList(simpleInfo.Center, tmpItemsToDamage, tmpCenterList, tmpNearItems, false, true);

			foreach (var item in simpleInfo.Items)
			{
				AddToDamageList(item, tmpItemsToDamage, tmpCenterList, tmpNearItems, false, true);
			}
		}

		foreach (var longHorizontalInfo in comboInfoContainer.LongHorizontal)
		{
			// A center earlier listed as plain damage moves to the center list without a second
			// count. ChangeSuperType runs after the add, so AddToDamageList's blast switch sees
			// the previous super type and the new one doesn't detonate now. The cast result is
			// used directly, so the center must be a Fish.
			AddToDamageList(longHorizontalInfo.Center, tmpItemsToDamage, tmpCenterList, tmpNearItems, true, true);
			(longHorizontalInfo.Center as Fish).ChangeSuperType(FigureType.LongHorizontal);
			foreach (var item in longHorizontalInfo.Items)
			{
				AddToDamageList(item, tmpItemsToDamage, tmpCenterList, tmpNearItems, false, true);
			}
		}

		foreach (var longVerticalInfo in comboInfoContainer.LongVertical)
		{
			AddToDamageList(longVerticalInfo.Center, tmpItemsToDamage, tmpCenterList, tmpNearItems, true, true);
			(longVerticalInfo.Center as Fish).ChangeSuperType(FigureType.LongVertical);
			foreach (var item in longVerticalInfo.Items)
			{
				AddToDamageList(item, tmpItemsToDamage, tmpCenterList, tmpNearItems, false, true);
			}
		}

		foreach (var superLongInfo in comboInfoContainer.SuperLong)
		{
			AddToDamageList(superLongInfo.Center, tmpItemsToDamage, tmpCenterList, tmpNearItems, true, true);
			(superLongInfo.Center as Fish).ChangeSuperType(FigureType.SuperLong);
			foreach (var item in superLongInfo.Items)
			{
				AddToDamageList(item, tmpItemsToDamage, tmpCenterList, tmpNearItems, false, true);
			}
		}

		foreach (var crossInfo in comboInfoContainer.Crosses)
		{
			AddToDamageList(crossInfo.Center, tmpItemsToDamage, tmpCenterList, tmpNearItems, true, true);
			(crossInfo.Center as Fish).ChangeSuperType(FigureType.Cross);
			foreach (var item in crossInfo.Items)
			{
				AddToDamageList(item, tmpItemsToDamage, tmpCenterList, tmpNearItems, false, true);
			}
		}



		foreach (var boot in comboInfoContainer.Boots)
		{
			AddToDamageList(boot, tmpItemsToDamage, tmpCenterList, tmpNearItems, false, true);
		}

		// Dispatch starts only once every list is built, so even a report made inside Damage meets
		// the full expected total.
		foreach (var item in tmpItemsToDamage)
		{
			item.Damage(this);
		}

		foreach (var item in tmpCenterList)
		{
			item.DamageAsCenter(this);
		}

		foreach (var item in tmpNearItems)
		{
			item.DamageAsNearItem(this);
		}

	}



	//Методы по типам анимаций

	//Проверим вертикаль
	public int GetVerticalAndRun(ItemCoords centerCoords, List<BaseItem> listToAdd)
	{
		// Walks every cell sharing the center's I, center included, skipping cells that can't be
		// taken. The total counts added entries plus GetRandomColorItems' return for a run fish.
		int result = 0;
		for (int j = 0; j < Constants.FIELD_SIZE; j++)
		{
			 ItemCoords itemCoords = new ItemCoords(centerCoords.I, j);
			 result += CheckAndAddLine(itemCoords, listToAdd);

		}
		return result;
	}

	//Проверим горизонталь
	public int GetHorizontalAndRun(ItemCoords centerCoords, List<BaseItem> listToAdd)
	{
		int result = 0;
		for (int i = 0; i < Constants.FIELD_SIZE; i++)
		{
			 ItemCoords itemCoords = new ItemCoords(i, centerCoords.J);
			 result += CheckAndAddLine(itemCoords, listToAdd);

		}
		return result;
	}

	/// <summary>
	/// An occupied cell failing IsCanTakeInLine yields nothing, its back item included; an empty
	/// main cell yields its back item. A run fish also adds what GetRandomColorItems appends.
	/// Coords aren't bounds-checked.
	/// </summary>
	public int CheckAndAddLine(ItemCoords iCoords, List<BaseItem> listToAdd)
	{
		int result = 0;
		if(IsCanTakeInLine(iCoords))
		{
			if(_mainField[iCoords.I, iCoords.J] != null)
			{
				result++;
				listToAdd.Add(_mainField[iCoords.I, iCoords.J]);

				if (_mainField[iCoords.I, iCoords.J].Type == ItemType.RunFish)
				{
					result += _fieldController.GetRandomColorItems(listToAdd);
				}
			}
			else if(IsBackItemExists(iCoords))
			{
				listToAdd.Add(_backField[iCoords.I, iCoords.J]);
				result++;
			}
		}

		return result;
	}

	//Получение элемента в точке
	public int GetSingleAndRun(ItemCoords coords, List<BaseItem> listToAdd)
	{
		// Unlike CheckAndAddLine, any non-null main item is taken whatever its type; coords must
		// already be in range.
		int result = 0;
		if(_mainField[coords.I, coords.J] != null)
		{
			listToAdd.Add(_mainField[coords.I, coords.J]);
			if (_mainField[coords.I, coords.J].Type == ItemType.RunFish)
			{
				result += _fieldController.GetRandomColorItems(listToAdd);
			}
			result++;
		}
		else if(IsBackItemExists(coords))
		{
			listToAdd.Add(_backField[coords.I, coords.J]);
			result++;
		}
		return result;
	}


	//Тройной крест, он же ракета
	public int GetTipleCross(ItemCoords centerCoords, List<BaseItem> listToAdd)
	{
		// Three rows and three columns through and beside the center, dropping side lines off the
		// grid: a center at I = 0 skips the I - 1 walk. Crossing cells, the center among them, are
		// appended once per line; AddToDamageList's Contains checks drop the repeats.
		int result = 0;
		result += GetHorizontalAndRun(centerCoords, listToAdd);
		result += GetVerticalAndRun(centerCoords, listToAdd);

		//Еще столбцы от центра
		ItemCoords secondCoords =  new ItemCoords(centerCoords.I + 1, centerCoords.J);
		if (secondCoords.I < Constants.FIELD_SIZE)
			result += GetVerticalAndRun(secondCoords, listToAdd);

		ItemCoords thirdCoords =  new ItemCoords(centerCoords.I - 1, centerCoords.J);
		if (thirdCoords.I >= 0)
			result += GetVerticalAndRun(thirdCoords, listToAdd);

		ItemCoords fourCoords =  new ItemCoords(centerCoords.I, centerCoords.J - 1);
		if (fourCoords.J >= 0)
			result += GetHorizontalAndRun(fourCoords, listToAdd);

		ItemCoords fiveCoords =  new ItemCoords(centerCoords.I, centerCoords.J + 1);
		if (fiveCoords.J < Constants.FIELD_SIZE)
			result += GetHorizontalAndRun(fiveCoords, listToAdd);

		return result;
	}

	//Бомба
	public int GetExplodeZone(ItemCoords centerCoords, List<BaseItem> listToAdd)
	{
		// The eight surrounding cells; the Hole mask lets any stone through. Off-grid cells add 0,
		// so a corner center yields at most 3.
		int result = 0;
		result += GetItemWithDelta(centerCoords, 1, 0, listToAdd, ItemType.Hole);
		result += GetItemWithDelta(centerCoords, 1, 1, listToAdd, ItemType.Hole);
		result += GetItemWithDelta(centerCoords, 1, -1, listToAdd, ItemType.Hole);

		result += GetItemWithDelta(centerCoords, -1, 0, listToAdd, ItemType.Hole);
		result += GetItemWithDelta(centerCoords, -1, 1, listToAdd, ItemType.Hole);
		result += GetItemWithDelta(centerCoords, -1, -1, listToAdd, ItemType.Hole);

		result += GetItemWithDelta(centerCoords, 0, 1, listToAdd, ItemType.Hole);
		result += GetItemWithDelta(centerCoords, 0, -1, listToAdd, ItemType.Hole);

		return result;

	}

	//Двойной Крест
	public int GetBigExploideZone(ItemCoords centerCoords, List<BaseItem> listToAdd)
	{
		// The 5 by 5 square around the center minus the center itself, 24 cells in all.
		int result = 0;

		result += GetItemWithDelta(centerCoords, -2, 2, listToAdd, ItemType.Hole);
		result += GetItemWithDelta(centerCoords, -1, 2, listToAdd, ItemType.Hole);
		result += GetItemWithDelta(centerCoords, 0, 2, listToAdd, ItemType.Hole);
		result += GetItemWithDelta(centerCoords, 1, 2, listToAdd, ItemType.Hole);
		result += GetItemWithDelta(centerCoords, 2, 2, listToAdd, ItemType.Hole);

		result += GetItemWithDelta(centerCoords, -2, 1, listToAdd, ItemType.Hole);
		result += GetItemWithDelta(centerCoords, -1, 1, listToAdd, ItemType.Hole);
		result += GetItemWithDelta(centerCoords, 0, 1, listToAdd, ItemType.Hole);
		result += GetItemWithDelta(centerCoords, 1, 1, listToAdd, ItemType.Hole);
		result += GetItemWithDelta(centerCoords, 2, 1, listToAdd, ItemType.Hole);

		result += GetItemWithDelta(centerCoords, -2, 0, listToAdd, ItemType.Hole);
		result += GetItemWithDelta(centerCoords, -1, 0, listToAdd, ItemType.Hole);
		result += GetItemWithDelta(centerCoords, 1, 0, listToAdd, ItemType.Hole);
		result += GetItemWithDelta(centerCoords, 2, 0, listToAdd, ItemType.Hole);

		result += GetItemWithDelta(centerCoords, -2, -1, listToAdd, ItemType.Hole);
		result += GetItemWithDelta(centerCoords, -1, -1, listToAdd, ItemType.Hole);
		result += GetItemWithDelta(centerCoords, 0, -1, listToAdd, ItemType.Hole);
		result += GetItemWithDelta(centerCoords, 1, -1, listToAdd, ItemType.Hole);
		result += GetItemWithDelta(centerCoords, 2, -1, listToAdd, ItemType.Hole);

		result += GetItemWithDelta(centerCoords, -2, -2, listToAdd, ItemType.Hole);
		result += GetItemWithDelta(centerCoords, -1, -2, listToAdd, ItemType.Hole);
		result += GetItemWithDelta(centerCoords, 0, -2, listToAdd, ItemType.Hole);
		result += GetItemWithDelta(centerCoords, 1, -2, listToAdd, ItemType.Hole);
		result += GetItemWithDelta(centerCoords, 2, -2, listToAdd, ItemType.Hole);


		return result;

	}

	/// <summary>
	/// Hole as the mask lets any stone qualify; any other value limits stones to plain Stone and
	/// the color IsCanAddStone matches.
	/// </summary>
	public int GetLittleCross(ItemCoords centerCoords, List<BaseItem> listToAdd, ItemType stoneMask = ItemType.Hole)
	{
		//Крест радиуса 1 (используется как помощь для других элементов)
		int result = 0;
		result += GetItemWithDelta(centerCoords, 1, 0, listToAdd, stoneMask);
		result += GetItemWithDelta(centerCoords, -1, 0, listToAdd, stoneMask);
		result += GetItemWithDelta(centerCoords, 0, 1, listToAdd, stoneMask);
		result += GetItemWithDelta(centerCoords, 0, -1, listToAdd, stoneMask);

		return result;
	}

	public void GetLittleCrossFish(ItemCoords centerCoords, List<Fish> listToAdd)
	{
		GetItemWithDeltaFish(centerCoords, 1, 0, listToAdd);
		GetItemWithDeltaFish(centerCoords, -1, 0, listToAdd);
		GetItemWithDeltaFish(centerCoords, 0, 1, listToAdd);
		GetItemWithDeltaFish(centerCoords, 0, -1, listToAdd);
	}

	/// <summary>
	/// An occupied cell is taken only for a fish, boss or a stone passing the mask; any other
	/// occupant blocks the cell, back item too, while an empty main cell yields its back item.
	/// Example: center (0, 3) with deltas (-1, 0) gives i = -1, returning 0.
	/// </summary>
	int GetItemWithDelta(ItemCoords center, int iDelta, int jDelta, List<BaseItem> listToAdd, ItemType stoneMask = ItemType.Hole)
	{
		int i = center.I + iDelta;
		int j = center.J + jDelta;
		int result = 0;

		if ( i >= 0 && i < Constants.FIELD_SIZE && j >= 0 && j < Constants.FIELD_SIZE)
		{
			if(_mainField[i,j] != null)
			{
				bool mainCondition = (IsFish(_mainField[i,j].Type) || _mainField[i,j].Type == ItemType.Boss);
				if (stoneMask != ItemType.Hole)
				{
					mainCondition = mainCondition || IsCanAddStone(_mainField[i,j].Type, stoneMask);
				}
				else
				{
					mainCondition = mainCondition ||  IsStone(_mainField[i,j].Type) ;
				}

				if (mainCondition)
				{
					listToAdd.Add(_mainField[i,j]);
					result ++;
				}
			}
			else if(IsBackItemExists(i, j))
			{
				listToAdd.Add(_backField[i,j]);
				result ++;
			}
		}

		return result;
	}
	void GetItemWithDeltaFish(ItemCoords center, int iDelta, int jDelta, List<Fish> listToAdd)
	{
		int i = center.I + iDelta;
		int j = center.J + jDelta;

		if ( i >= 0 && i < Constants.FIELD_SIZE && j >= 0 && j < Constants.FIELD_SIZE)
		{
			if(_mainField[i,j] != null)
			{
				if (_mainField[i,j] is Fish)
				{
					listToAdd.Add(_mainField[i,j] as Fish);
				}

			}
		}

	}



	//Некоторые полезные методы

	//Проверит итем в клетке. Возможно ли через него ставить крест или как-нибудь по другому.
	public bool IsCanTakeInLine(ItemCoords coords)
	{
		// Indexes both grids directly, so coords must be in range; a run fish passes here but not
		// in GetItemWithDelta.
		var item = _mainField[coords.I, coords.J];
		if(item != null)
		{
			//То есть это фишка, звезда (или препятствие?)
			return IsFish(item.Type) || item.Type == ItemType.RunFish || IsStone(item.Type) || item.Type == ItemType.Boss;
		}
		else if(IsBackItemExists(coords))
		{
			//Тут может быть заморозка
			return true;
		}
		return false;
	}

	bool IsBackItemExists(ItemCoords coords)
	{
		return _backField[coords.I, coords.J] != null;
	}

	bool IsBackItemExists(int i, int j)
	{
		return IsBackItemExists(new ItemCoords(i, j));
	}

	bool IsFish(ItemType type)
	{
		// Relies on the fish kinds holding ItemType values 1 to 6 inclusive; reordering that enum
		// changes this test.
		if ((int)type >= 1 && (int)type <=6)
			return true;
		else
			return false;
	}

	bool IsStone(ItemType type)
	{
		return (type == ItemType.Stone ||
						type == ItemType.StoneBlue ||
						type == ItemType.StoneGreen ||
						type == ItemType.StonePurple ||
						type == ItemType.StoneRed ||
						type == ItemType.StoneWhite ||
						type == ItemType.StoneYellow );
	}

	bool IsCanAddStone(ItemType type, ItemType mask)
	{
		// Plain Stone passes any mask; a colored stone passes only with its matching tile, such as
		// StoneRed with RedTile.
		if (IsStone(type))
		{
			if (type == ItemType.Stone)
				return true;
			if (type == ItemType.StoneBlue && mask == ItemType.BlueTile)
				return true;
			if (type == ItemType.StoneGreen && mask == ItemType.GreenTile)
				return true;
			if (type == ItemType.StonePurple && mask == ItemType.PurpleTile)
				return true;
			if (type == ItemType.StoneRed && mask == ItemType.RedTile)
				return true;
			if (type == ItemType.StoneWhite && mask == ItemType.WhiteTile)
				return true;
			if (type == ItemType.StoneYellow && mask == ItemType.YellowTile)
				return true;
		}
		return false;
	}

	bool IsFishOrRun(ItemType type)
	{
		// && binds tighter than ||, so this reads as a value from 1 to 6, or RunFish.
		if ((int)type >= 1 && (int)type <=6 || type == ItemType.RunFish)
			return true;
		else
			return false;
	}



	/// <summary>
	/// Lists one item and, for a Fish with a blast super type, everything its blast reaches,
	/// recursing so a bonus piece caught in a blast detonates too. The item is listed before its
	/// blast is gathered, so the blast skips it and recursion halts on listed cells. Center mode
	/// moves an item out of the damage list, counting it only if it wasn't there.
	/// </summary>
	void AddToDamageList(BaseItem item, List<BaseItem> listToDamage, List<BaseItem> centers, List<BaseItem> nearItems, bool asCenter = false, bool getNear = true)
	{
		// Set only when this call newly counts the item, never for back tiles in plain mode, so
		// AddBackField runs at most once per new listing.
		bool addBackField = false; //Need for back tiles
		// Fresh per call, so nested calls never append to the blast list being iterated.
		List<BaseItem> tmpItemsToDamage = new List<BaseItem>();
		if (!asCenter)
		{

			if (!centers.Contains(item) && !listToDamage.Contains(item))
			{
				_tilesToDestoy++;
				listToDamage.Add(item);

				if (item.Type != ItemType.BackTile1 && item.Type != ItemType.BackTile2)
					addBackField = true;
			}
		}
		else
		{
			// A tile an earlier blast took as plain damage is a center instead, counted once.
			if (!listToDamage.Remove(item))
			{
				addBackField = true;
				_tilesToDestoy++;
			}
			centers.Add(item);
		}

		if (item is Fish)
		{
			//Если бомба, то нужно добавить фишки для взрыва, и эти фишки нужно разбить + с основной тоже самое
			switch((item as Fish).GetSuperType())
			{
				// Only these five super types gather a blast; others add nothing beyond the item.
				case FigureType.LongHorizontal:
					GetHorizontalAndRun( item.Coords, tmpItemsToDamage);
					foreach (var i in tmpItemsToDamage)
					{
						// Nested calls pass getNear false, so cells reached by a blast never add
						// their own neighbours.
						if (!listToDamage.Contains(i)  && !centers.Contains(i))
							AddToDamageList(i, listToDamage, centers, nearItems, false, false);
					}
					break;
				case FigureType.LongVertical:
					GetVerticalAndRun( item.Coords, tmpItemsToDamage);
					foreach (var i in tmpItemsToDamage)
					{
						if (!listToDamage.Contains(i) && !centers.Contains(i) )
							AddToDamageList(i, listToDamage, centers, nearItems, false, false);
					}
					break;
				case FigureType.Cross:
					GetExplodeZone ( item.Coords, tmpItemsToDamage);
					foreach (var i in tmpItemsToDamage)
					{
						if (!listToDamage.Contains(i)  && !centers.Contains(i) )
							AddToDamageList(i, listToDamage, centers, nearItems, false, false);
					}
					break;
				case FigureType.LongCross:
					GetTipleCross ( item.Coords, tmpItemsToDamage);
					foreach (var i in tmpItemsToDamage)
					{
						if (!listToDamage.Contains(i) && !centers.Contains(i) )
							AddToDamageList(i, listToDamage, centers, nearItems, false, false);
					}
					break;
				case FigureType.DoubleCross:
					GetBigExploideZone( item.Coords, tmpItemsToDamage);
					foreach (var i in tmpItemsToDamage)
					{
						if (!listToDamage.Contains(i) && !centers.Contains(i) )
							AddToDamageList(i, listToDamage, centers, nearItems, false, false);
					}
					break;
			}
			if(addBackField)
				AddBackField(listToDamage, item.Coords);
		}
		// Neighbours are listed and counted again on each call with no duplicate check: a cell
		// beside two matched items appears twice and adds 2 to the expected count. The item's type
		// is the mask, so among stones a RedTile piece reaches only Stone and StoneRed.
		if (getNear)
			_tilesToDestoy += GetLittleCross (item.Coords, nearItems, item.Type);

	}

	/// <summary>
	/// Needs an existing back tile and a main item allowing it; the main cell is read unguarded, so
	/// it must be occupied whenever a back tile is present.
	/// </summary>
	void AddBackField(List<BaseItem> listToAdd, ItemCoords coords)
	{
		if (_backField[coords.I, coords.J] != null && _mainField[coords.I, coords.J].IsCanDamageBackField())
		{
			_tilesToDestoy ++;
			listToAdd.Add(_backField[coords.I, coords.J]);
		}
	}



	/// <summary>
	/// Every call counts one report; with destroyTile false the grids stay untouched. Fish and run
	/// fish are cleared and queued for the pool, boots and stones cleared from the main grid, back
	/// tiles from the back grid; other types are only counted.
	/// </summary>
	public void OnSingleTileDamaged(BaseItem item, bool destroyTile = true)
	{
		_destroyedTiles++;
		if (destroyTile)
		{
			if (IsFishOrRun(item.Type))
			{
				ClearMainField(item.Coords);

				if (!itemToRelease.Contains(item))
					itemToRelease.Add(item);
			}
			else
				switch (item.Type)
				{
					case ItemType.Boot:
						ClearMainField(item.Coords);
						break;
					case ItemType.BackTile1:
					case ItemType.BackTile2:
						_backField[item.Coords.I, item.Coords.J] = null;
						break;
					case ItemType.Stone:
						ClearMainField(item.Coords);
						break;
					case ItemType.StoneBlue:
						ClearMainField(item.Coords);
						break;
					case ItemType.StoneGreen:
						ClearMainField(item.Coords);
						break;
					case ItemType.StonePurple:
						ClearMainField(item.Coords);
						break;
					case ItemType.StoneRed:
						ClearMainField(item.Coords);
						break;
					case ItemType.StoneWhite:
						ClearMainField(item.Coords);
						break;
					case ItemType.StoneYellow:
						ClearMainField(item.Coords);
						break;
				}


		}
		// Exact equality: with 3 expected, the third report fires this block, and a fourth in the
		// same run passes the target and fires nothing.
		if (_destroyedTiles == _tilesToDestoy)
		{
			foreach (var i in itemToRelease)
				_poolController.ReleaseItem(i as MovingItem);

			if (!_sequenceMode)
				_isAnimated = false;

			if (_callback != null)
				_callback();
		}
	}

	void ClearMainField(ItemCoords coords)
	{
		_mainField[coords.I, coords.J] = null;
	}





	public bool IsAnimated()
	{
		return _isAnimated;
	}

}
