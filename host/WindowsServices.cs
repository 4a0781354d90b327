// The start's part for the services' jobs (26-32): the parts of the settings, language and collections
// windows that their prefabs hold beyond the serialized fields the host wires.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Host
{
	public partial class GameHost
	{
		/// <summary>The social buttons carry their NGUI button below them; the support form's inputs show their text on a label.</summary>
		void WireSettingsWindow(Window window)
		{
			foreach (string button in new[] { "FBButton", "GPButton" })
				Child((GameObject)FindField(window.GetType(), button).GetValue(window), "Button").AddComponent<UIButton>();
			foreach (string input in new[] { "messageInput", "emailInput" })
			{
				UIInput field = (UIInput)FindField(window.GetType(), input).GetValue(window);
				field.label = Child(field.gameObject, "Label").AddComponent<UILabel>();
			}
			// the window's three tabs (social and sound, support, other games) over their sections
			SettingsScrollController tabs = window.GetComponent<SettingsScrollController>();
			List<UIButton> buttons = new List<UIButton>();
			List<GameObject> sections = new List<GameObject>();
			for (int i = 0; i < 3; i++)
			{
				buttons.Add(Child(window.gameObject, "Tab" + i).AddComponent<UIButton>());
				sections.Add(Child(window.gameObject, "Section" + i));
			}
			Set(tabs, "buttons", buttons);
			Set(tabs, "buttonsTransform", buttons.Select(b => b.transform).ToArray());
			Set(tabs, "sectionWindow", sections);
		}

		/// <summary>One flag per language the game offers, in a grid inside a scroll view (all fit, so it does not scroll).</summary>
		void WireChooseLangWindow(Window window)
		{
			GameObject view = Child(window.gameObject, "Scroll View");
			view.AddComponent<UIScrollView>().enabled = false;
			window.grid.transform.SetParent(view.transform, false);
			window.grid.AddComponent<UIGrid>();
			foreach (string code in new[] { "ru", "en", "de", "pl", "es", "fr", "it", "nl", "pt" })
			{
				ChooseLangItem item = Child(window.grid, code).AddComponent<ChooseLangItem>();
				item.langCode = code;
				item.langFlag = Child(item.gameObject, "Flag").AddComponent<UISprite>();
				item.tick = Child(item.gameObject, "Tick");
			}
		}

		/// <summary>The cards sit on a grid; a card lists its pieces, each from a piece prefab.</summary>
		void WireCollectionWindow(Window window)
		{
			window.grid.AddComponent<UIGrid>();
			CollectionItem card = WireAll(Prefab("CollectionItem").AddComponent<CollectionItem>());
			card.collectionElementPrefab = WireAll(Prefab("CollectionItemElement").AddComponent<CollectionItemElment>()).gameObject;
			((CollectionWindow)window).collectionItemPrefab = card.gameObject;
		}
	}
}
