/*
 * Per-item record for sequenced destruction: the triggering item plus its plain, center and
 * neighbour damage lists.
 */
using System.Collections.Generic;

public class ItemSequenceData
{
	public BaseItem MainItem;

	public List<BaseItem> DamageList;
	public List<BaseItem> CenterList;
	public List<BaseItem> NearList;

	public ItemSequenceData()
	{
		CenterList = new List<BaseItem>();

		CenterList = new List<BaseItem>();

		NearList = new List<BaseItem>();
	}
}
