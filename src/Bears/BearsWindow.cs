/*
 * Shows a window of bear slots with a jam counter. OpenWindow always passes null to
 * Initialization, so the model is always filled by GenerateTestData. Initialization then caches
 * the grid layout, creates one BearItem per BearSlotVO, subscribes to stock updates and refreshes
 * the jam label once. CloseWindow undoes this: it destroys the spawned items, unsubscribes from
 * Stock and clears the list, so the window can be reopened without stacking items or leaving a
 * handler attached.
 */
namespace Bears
{
	using UnityEngine;
	using System.Collections;
	using System.Collections.Generic;

	public class BearsWindow : Window
	{
		private Hut _hut;
		/// <summary>
		/// Bear slot data that initItems walks; it is assigned only in GenerateTestData.
		/// </summary>
		private BearsModel _model;

		public UILabel jamCounter;
		public GameObject bearItemPrefab;

		/// <summary>
		/// UIGrid on the grid object; it is cached in initValues and used by initItems to lay out
		/// the spawned bears.
		/// </summary>
		UIGrid _grid;
		readonly List<BearItem> _bearItems = new List<BearItem>();
		/// <summary>
		/// Spawned BearItem instances; CloseWindow destroys their GameObjects and then empties this
		/// list.
		/// </summary>
		List<BearItem> bearItems = new List<BearItem>();

		/// <summary>
		/// The order matters: the model must exist and _grid must be cached before initItems reads
		/// _model.BearVos and calls _grid.Reposition.
		/// </summary>
		protected void Initialization(Hut hut)
		{
			base.Initialization();
			if (hut == null)
			{
				GenerateTestData();
			}
			else
			{
				_hut = hut;
			}
			initValues();
			initItems();
			// The subscription is paired with the unsubscribe in CloseWindow. The direct call
			// after it fills the label at once, without waiting for the next stock change.
			Stock.OnStockUpdate += onStockUpdate;
			onStockUpdate();
		}

		void onStockUpdate()
		{
			jamCounter.text = Stock.instance.GetMaterialCount(MaterialType.JAM).ToString();
		}

		void initValues()
		{
			_grid = grid.GetComponent<UIGrid>();
		}

		void initItems()
		{
			for (int i = 0; i < _model.BearVos.Count; i++)
			{
				// NGUITools.AddChild instantiates the prefab as a child of grid, so the grid lays
				// it out with the other items.
				GameObject go = NGUITools.AddChild(grid, bearItemPrefab);
				BearItem bear = go.GetComponent<BearItem>();
				bear.Init(_model.BearVos[i]);

				// Each item gets the jam counter's world position as its FoodFlyFromPosition.
				bear.FoodFlyFromPosition = jamCounter.transform.position;

				bearItems.Add(bear);
			}
			// Reposition runs once, after all children are added, so the layout covers every bear.
			_grid.Reposition();
		}

