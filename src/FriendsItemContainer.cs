/*
 * Holds the four friend cells of one panel page, fills them from FriendDTO data and empties the
 * unused cells. Energy events from any cell are passed on with the item and amount. Button
 * enabling and resets are applied to every cell, including empty ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FriendsItemContainer : UIContainer
{
  public event Action<FriendItem, int> EnergyTaken;
  public event Action<FriendItem, int> EnergyReturnRequired;

  [SerializeField]
  private List<FriendItem> items;

  public override int ItemsPerContainer
  {
    get { return 4; }
  }

  private void OnEnable()
  {
    foreach (var item in items)
    {
      item.EnergyTaken += OnEnergyTaken;
      item.EnergyReturnRequired += OnEnergyRequired;
    }
  }

  private void OnDisable()
  {
    foreach (var item in items)
    {
      item.EnergyTaken -= OnEnergyTaken;
      item.EnergyReturnRequired -= OnEnergyRequired;
    }
  }

  public override void Initialize(List<UIContainerInitData> itemsData)
  {
    if (itemsData == null)
      throw new ArgumentNullException("ShopWindowItemsContainer! itemsData is null");

    // Cast throws InvalidCastException if any entry is not a FriendDTO.
    var friends = itemsData.Cast<FriendDTO>().ToArray();

    for (var i = 0; i < itemsData.Count; i++)
    {
      items[i].Initialize(friends[i]);
    }
    // Example with 2 entries: cells 0 and 1 are filled, then cells 3 and 2 are emptied.
    for (var i = ItemsPerContainer - 1; i >= itemsData.Count; i--)
    {
      items[i].SetEmptyState();
    }
  }

  /// <summary>
  /// Disabling the buttons here does not hide them; ResetButtons and the cells' own state decide
  /// what is shown.
  /// </summary>
  public void ChangeFriendsButtonStatus(bool isActive)
  {
    foreach (var item in items)
    {
      item.EnableTakeBtn(isActive);
    }
  }

  public void ResetButtons()
  {
    foreach (var item in items)
    {
      item.ResetStatus();
    }
  }


  private void OnEnergyTaken(FriendItem friendItem, int energyCount)
  {
    if (EnergyTaken != null)
      EnergyTaken(friendItem, energyCount);
  }

  private void OnEnergyRequired(FriendItem friendItem, int energyCount)
  {
    if (EnergyReturnRequired != null)
      EnergyReturnRequired(friendItem, energyCount);
  }
}
