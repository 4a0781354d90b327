/*
 * Pages an animal grid through a scrolling pool of containers, keeping the current page index and
 * total page count in step with scrolls. Each scroll moves the index by one, updates the arrows
 * and raises PageItemsRequired so a listener can supply that page's animals. Before raising it,
 * the pool rebinds to whatever container is current, so AnimalChoosen from the visible container
 * is relayed upward. Initialize must run to set the page count, because with a count of 0 no page
 * is ever requested.
 */
using System;
using UnityEngine;

public class AnimalGridUIContainersPool : UIContainersPoolHighlightable
{
  public event Action<int> PageItemsRequired;
  public event Action<AnimalDTO> AnimalChoosen;

  [SerializeField]
  private GameObject previousArrow;
  [SerializeField]
  private GameObject nextArrow;

  [SerializeField]
  private UILabel pagination;

  private int _currentPage = 0;
  private int _totalPagesCount = 0;

  private AnimalItemsContainer _currentAnimalItemsContainer;

  private void OnEnable()
  {
    Scroll += UpdateCurrentPage;

    base.OnEnable();
    // Throws InvalidCastException if the pool's current container is not an AnimalItemsContainer.
    SmartSubscribeOnContainers();
  }

  private void OnDisable()
  {
    Scroll -= UpdateCurrentPage;

    base.OnDisable();
    // Assumes OnEnable already bound a container; otherwise this dereferences null.
    _currentAnimalItemsContainer.AnimalChoosen -= OnAnimalChoosen;
  }

  public void Initialize(int currentPage, int totalPagesCount)
  {
    _currentPage = currentPage;
    _totalPagesCount = totalPagesCount;

    SetPaginationValue();
    CheckArrows();
    FirePageItemsRequired();
  }

  public void ChooseAnimal(int sid)
  {
    _currentAnimalItemsContainer.ChooseAnimal(sid);
  }

  private void SetPaginationValue()
  {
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
    // Example with 3 pages: page 0 hides the previous arrow, page 2 hides the next arrow, and a
    // single page hides both.
    bool enableStatus1 = _currentPage == 0;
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

    SetPaginationValue();
    CheckArrows();
    FirePageItemsRequired();
  }

  private void FirePageItemsRequired()
  {
    CustomLogger.DebugLogger.Log(null, _currentPage);
    // Pages outside 0 to count minus 1 are not requested, which also covers the state before
    // Initialize, when the count is 0.
    if (PageItemsRequired != null
      && _currentPage >= 0
      && _currentPage < _totalPagesCount)
    {
      SmartSubscribeOnContainers();
      PageItemsRequired(_currentPage);
    }
  }

  private void SmartSubscribeOnContainers()
  {
    // The old container is unhooked first, so rebinding to the same container never doubles the
    // handler.
    if (_currentAnimalItemsContainer != null)
      _currentAnimalItemsContainer.AnimalChoosen -= OnAnimalChoosen;

    _currentAnimalItemsContainer = _currentContainer as AnimalItemsContainer;

    if (_currentAnimalItemsContainer == null)
      throw new InvalidCastException("Cannot convert _current container to AnimalitemsContainer");

    _currentAnimalItemsContainer.AnimalChoosen += OnAnimalChoosen;
  }

  private void OnAnimalChoosen(AnimalDTO animalData)
  {
    if (AnimalChoosen != null)
      AnimalChoosen(animalData);
  }
}