		/// <summary>
		/// Replaces _model with fixed values: three bear slots, each with four action slots in
		/// opened, available, opened and closed states. The third slot is premium with Lifetime 5;
		/// the other two use -1.
		/// </summary>
		void GenerateTestData()
		{
			_model = new BearsModel();
			_model.HutSid = 44;
			_model.Food = 5;
			_model.MiningTime = new Dictionary<int, float>()
			{
				{1, 1},
				{2, 2},
				{3, 3},
				{4, 4},
				{5, 5},
				{7, 7},
				{24, 24},
				{25, 25},
				{26, 26},
				{38, 2},
				{39, 3},
				{45, 4},
				{46, 5},
				{47, 6},
				{48, 7},
				{49, 8},
				{50, 9},
				{51, 10},
				{52, 12},
				{53, 13},
				{54, 14},
				{55, 15},
				{56, 16},
				{57, 17},
				{58, 18},
				{59, 19},
				{60, 20},
				{61, 21}
			};
			_model.BearVos = new List<BearSlotVO>()
			{
				new BearSlotVO()
				{
					ActionSlotVos = new List<ActionSlotVO>()
					{
						new ActionSlotVO()
						{
							Capacity = 5,
							Id = 1,
							OpenLevel = 1,
							OpenPrice = new DictInt_Int()
							{
								{3, 1}
							},
							State = (int)SlotState.IS_OPENED
						},

						new ActionSlotVO()
						{
							Capacity = 10,
							Id = 2,
							OpenLevel = 3,
							OpenPrice = new DictInt_Int()
							{
								{3, 2}
							},
							CurrentFill = 10,
							State = (int)SlotState.IS_AVAILABLE
						},

						new ActionSlotVO()
						{
							Capacity = 15,
							Id = 3,
							OpenLevel = 5,
							OpenPrice = new DictInt_Int()
							{
								{3, 3}
							},
							State = (int)SlotState.IS_OPENED
						},
						new ActionSlotVO()
						{
							Capacity = 20,
							Id = 4,
							OpenLevel = 6,
							OpenPrice = new DictInt_Int()
							{
								{3, 4}
							},
							State = (int)SlotState.IS_CLOSED
						}
					},
					Id = 1,
					IsPremium = false,
					Lifetime = -1,
					OpenLevel = 1,
					OpenPrice = new DictInt_Int()
					{
						{5, 5}
					},
					Sid = 1000,
				},

				new BearSlotVO()
				{
					ActionSlotVos = new List<ActionSlotVO>()
					{
						new ActionSlotVO()
						{
							Capacity = 25,
							Id = 1,
							OpenLevel = 1,
							OpenPrice = new DictInt_Int()
							{
								{3, 1}
							},
							State = (int)SlotState.IS_OPENED
						},

						new ActionSlotVO()
						{
							Capacity = 50,
							Id = 2,
							OpenLevel = 3,
							OpenPrice = new DictInt_Int()
							{
								{3, 2}
							},
							CurrentFill = 50,
							State = (int)SlotState.IS_AVAILABLE
						},

						new ActionSlotVO()
						{
							Capacity = 75,
							Id = 3,
							OpenLevel = 5,
							OpenPrice = new DictInt_Int()
							{
								{3, 3}
							},
							State = (int)SlotState.IS_OPENED
						},
						new ActionSlotVO()
						{
							Capacity = 100,
							Id = 4,
							OpenLevel = 6,
							OpenPrice = new DictInt_Int()
							{
								{3, 4}
							},
							State = (int)SlotState.IS_CLOSED
						}
					},
					Id = 2,
					IsPremium = false,
					Lifetime = -1,
					OpenLevel = 5,
					OpenPrice = new DictInt_Int()
					{
						{5, 5}
					},
					Sid = 1000,
				},

				new BearSlotVO()
				{
					ActionSlotVos = new List<ActionSlotVO>()
					{
						new ActionSlotVO()
						{
							Capacity = 5,
							Id = 1,
							OpenLevel = 1,
							OpenPrice = new DictInt_Int()
							{
								{3, 1}
							},
							State = (int)SlotState.IS_OPENED
						},

						new ActionSlotVO()
						{
							Capacity = 10,
							Id = 2,
							OpenLevel = 1,
							OpenPrice = new DictInt_Int()
							{
								{3, 2}
							},
							CurrentFill = 10,
							State = (int)SlotState.IS_AVAILABLE
						},

						new ActionSlotVO()
						{
							Capacity = 15,
							Id = 3,
							OpenLevel = 1,
							OpenPrice = new DictInt_Int()
							{
								{3, 3}
							},
							State = (int)SlotState.IS_OPENED
						},
						new ActionSlotVO()
						{
							Capacity = 20,
							Id = 4,
							OpenLevel = 1,
							OpenPrice = new DictInt_Int()
							{
								{3, 4}
							},
							State = (int)SlotState.IS_CLOSED
						}
					},
					Id = 3,
					IsPremium = true,
					Lifetime = 5,
					OpenLevel = 1,
					OpenPrice = new DictInt_Int()
					{
						{5, 5}
					},
					Sid = 1000,
				},
			};
		}

		/// <summary>
		/// contentParams is not read here; Initialization(null) always takes the test-data branch.
		/// </summary>
		public override void OpenWindow(int id, Hashtable contentParams = null)
		{
			base.OpenWindow(id, contentParams);
			Initialization(null);
		}

		/// <summary>
		/// The spawned items are destroyed and the handler removed before base.CloseWindow runs.
		/// </summary>
		public override void CloseWindow(bool CascadeClose = false)
		{
			foreach (BearItem bear in bearItems)
			{
				Destroy(bear.gameObject);
			}
			Stock.OnStockUpdate -= onStockUpdate;
			bearItems.Clear();
			base.CloseWindow(CascadeClose);
		}
	}
}
