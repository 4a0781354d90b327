/*
 * Serializable unit record with a base value, treasure and shake names, and development data.
 */
using System;

using UnityEngine;

namespace GameDataModel
{
	[Serializable]
	public class BarterUnitData : UnitDataObj
	{
		public int Base;
		public string Treasure,Shake;
		public DevelData Devel;
	}
}
