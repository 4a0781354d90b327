/*
 * One dialog bubble. Initialize fills its view from a DialogItemDTO, looking the text up in the
 * localization dictionary. The Go methods tween the bubble in local space to one of four
 * serialized y positions while keeping the fixed xPosition. tweens needs at least four entries: 0
 * bottom, 1 top, 2 out of window, 3 center.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DialogItemComponent : MonoBehaviour
{
    [SerializeField]
    private DialogItemView view;
    [SerializeField]
    private List<PositionAndTime> tweens;
    [SerializeField]
    private float xPosition = default;
    
    public void Initialize(DialogItemDTO dialogItemData)
    {
        if (dialogItemData == null)
        {
            throw new ArgumentNullException("DialogItemComponent! DialogItemData is null");
        }
        
        view.SetCharacterIco(dialogItemData.CharacterSpriteName);
        // DialogText holds a locale key, not display text, so a key missing from
        // Lang.localeDictionary throws here.
        view.SetDialogText(Lang.localeDictionary[dialogItemData.DialogText]);
        view.SetCharacterName(dialogItemData.CharacterName);
    }

    public void GoToScreenBottom()
    {
        iTween.MoveTo(gameObject, iTween.Hash("y", tweens[0].position, "x", xPosition, "time",tweens[0].time, "islocal", true));
    }

    public void GoToScreenTop()
    {
        iTween.MoveTo(gameObject, iTween.Hash("y", tweens[1].position, "x", xPosition, "time", tweens[1].time, "islocal", true));
    }

    public void GoOutOfWindow()
    {
        // On completion iTween calls DestroySelf on this object, so a bubble that leaves the
        // window removes itself.
        iTween.MoveTo(gameObject, iTween.Hash("y", tweens[2].position, "x", xPosition, "time", tweens[2].time, "islocal", true, "oncomplete", "DestroySelf"));
    }

    public void GoToCenter()
    {
        iTween.MoveTo(gameObject, iTween.Hash("y", tweens[3].position, "x", xPosition, "time", tweens[3].time, "islocal", true));
    }

    void DestroySelf()
    {
        NGUITools.Destroy(gameObject);
    }

}
