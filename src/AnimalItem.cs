/*
 * One cell of the animal grid, showing an animal's name, icon, price and required level, or an
 * empty placeholder. Initialize stores the DTO, clears the glow and choice, and then locks the
 * cell while the user's level is below RequiredLevel. Choosing an unlocked cell lights its glow
 * and raises AnimalChoosen with the DTO, which the container uses to clear the other cells.
 */
using System;
using UnityEngine;

public class AnimalItem : MonoBehaviour
{
  [SerializeField]
  private GameObject activeState;
  [SerializeField]
  private GameObject emptyState;

  [SerializeField]
  private UILabel name;
  [SerializeField]
  private UI2DSprite animalIco;
  [SerializeField]
  private UILabel requiredLabel;
  [SerializeField]
  private UILabel chooseLabel;
  [SerializeField]
  private GameObject chooseBtn;
  [SerializeField]
  private UISprite chooseBtnSprite;
  [SerializeField]
  private UILabel needLevel;
  [SerializeField]
  private GameObject botoomLabels;

  [SerializeField]
  private GameObject glow;

  [ReadOnlyInInspectorAttribute]
  [SerializeField]
  private int sid;
  /// <summary>
  /// Returns -1 for an empty cell, so lookups by sid skip it.
  /// </summary>
  public int Sid
  {
    get { return _data == null ? -1 : _data.Sid; }
  }

  private AnimalDTO _data;

  public event Action<AnimalDTO> AnimalChoosen;

  public void Initialize(AnimalDTO data)
  {
    if (data == null)
      throw new NullReferenceException("AnimalItem! data is null");

    ChangeState(true);
    ChangeChoosenStatus(false);
    NGUITools.SetActive(glow, false);

    _data = data;
    // Copies the sid into the serialized field so it can be seen in the inspector.
    sid = Sid;

    name.text = data.Name;
    animalIco.sprite2D = data.Ico;
    requiredLabel.text = data.Price.ToString();
    chooseLabel.text = Lang.localeDictionary["flash:1382952379978"];
    needLevel.text = Locale.Concat("flash:1382952380085", new string[] { _data.RequiredLevel.ToString() });
   

    CheckOpenAnimalByLevel()       
    ;
  }

  public void SetEmptyState()
  {
    // Clearing the data makes Sid return -1 and makes this cell's later level checks pass.
    _data = null;
    ChangeState(false);
  }

  public void Highlight()
  {
    NGUITools.SetActive(glow, true);
    iTween.PunchScale(glow, new Vector3(0.15f, 0.15f, 0.15f), 1.5f);
  }

  public void Choose()
  {
    ChangeChoosenStatus(true);
  }

  /// <summary>
  /// A locked cell returns early, so its glow is left as it is and no event is raised. Passing
  /// false only hides the glow, and passing true also raises AnimalChoosen.
  /// </summary>
  public void ChangeChoosenStatus(bool isChosen)
  {
     // Verify needed level are used or not
      if (_data != null && UserManager.instance.userLevel < _data.RequiredLevel)
          return;

      NGUITools.SetActive(glow, isChosen);

      if (!isChosen)
        return;   

      if (AnimalChoosen != null)
      AnimalChoosen(_data);  

  }

  private void ChangeState(bool isActive)
  {
    NGUITools.SetActive(activeState, isActive);
    NGUITools.SetActive(emptyState, !isActive);
  }


  /// <summary>
  /// Needs _data to be set, because it is only reached from Initialize after the DTO is stored.
  /// </summary>
  public void CheckOpenAnimalByLevel()
  {
      // Example: with user level 5 and RequiredLevel 7, the bottom labels and the choose button
      // are hidden, the need-level label is shown and the icon gets the first tint.
      NGUITools.SetActive(botoomLabels, UserManager.instance.userLevel >= _data.RequiredLevel);
      NGUITools.SetActive(needLevel.gameObject, UserManager.instance.userLevel < _data.RequiredLevel);
      NGUITools.SetActive(chooseBtn.gameObject, UserManager.instance.userLevel >= _data.RequiredLevel, false);

      animalIco.color = UserManager.instance.userLevel < _data.RequiredLevel ? Colors.HexToColor("FFFFFF64") : Colors.HexToColor("FFFFFFFF");

  }
}
