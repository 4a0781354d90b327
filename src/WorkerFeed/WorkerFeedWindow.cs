/*
 * Window that lists a hut's workers for feeding. OpenWindow needs a "unit" entry holding the Hut;
 * Initialization subscribes to stock updates, worker-count changes and Timer.OnTick, then builds
 * one item per worker. CloseWindow undoes each of those subscriptions, so the two must stay
 * paired. Items are kept both in _workerItems, for ticking and lookups, and in the inherited
 * objectsToClear, for destruction. A worker matching WorkersController.searchID is highlighted and
 * the scroll is centred near it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CustomLogger;
using Personages;
using UnityEngine;

namespace WorkerFeed
{
	public class WorkerFeedWindow : Window
	{
		[SerializeField] private ClickTipOnCollider workersTip;
		[SerializeField] private UIScrollView scroll;
		[SerializeField] private UIGrid uiGrid;

		[SerializeField] private GameObject emptyItemPrefab;
		[SerializeField] private GameObject workerItemPrefab;
		[SerializeField] private GameObject premiumWorkerItemPrefab;
		[SerializeField] private UISprite foodOutlineSprite;
	    [SerializeField] private UILabel titleLabel;
		[SerializeField] private UILabel foodCountLabel;
		[SerializeField] private UILabel workersCountLabel;
		[SerializeField] private UICenterOnChild centerOnChild;

		private Hut _hut;
		private readonly List<IWorkerFeedItem> _workerItems = new List<IWorkerFeedItem>();
		/// <summary>
		/// Assigned by position: the first seven workers each get one key and later workers get
		/// none.
		/// </summary>
		private List<string> phrasesToSay = new List<string>()
		                                    {
			                                  "flash:1507806093059",
			                                  "flash:1507806142649",
			                                  "flash:1507806182808",
			                                  "flash:1507806209729",
			                                  "flash:1507806228385",
			                                  "flash:1507806245592",
			                                  "flash:1507806263848"
		                                    };

		protected void Initialization(Hut hut)
		{
			base.Initialization();

			_hut = hut;
			Stock.SubscribeOnUpdate(UpdateFoodCount);
			// The tip is attached to the parent object of the workers count label.
			workersTip.InitializationPhoto(workersCountLabel.parent.gameObject, Lang.localeDictionary["storage:74:description"]);
			WorkersController.SafeSubscribe(Personages.EventType.OnWorkersCountChange, UpdateWorkersCount);
			UpdateFoodCount();
			SetLocales();

			CreateItems();
			
			Timer.OnTick += Tick;
		}

	    private void SetLocales()
	    {
            titleLabel.text = Lang.GetTitle(90);
		    workersCountLabel.text = Personages.WorkersController.GetAllWorkers().Count.ToString();
	    }

	    private void CreateItems()
		{
			var personages = WorkersController.GetAllWorkers();
			GameObject highlightedItem = null;
	        int index = 0;
            int workerCount = 0;
			personages.ForEach(personage =>
			                   {
				                   GameObject go = null;
				                   GameObject prefab = personage.WorkerType.Equals(WorkerType.SimpleWorker) ? workerItemPrefab : premiumWorkerItemPrefab;
				                   var item = CreateItem(personage, prefab, ref go);
				                   // On a match, the position is recorded, the item is highlighted
				                   // and searchID is reset to -1, so the next opening highlights
				                   // nothing.
				                   if (WorkersController.searchID.Equals(personage.ReplaceID))
				                   {
					                   index = workerCount;
					                   highlightedItem = go;
					                   item.Highlight();
					                   WorkersController.searchID = -1;
				                   }
								   if(phrasesToSay.Count > workerCount)
								   {
									   item.PharseLocaleKey = phrasesToSay[workerCount];
								   }
					               workerCount++;
				                   item.FoodFlyFromPosition = foodCountLabel.transform.position;
			                   });
			TryCreateEmptyItem();
			UpdateScroll();
		    if (highlightedItem != null)
		    {
                // The index is clamped to at most count minus 2, e.g. a match at 9 of 10 workers
                // becomes 8; centring happens only when the index is above 2.
                if (index >= personages.Count - 2)
                {
                    index = personages.Count - 2;
                }
                if (index > 2)
                {
                    FocuseOnItem(index);
                    // Centring is turned off 0.1 s later, after focus has fired at 0.05 s, so it
                    // applies only once.
                    StartCoroutine(turnOffCenterOnChild());
                }
            }
            else
            {
                centerOnChild.enabled = false;
            }

        }

	    private void FocuseOnItem(int index)
	    {
		    // The worker's position in creation order is used as the position in objectsToClear.
		    for (int i = 0; i < objectsToClear.Count; i++)
		    {
			    if (i == index)
			    {
				    centerOnChild.enabled = true;
				    StartCoroutine(focus(objectsToClear[i].transform));
			    }
		    }
		}

	    private IEnumerator focus(Transform transform1)
	    {
		    yield return new WaitForSeconds(0.05f);
		    centerOnChild.CenterOn(transform1);
	    }

        private IEnumerator turnOffCenterOnChild()
        {
            yield return new WaitForSeconds(0.1f);
            centerOnChild.enabled = false;
        }

		private IWorkerFeedItem CreateItem(PersonageController personage, GameObject prefab, ref GameObject highlightedItem)
		{
			var item = NGUITools.AddChild(grid, prefab);
			objectsToClear.Add(item);
			var workerItem = item.GetComponent<IWorkerFeedItem>();
			_workerItems.Add(workerItem);
			workerItem.Initialization(personage);
			// The ref parameter always receives the created object, highlighted or not.
			highlightedItem = item;
			return workerItem;
		}

		private void TryCreateEmptyItem()
		{
		}

		private void UpdateScroll()
		{
			scroll.ResetPosition();
			uiGrid.Reposition();
		}

		public void OnSearchButtonClick()
		{
			SoundManager.Instance.PlaySingle("Click");
			Others.FindManager.Find(5);
		}

		public void ImproveHut(Hut currentHut)
		{
			_hut = currentHut;
		}

		/// <summary>
		/// The empty placeholder is removed, the new worker's item is added, and the grid is laid
		/// out again with smooth animation only for that pass, before the item's appear animation
		/// plays.
		/// </summary>
		private void OnHutUpgrade(Unit unit)
		{
			var worker = unit.GetComponent<PersonageController>();
			DestroyEmptyItem();
			GameObject prefab = worker.WorkerType.Equals(WorkerType.SimpleWorker) ? workerItemPrefab : premiumWorkerItemPrefab;
			GameObject go = null;
			var item = CreateItem(worker, prefab, ref go);
			UpdateScroll();
			uiGrid.animateSmoothly = true;
			TryCreateEmptyItem();
			UpdateScroll();
			uiGrid.animateSmoothly = false;
			item.PlayAppearAnimation();
		}

		private void DestroyEmptyItem()
		{
			// The placeholder is removed from both lists so Tick and ClearObjects skip it, and
			// DestroyImmediate keeps it out of a reposition in the same frame.
			var emptyItem = _workerItems.FirstOrDefault(item => item is EmptyWorkerItem) as EmptyWorkerItem;
			if (emptyItem == null) return;
			_workerItems.Remove(emptyItem);
			objectsToClear.Remove(emptyItem.gameObject);
			DestroyImmediate(emptyItem.gameObject);
		}

		public void OnHelpClick()
		{
			// Parameters for the help window: one heading, three descriptions and three image
			// names.
			var help = new Hashtable
			           {
				           {"description", Lang.localeDictionary["flash:1504708175021"] + ":"}, 
				           {"description1", Lang.localeDictionary["flash:1508247267956"]}, 
				           {"description2", Lang.localeDictionary["flash:1508247980060"]}, 
				           {"description3", Lang.localeDictionary["flash:1508248096652"]}, 
				           {"image1", "HelpPic1"}, 
				           {"image2", "HelpPic2"}, 
				           {"image3", "HelpPic3"}, 
			           };
            WindowManager.instance.AddWindowToQueue(WindowUtility.helpWindow, WindowPriority.OverOtherWindows, help);
        }

		public Hut GetCalledHut()
		{
			return _hut;
		}

		private void Tick()
		{
			_workerItems.ForEach(item => item.Tick());
		}

		private void UpdateFoodCount()
		{
			// Shows the stock count of material 5.
			foodCountLabel.text = Stock.instance.GetMaterialCount(5).ToString();
		}

		private void UpdateWorkersCount(int workersCount)
		{
			workersCountLabel.text = workersCount.ToString();
		}

		public void OnBlockedFeedButtonClick()
		{
			iTween.PunchScale(foodOutlineSprite.gameObject, iTween.Hash("x", 1.1f, "y", 1.1f, "time", 0.55f, "easetype", iTween.EaseType.easeOutElastic));
		}

		public override void OpenWindow(int id, Hashtable contentParams = null)
		{
			base.OpenWindow(id, contentParams);
			// With null params the window logs and closes; params without "unit" leave it open but
			// never initialized.
			if (contentParams == null)
			{
				DebugLogger.Error(this, "Content params is null! Need add 'unit' in params to call window!", LogColor.Cyan);
				CloseWindow();
			}
			else if (contentParams.ContainsKey("unit"))
			{
				// The as-cast gives null when the value is not a Hut.
				_hut = contentParams["unit"] as Hut;
				Initialization(_hut);
			}
		}

		public override void CloseWindow(bool CascadeClose = false)
		{
			base.CloseWindow(CascadeClose);
			
			Timer.OnTick -= Tick;
			// Items are dropped here so later ticks reach none of them, and ClearObjects then
			// destroys their objects.
			_workerItems.Clear();
			Stock.UnsubscribeOnUpdate(UpdateFoodCount);
			WorkersController.SafeUnsubscribe(Personages.EventType.OnWorkersCountChange, UpdateWorkersCount);
			ClearObjects();
		}
	}
}
