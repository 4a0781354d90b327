/*
 * Serializable save records for sales: SalesItem keeps an id, a type, a start time and a bought
 * flag, and SalesSaleItem adds a count per item id.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SalesItem
{
	public string sid;
	public string type;
	public int startTime;
	public bool buyed;

	public SalesItem(string sid, int startTime, bool buyed, string type)
	{
		this.sid = sid;
		this.type = type;
		this.startTime = startTime;
		this.buyed = buyed;
	}
}

[Serializable]
public class SalesSaleItem : SalesItem
{
	public Dictionary<int, int> SidsAndCount;

	public SalesSaleItem(string sid, int startTime, bool buyed, string type, Dictionary<int, int> sidsAndCount) : base(sid, startTime, buyed, type)
	{
		this.SidsAndCount = sidsAndCount;
	}

	public int CurrentBuyCount(int itemSid)
	{
		// Item ids with no entry report 0 purchases.
		if (SidsAndCount.ContainsKey(itemSid))
		{
			return SidsAndCount[itemSid];
		}
		return 0;
	}

	public void AddCount(int itemSid, int count)
	{
		// Creates the entry at 0 first so the increment below works for a new id.
		if (!SidsAndCount.ContainsKey(itemSid))
		{
			SidsAndCount.Add(itemSid, 0);
		}
		SidsAndCount[itemSid]++;
	}
}
