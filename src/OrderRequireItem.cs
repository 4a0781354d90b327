/*
 * Shows one required material of an order as an icon with a have/need count. If the stock already
 * covers it, a checkmark is shown; otherwise a find button is shown. A press opens a tooltip for
 * the material, and a release within 0.2 seconds counts as a click that searches for the material
 * through FindManager.
 */
using System.Collections;
using System.Collections.Generic;
using GameDataModel;
using UnityEngine;
using Others;

public class OrderRequireItem : MonoBehaviour
{
    public static event System.Action UpdateSelectOrder;
    
    public UILabel countLabel;
    public UISprite checkmarkIcon;
    public GameObject findButton;
    public UI2DSprite outlineSprite;
    public UI2DSprite materialIcon; 

    private bool isPressed;
    
    private int sid;
    private int need;
    private int has;

    public void Initialization(int sid, int need)
    {
        // Both icons are fitted to 65 by 65 and given the same sprite, looked up by material sid.
        SpriteManager.MakeSpritePerfect(materialIcon, 65, 65);
        SpriteManager.MakeSpritePerfect(outlineSprite, 65, 65);
        
        materialIcon.sprite2D = SpriteManager.instance.GetSprite(sid);
        outlineSprite.sprite2D = SpriteManager.instance.GetSprite(sid);
        
        this.sid = sid;
        this.need = need;

        // The stock count is read once here, so the row does not follow later stock changes until
        // Initialization runs again.
        has = Stock.instance.GetMaterialCount(sid);
        
        
        
        if (has >= need)
        {
            // For example, 3 in stock against 5 needed reads "3/5".
            countLabel.text = has + "/" + need;
        }
        else
        {
            countLabel.text = has + "/" + need;
        }

        updateState();
    }

    private void updateState()
    {
        if (has >= need)
        {
            checkmarkIcon.enabled = true;
            findButton.SetActive(false);
        }
        else
        {
            checkmarkIcon.enabled = false;
            countLabel.enabled = true;
            findButton.SetActive(true);
        }
    }

    private void OnPress(bool isDown)
    {
        if (isDown)
        {
            isPressed = true;
            UIWidget widget = materialIcon.gameObject.GetComponent<UIWidget>();
            Vector2 size = new Vector2(widget.width, widget.height);
            ToolTipManager.instance.showTime = 60F;
            ToolTipManager.instance.ShowToolTipBySid(gameObject, sid.ToString(),size,new Vector2(0,1),false,false);
            
            // Stopping by name first restarts the 0.2-second window, so a quick second press does
            // not leave two waits running.
            StopCoroutine("ClickWait");
            StartCoroutine("ClickWait");
        }
        else
        {
            isPressed  = false;
        }
    }

    public void MakeItemOutline()
    {
        if (Stock.instance.CheckMaterial(sid, need)) return;
        // Punches the outline scale by 1.1 over 0.55 seconds with elastic easing, and only when
        // the stock falls short.
        iTween.PunchScale(outlineSprite.gameObject,iTween.Hash("x",1.1f,"y",1.1f,"time", 0.55f, "easetype", iTween.EaseType.easeOutElastic));
        StartCoroutine(onCompleteCallback());        
    }

    public IEnumerator onCompleteCallback()
    {
        yield return new WaitForSeconds(0.6f);
    }

    private IEnumerator ClickWait()
    {
        yield return new WaitForSeconds(0.2f);
        // If the press is still held after 0.2 seconds, it counts as a hold for the tooltip and no
        // search runs.
        if (!isPressed)
        {
            Search();
        }
    }

    public void Search()
    {
        // Returns early when the stock already holds the needed count, so only missing materials
        // start a search.
        if (Stock.instance.CheckMaterial(sid, need)) return;
        Others.FindManager.Find(sid);
    }
}
