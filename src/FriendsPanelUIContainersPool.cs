/*
 * Pages the friends panel through a scrolling pool of containers, keeping the page index and total
 * in step with scrolls and toggling the arrows. After each page change it rebinds to the current
 * container and raises PageItemsRequired for in-range pages, and it passes on the container's
 * EnergyTaken and EnergyReturnRequired. Button enabling and resets apply only to the container
 * bound at the last rebind. Initialize must set the page count before any page is requested.
 */
using System;
using UnityEngine;

public class FriendsPanelUIContainersPool : UIContainersPool
{
  public event Action<int> PageItemsRequired;
  public event Action<FriendItem, int> EnergyTaken;
  public event Action<FriendItem, int> EnergyReturnRequired;

  [SerializeField]
  private GameObject previousArrow;
  [SerializeField]
  private GameObject nextArrow;

  private int _currentPage = 0;
  private int _totalPagesCount = 0;

  private FriendsItemContainer _currentFriendsContainer;

  private void OnEnable()
  {
    Scroll += UpdateCurrentPage;

    base.OnEnable();
    // Throws InvalidCastException if the current container is not a FriendsItemContainer.
    SmartSubscribeOnContainers();
  }

  private void OnDisable()
  {
    Scroll -= UpdateCurrentPage;

    base.OnDisable();
    // Assumes OnEnable already bound a container.
    _currentFriendsContainer.EnergyTaken -= OnEnergyTaken;
    _currentFriendsContainer.EnergyReturnRequired -= OnEnergyRequired;
  }

  public void Initialize(int currentPage, int totalPagesCount)
  {
    _currentPage = currentPage;
    _totalPagesCount = totalPagesCount;

    CheckArrows();
    FirePageItemsRequired();
  }

  public void ChangeFriendsButtonStatus(bool isActive)
  {
    // Reaches only the bound container; the view applies this again after each friends page is
    // loaded.
    _currentFriendsContainer.ChangeFriendsButtonStatus(isActive);
  }

  public void ResetState()
  {
    _currentFriendsContainer.ResetButtons();
  }

  public void ScrollNext()
  {
    ScrollPool(SharpScroll.ScrollDirection.Next);
  }

  public void ScrollPrevious()
  {
    ScrollPool(SharpScroll.ScrollDirection.Previous);
  }

  private void CheckArrows()
  {
    bool enableStatus1 = _currentPage == 0;
    // Example with 3 pages: page 0 hides the previous arrow, page 2 hides the next arrow, and a
    // single page hides both.
    bool enableStatus2 = _currentPage == _totalPagesCount - 1;

    NGUITools.SetActive(previousArrow, !enableStatus1);
    NGUITools.SetActive(nextArrow, !enableStatus2);
  }

  private void UpdateCurrentPage(SharpScroll.ScrollDirection direction)
  {
    // Any direction other than Next counts as a step back.
    if (direction == SharpScroll.ScrollDirection.Next)
      _currentPage++;
    else
      _currentPage--;

    CheckArrows();
    FirePageItemsRequired();
  }

  private void FirePageItemsRequired()
  {
    // Rebinding comes before the range check here, so it runs even when no page is requested.
    SmartSubscribeOnContainers();
    CustomLogger.DebugLogger.Log(null, _currentPage);
    if (PageItemsRequired != null
      && _currentPage >= 0
      && _currentPage < _totalPagesCount)
    {
      PageItemsRequired(_currentPage);
    }
  }

  private void SmartSubscribeOnContainers()
  {
    // The old container is unhooked first, so the handlers are never attached twice.
    if (_currentFriendsContainer != null)
    {
      _currentFriendsContainer.EnergyTaken -= OnEnergyTaken;
      _currentFriendsContainer.EnergyReturnRequired -= OnEnergyRequired;
    }

    _currentFriendsContainer = _currentContainer as FriendsItemContainer;

    if (_currentFriendsContainer == null)
      throw new InvalidCastException("Cannot convert _current container to FriendsItemContainer");

    _currentFriendsContainer.EnergyTaken += OnEnergyTaken;
    _currentFriendsContainer.EnergyReturnRequired += OnEnergyRequired;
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
