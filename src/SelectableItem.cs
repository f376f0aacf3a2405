/*
 * Turns mouse input on an item into FieldController selection calls, and defines SelectionFilter,
 * a set of include and exclude options whose exclusion list starts empty rather than null.
 */
using UnityEngine;
using System.Collections.Generic;

public class SelectableItem : BaseItem
{
	public GameObject SelectionIndicator;

	/// <summary>
	/// In bonus selection mode the item is offered without touching its indicator; otherwise the
	/// indicator follows what OnItemSelect returns.
	/// </summary>
	private void OnMouseDown()
	{
		if (MyFieldController.GetSelectionModeState())
		{
			if (IsCanSelectByBonus())
			{
				MyFieldController.OnItemSelect(this);
			}
		}
		else if (IsCanSelect())
		{
			bool isSelected = MyFieldController.OnItemSelect(this);
			EnableSelectionIndicator(isSelected);
		}
	}

	private void OnMouseUp()
	{

	}

	private void OnMouseEnter()
	{
		// Only entries made with the left button held are passed on.
		if (Input.GetMouseButton(0))
		{
			if (IsCanSelect())
			{
				MyFieldController.OnSelectableItemMouseEnter(this);
			}
		}
	}

	public void EnableSelectionIndicator(bool isEnable)
	{
		if (SelectionIndicator != null)
		{
			SelectionIndicator.SetActive(isEnable);
		}  
	}

	protected virtual bool IsCanSelect()
	{
		return !MyFieldController.GetInputLockedState();
	}

	protected bool IsCanSelectByBonus()
	{
		return !MyFieldController.GetInputLockedState();
	}
}

public class SelectionFilter
{
	public bool IncludeBlock;
	public bool IncludeDown;

	public List<SelectableItem> ExcludeInstances;   
	public bool IncludeSuperLong;

	public bool ExcludeStatic;

	public bool IncludeIce;

	public SelectionFilter()
	{
		ExcludeInstances = new List<SelectableItem>();
	}
}
