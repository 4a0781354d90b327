using UnityEngine;

/// <summary>
/// Data for one stock slot. Price holds an XOR-encrypted value that can only be read together with
/// XORKey, and Order sorts the All tab, where lower values come first.
/// </summary>
public class StockWindowItemData : UIContainerInitData
{
	public int Id { get; set; }
	public string Name { get; set; }
	public int Count { get; set; }
	public Sprite Sprite { get; set; }
	public int Price { get; set; }
	public int XORKey { get; set; }
	public string Description { get; set; }
	public StockWindowItemOnClickAction OnClick { get; set; }
	public StockWindowTabType TabType { get; set; }
	public int Order { get; set; }
}
