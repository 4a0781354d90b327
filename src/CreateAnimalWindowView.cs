/*
 * Wires the animal grid pool, the animal info panel and the friends panel pool into one window.
 * Page requests from both pools come out as AnimalGridPageRequired and FriendsPanelPageRequired,
 * and an outside caller answers them through InitializeAnimalGrid and InitializeFriendsPanel. The
 * view keeps the chosen animal's sid, the highlighted sid and whether the energy bar is full.
 * Choosing a new animal loads it into the info panel and resets the friend buttons. Energy that
 * friends give or take back is passed to the info panel's bar. A full bar turns off the friends'
 * take buttons.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CreateAnimalWindowView : MonoBehaviour
{
  public event Action<int> AnimalGridPageRequired;
  public event Action<int> FriendsPanelPageRequired;

  /// <summary>
  /// The caller uses these page sizes to slice the data it sends back for each page.
  /// </summary>
  public int ItemsPerAnimalGridPage
  {
    get { return animalItemsContainer.ItemsPerContainer; }
  }

  public int ItemsPerFriendsPanelPage
  {
    get { return friendsPanel.ItemsPerContainer; }
  }

  [SerializeField]
  private UILabel title;

  [SerializeField]
  private UILabel hintLabe;

  [SerializeField]
  private AnimalGridUIContainersPool animalItemsContainer;

  [SerializeField]
  private AnimalInfo animalInfo;

  [SerializeField]
  private FriendsPanelUIContainersPool friendsPanel;

  private int _choosenAnimal;
  private int _higlightedAnimal;

  private bool _isBarFilled = false;

  private void Start()
  {
    SetLocalees();
  }

  private void SetLocalees()
  {
    title.text = Lang.localeDictionary["flash:1531324913160"];
    hintLabe.text = Lang.localeDictionary["flash:1531324935086"];
  }

  private void OnEnable()
  {
    animalInfo.EnergyBarFilled += OnEnergyBarFilled;

    animalItemsContainer.PageItemsRequired += OnAnimalGridPageRequired;
    animalItemsContainer.AnimalChoosen += OnAnmalChoosen;

    friendsPanel.PageItemsRequired += OnFriendsPanelPageRequired;
    friendsPanel.EnergyTaken += OnFriendEnergyTaken;
    friendsPanel.EnergyReturnRequired += OnFriendEnergyReturnRequired;
  }

  private void OnDisable()
  {
    animalInfo.EnergyBarFilled -= OnEnergyBarFilled;

    animalItemsContainer.PageItemsRequired -= OnAnimalGridPageRequired;
    animalItemsContainer.AnimalChoosen -= OnAnmalChoosen;

    friendsPanel.PageItemsRequired -= OnFriendsPanelPageRequired;
    friendsPanel.EnergyTaken -= OnFriendEnergyTaken;
    friendsPanel.EnergyReturnRequired -= OnFriendEnergyReturnRequired;

    // Sid 0 marks "nothing chosen", so after reopening, the first choice always counts as new.
    _choosenAnimal = 0;
    _higlightedAnimal = 0;
    _isBarFilled = false;
  }

  public void Initialize(int currentAnimalgridPage, int animalGridPagesCount, int friendsPanelPagesCount)
  {
    // The friends panel always starts at page 0. The direct handler call raises the page request
    // itself, as well as any request raised by the pool's Initialize.
    friendsPanel.Initialize(0, friendsPanelPagesCount);
    OnFriendsPanelPageRequired(0);

    animalItemsContainer.Initialize(currentAnimalgridPage, animalGridPagesCount);
    OnAnimalGridPageRequired(currentAnimalgridPage);
  }

  public void ChooseAnimal(int sid)
  {
    animalItemsContainer.ChooseAnimal(sid);
  }

  public void InitializeAnimalGrid(List<UIContainerInitData>[] animalGridData)
  {
    // Expects at least three lists, passed in order as the pool's three containers; fewer than
    // three throws IndexOutOfRangeException.
    animalItemsContainer.InitializeContainers(animalGridData[0], animalGridData[1], animalGridData[2]);
    // Highlights the remembered choice again after each grid page is loaded.
    HiglightAninmalItem(_choosenAnimal);
  }

  public void InitializeFriendsPanel(List<UIContainerInitData>[] friendsPanleData)
  {
    friendsPanel.InitializeContainers(friendsPanleData[0], friendsPanleData[1], friendsPanleData[2]);
    // Newly loaded friend buttons take the bar's current state: they are disabled while the bar is
    // full.
    friendsPanel.ChangeFriendsButtonStatus(!_isBarFilled);
  }

  public void HiglightAninmalItem(int sid)
  {
    _higlightedAnimal = sid;
    animalItemsContainer.HighlightItem(sid);
  }


  private void OnAnimalGridPageRequired(int pageNum)
  {
    if (AnimalGridPageRequired != null)
      AnimalGridPageRequired(pageNum);
  }

  private void OnFriendsPanelPageRequired(int pageNum)
  {
    if (FriendsPanelPageRequired != null)
      FriendsPanelPageRequired(pageNum);
  }

  private void OnAnmalChoosen(AnimalDTO animalData)
  {
    // Choosing the same animal again only plays the bar arrow animation and does not reset the
    // info panel or the friends.
    if (animalData.Sid == _choosenAnimal)
    {
      animalInfo.PlayBarArrowAnim();
      return;
    }

    _choosenAnimal = animalData.Sid;
    animalInfo.Initialize(animalData);

    // A new animal sends every friend button back to its take or reload state.
    friendsPanel.ResetState();
  }

  private void OnFriendEnergyTaken(FriendItem friendItem, int energyCount)
  {
    animalInfo.AddEnergyToEnergyBar(friendItem, energyCount);
  }

  private void OnFriendEnergyReturnRequired(FriendItem friendItem, int energyCount)
  {
    animalInfo.RemoveEnergyFromEnergyBar(friendItem, energyCount);
  }

  private void OnEnergyBarFilled(bool isFilled)
  {
    // Repeated reports of the same state are ignored, so the buttons change only when the state
    // changes.
    if (_isBarFilled == isFilled)
      return;

    _isBarFilled = isFilled;
    friendsPanel.ChangeFriendsButtonStatus(!isFilled);
  }
}
