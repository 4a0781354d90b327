// The start's part for the bank: what the bank window's prefab holds beyond what WindowPrefabs
// wires, its grid and its pack row.
using UnityEngine;

namespace Host
{
	public partial class GameHost
	{
		/// <summary>The bank lays its packs out in a grid; each pack row shows its amount, the sale's extra, its
		/// picture and its store price on the buy button.</summary>
		void WireBankWindow(Window window)
		{
			window.grid.AddComponent<UIGrid>();
			GameObject row = Child(prefabs, "BankItem");
			WireAll(row.AddComponent<BankItem>());
			Set(window, "bankItemPrefab", row);
		}
	}
}
