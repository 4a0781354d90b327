/*
 * Holds the six animal cells of one grid page, fills them from a data list and sets the unused
 * cells to their empty state. It keeps one chosen cell: when a cell reports a choice, every other
 * cell is un-chosen before the event is passed on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class AnimalItemsContainer : UIContainerHighlightable
{
  public event Action<AnimalDTO> AnimalChoosen;

  [SerializeField]
  private List<AnimalItem> items;

  public override int ItemsPerContainer
  {
    get { return 6; }
  }

  private void OnEnable()
  {
    foreach (var item in items)
    {
      item.AnimalChoosen += OnAnimalChoose;
    }
  }

  private void OnDisable()
  {
    foreach (var item in items)
    {
      item.AnimalChoosen -= OnAnimalChoose;
    }
  }

  public override void Initialize(List<UIContainerInitData> data)
  {
    if (data == null)
      throw new ArgumentNullException("ShopWindowItemsContainer! itemsData is null");

    // Cast throws InvalidCastException if any entry is not an AnimalDTO.
    var animals = data.Cast<AnimalDTO>().ToArray();

    // Example with 4 entries: cells 0 to 3 are filled and cells 5 and 4 are emptied. More entries
    // than cells would index past the list.
    for (var i = 0; i < data.Count; i++)
    {
      items[i].Initialize(animals[i]);
    }
    for (var i = ItemsPerContainer - 1; i >= data.Count; i--)
    {
      items[i].SetEmptyState();
    }
  }

  public override bool ContainsItem(int sid)
  {
    var exists = items.Exists(item => item.Sid == sid);
    return exists;
  }

  public override void HightlightItem(int sid)
  {
    var highlightedAnimal = items.First(item => item.Sid == sid);

    if (highlightedAnimal == null)
      throw new ArgumentException("Current container doesn`t contains item with such SID. Your item sid: " + sid);

    highlightedAnimal.Highlight();
  }

  public void ChooseAnimal(int sid)
  {
    // An unknown sid is ignored.
    if (items.Exists(item => item.Sid == sid))
    {
      var animal = items.First(item => item.Sid == sid);
      animal.ChangeChoosenStatus(true);
    }     
  }

  private void OnAnimalChoose(AnimalDTO animalData)
  {
    foreach (var item in items)
    {
      // Locked cells keep their glow here, because ChangeChoosenStatus returns early for them.
      if (item.Sid != animalData.Sid)
        item.ChangeChoosenStatus(false);
    }

    if (AnimalChoosen != null)
      AnimalChoosen(animalData);
  }
}
