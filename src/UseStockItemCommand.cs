/*
 * Uses one energy item: it adds the energy pack's output to stock and then takes one of the used
 * item.
 */
using System;
using UnityEngine;

public class UseStockItemCommand
{
	private GameDataModel.EnergyDataModel _packsData;
	private readonly int _takeItemAmount = 1;

	public void Execute(int itemSid)
	{
		// The energy model is looked up on first use and then cached.
		_packsData = _packsData ?? GameData.GetModel<GameDataModel.EnergyDataModel>();
		var energy = _packsData.GetEnergyData(itemSid);

		Stock.instance.Add(energy.OutSid, energy.Count);
		Stock.instance.Take(itemSid, _takeItemAmount, null);
	}
}
