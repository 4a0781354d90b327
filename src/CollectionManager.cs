using System.Collections.Generic;
using GameDataModel;

/// <summary>
/// Collections as a whole: which materials are collection pieces, and how many collections the
/// stock can complete right now, which the top panel shows as a counter. The sets themselves are
/// traded by CollectionItem.
/// </summary>
public class CollectionManager
{
	private static CollectionManager _instance;

	public static CollectionManager instance
	{
		get { return _instance ?? (_instance = new CollectionManager()); }
	}

	/// <summary>
	/// Every collection piece: material sid to the sid of its collection.
	/// </summary>
	public Dictionary<int, int> GetAllCollectionsMaterials()
	{
		Dictionary<int, int> materials = new Dictionary<int, int>();
		CollectionDataModel collections = GameData.GetModel<CollectionDataModel>();
		if (collections == null)
		{
			return materials;
		}

		foreach (int collectionSid in collections.GetCollectionList())
		{
			CollectionData collection = collections.GetCollection(collectionSid);
			if (collection.Materials == null)
			{
				continue;
			}
			foreach (int materialSid in collection.Materials)
			{
				materials[materialSid] = collectionSid;
			}
		}
		return materials;
	}

	/// <summary>
	/// Shows on the top panel how many collections have at least one full set in stock.
	/// </summary>
	public void UpdateMark()
	{
		if (TopPanelBridge.UIPanel == null)
		{
			return;
		}
		TopPanelBridge.UIPanel.CheckCollectionsCounter(CountCompleteCollections());
	}

	/// <summary>
	/// One set of the collection was traded.
	/// </summary>
	public void RemoveOneCollection(int sid)
	{
		RemoveCollection(sid, 1);
	}

	/// <summary>
	/// count sets of the collection were traded; its pieces have left the stock.
	/// </summary>
	public void RemoveCollection(int sid, int count)
	{
		UpdateMark();
	}

	private int CountCompleteCollections()
	{
		int complete = 0;
		Dictionary<int, List<int>> piecesByCollection = new Dictionary<int, List<int>>();
		foreach (KeyValuePair<int, int> piece in GetAllCollectionsMaterials())
		{
			if (!piecesByCollection.ContainsKey(piece.Value))
			{
				piecesByCollection.Add(piece.Value, new List<int>());
			}
			piecesByCollection[piece.Value].Add(piece.Key);
		}

		foreach (List<int> pieces in piecesByCollection.Values)
		{
			// A set needs one of every piece.
			if (pieces.TrueForAll(materialSid => Stock.instance.CheckMaterial(materialSid, 1)))
			{
				complete++;
			}
		}
		return complete;
	}
}
