// Stand-in for 2D Toolkit's tk2dUIItem: a clickable UI item; a host click raises OnClickUIItem.
using System;
using UnityEngine;

public class tk2dUIItem : MonoBehaviour, IClickable
{
	public event Action<tk2dUIItem> OnClickUIItem;

	// As with tk2d's raycast, a disabled item or a disabled collider on its object takes no click.
	public void Click()
	{
		if (!enabled)
		{
			return;
		}
		Collider c = GetComponent<Collider>();
		if (c != null && !c.enabled)
		{
			return;
		}
		Action<tk2dUIItem> handler = OnClickUIItem;
		if (handler != null)
		{
			handler(this);
		}
	}
}
