/*
 * Fills a purchase popup with the energy offers of one view. OpenWindow reads the texts from its
 * parameter table and calls Initialization. Initialization clears earlier entries, loads all
 * energy data into the data field, and orders that view's keys by first price with GetSortedList,
 * which reads data and so must run after it is set. It then adds a PurchaseItem under the grid for
 * each visible entry. The number added decides scrolling, grid pivot, grid position and background
 * size.
 */
using System.Collections;
using System.Collections.Generic;
using CustomLogger;
using GameDataModel;
using System.Linq;
using Facebook.Unity;
using UnityEngine;

public class PurchaseWindow : Window
{
	public GameObject mainWindowObject;
	public GameObject purchaseItem;
	
	public UILabel titleWindowLabel;
	public UILabel descriptionLabel;
	public UILabel additionalDescriptionLabel;

	public UISprite background;
	public UIScrollView scroll;

	public EnergyDataCollection data;

	public void Initialization(string view, string windowTitle, string message = "", string additionalMessage = "")
	{
		titleWindowLabel.text = windowTitle;
		descriptionLabel.text = message;
		additionalDescriptionLabel.text = additionalMessage;

		ClearObjects();

		data = GameData.GetModel<EnergyDataModel>().GetAllEnergyData();
		var sortedData = GetSortedList(view);

		//Количество объектов, которые добавятся в окно
		int count = 0;
		// Set false when any entry of this view is hidden; it is read only when nothing was added,
		// to log why.
		bool existsAliveItems = true;

		//Смещение чтобы объект встал после Highly
		int increment = 0;

		foreach (var keyValuePair in sortedData)
		{
			var energyKey = keyValuePair.Key;

			if (data[energyKey].View != view)
			{
				continue;
			}

			if (data[energyKey].Visible == false)
			{
				existsAliveItems = false;
				continue;
			}
			
			var item = NGUITools.AddChild(grid, purchaseItem);
			
			objectsToClear.Add(item);

			int order = data[energyKey].Order;
			// Shifts the order by the number of items already added, so the third added item
			// (count 2) with Order 5 gets 7.
			order += count;

			bool isHighly = false;

			// An entry whose OutSid equals increment gets order -1 and the highly flag instead of
			// its shifted order.
			if (increment == data[energyKey].OutSid)
			{
				order = -1;
				isHighly = true;
			}

			item.GetComponent<PurchaseItem>().Initialization(data[energyKey], order, isHighly);
			count++;
		}
		
		
		
		// Up to four items fit in a 780-wide panel with scrolling off; more turn scrolling on and
		// widen the panel to 810.
		if (count <= 4)
		{
			scroll.enabled = false;
			scroll.GetComponent<UIPanel>().SetRect(0, 85, 780, 530);
		}
		else
		{
			scroll.enabled = true;
			scroll.GetComponent<UIPanel>().SetRect(0, 85, 810, 530);
		}

		// With no items the layout is left as it was.
		switch (count)
		{
			case 0:
				if (existsAliveItems == false)
				{
					DebugLogger.Error(this, "Объекты найдены, но отключены (visible == \"0\")", LogColor.LightBlue, LogPriority.LOW);
				}
				
				break;
			case 1:
			case 2:
				{
					grid.GetComponent<UIGrid>().pivot = UIWidget.Pivot.Center;

					grid.transform.localPosition = new Vector3(0, -6, 0);
					background.SetDimensions(520, 400);

					break;
				}
			case 3:
				{
					grid.GetComponent<UIGrid>().pivot = UIWidget.Pivot.Center;

					grid.transform.localPosition = new Vector3(0, -6, 0);
					background.SetDimensions(710, 400);

					break;
				}
			case 4:
				{
					grid.GetComponent<UIGrid>().pivot = UIWidget.Pivot.Left;

					grid.transform.localPosition = new Vector3(-292, -6, 0);
					background.SetDimensions(900, 400);

					break;
				}
		}

		if (count > 4)
		{
			grid.GetComponent<UIGrid>().pivot = UIWidget.Pivot.Left;

			grid.transform.localPosition = new Vector3(-310, -6, 0);
			background.SetDimensions(960, 400);
		}

		NGUITools.UpdateWidgetCollider(background.gameObject);
		
		grid.GetComponent<UIGrid>().Reposition();

		// Resets the clip offset and spring target so a reopened list starts at its origin.
		UIPanel panel = grid.GetComponentInParent<UIPanel>();
		panel.clipOffset = Vector2.zero;
		panel.GetComponent<SpringPanel>().target = Vector3.zero;
		
		grid.GetComponent<UIGrid>().repositionNow = true;
	}

	private List<KeyValuePair<int, int>> GetSortedList(string view)
	{
		List<KeyValuePair<int, int>> pairs = new List<KeyValuePair<int, int>>();

		foreach (var key in data.Keys)
		{

			if (data[key].View != view)
			{
				continue;
			}
			
			// Price must hold at least one entry, since First throws on an empty collection.
			var price = data[key].Price.First().Value;
			pairs.Add(new KeyValuePair<int, int>(key, price));
		}

		// OrderBy is stable, so equal prices keep the order in which the keys were read.
		pairs = pairs.OrderBy(pair => pair.Value).ToList();

		return pairs;
	}
	
	#region Window
	
 public override void OpenWindow(int id, Hashtable contentParams)
	{
		// The base receives null rather than contentParams.
		base.OpenWindow(id, null);

		string message = string.Empty;
		string additionalMessage = string.Empty;

		if (contentParams.ContainsKey("message"))
		{
			message = contentParams["message"] as string;
		}
		
		if (contentParams.ContainsKey("additionalMessage"))
		{
			additionalMessage = contentParams["additionalMessage"] as string;
		}

		// Missing view or title keys give null here, while the two messages default to empty
		// strings.
		Initialization(contentParams["view"] as string, contentParams["title"] as string, message, additionalMessage);
		
		iTween.ScaleFrom(mainWindowObject, iTween.Hash("scale", Vector3.zero, "time", 0.5f));
	}

	public override void CloseWindow(bool CascadeClose = false)
	{
		// Restores full scale if the window closes while still scaled down.
		if (transform.localScale.x < 1)
		{
			transform.localScale = Vector3.one;
		}

		ClearObjects();
		base.CloseWindow(CascadeClose);

	}
	#endregion
}
