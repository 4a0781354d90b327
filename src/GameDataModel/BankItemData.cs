/*
 * Serializable record for one bank offer, filled field by field by BankItemDataParser.
 */
using System;

using UnityEngine;

using LitJson;

namespace GameDataModel
{
	[Serializable]
	public class BankItemData
	{
		public int Sid;
		public string Description;
		public int Extra;
		public int Offertype;
		public int Order;
		public int Discount;
		public string Preview;
		public DictInt_Int Price;
		public DictString_Int SocialPrice;
		public string Title;
		public string Type;
		public string View;
	}
}
