/*
 * Spawns floating text in two ways: world-space TextMesh objects built by createTextMesh, which
 * takes color and size from FontText and the font from MaterialManager and draws on the
 * OverUILayer sorting layer, and NGUI labels cloned from PrefabsManager.instance.itemsLoss. Every
 * helper except plain CreateText moves its text, fades it and destroys it after a fixed time,
 * through iTween, NGUI tweens with a timed Destroy, or the fly coroutine. The TextMesh helpers
 * return the GameObject, so callers such as HudTextGenerator can restyle it with SetTextParams.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class HUDText
{
    /// <summary>
    /// Вывести текст на HUD
    /// </summary>
    /// <param name="text">текст</param>
    /// <param name="viewp_pos">позиция, куда вывести, где (0,0) -
    /// левый нижний угол, а (1,1) - правый верхний угол</param>
    /// <param name="waitTime">время ожидания</param>
    public static void PutTextOnScreenFly(string text, Vector3 viewp_pos, float waitTime)
    {
        // создаем простой текст
        TextMesh textMesh = createTextMesh(99, Camera.main.transform);

        // задаем его содержание
        textMesh.text = text;

        // задаем позицию
        textMesh.transform.position = Camera.main.ViewportToWorldPoint(viewp_pos);

        // The text is parented to the main camera, so it keeps its spot on screen while the camera
        // moves.
        EmptyMonoBehaivour emptyMono = textMesh.gameObject.AddComponent<EmptyMonoBehaivour>();
        // A static class cannot run coroutines, so a component added to the text hosts fly;
        // destroying the text object also ends the coroutine.
        emptyMono.StartCoroutine(fly(textMesh.transform, waitTime));
    }

    /// <summary>
    /// Places the text at a fixed local offset of (-0.1, 0.2) from the parent, or from the world
    /// origin when parent is null, and adds no animation or timed destroy.
    /// </summary>
    public static GameObject CreateText(string text, int sortingOrder, Transform parent = null)
    {
        // создаем простой текст
        TextMesh textMesh = createTextMesh(sortingOrder, parent);

        // задаем его содержание
        textMesh.text = text;

        // задаем позицию
        textMesh.transform.localPosition = new Vector3(-0.1f, 0.2f, 0);
        return textMesh.gameObject;

    }

    public static GameObject CreateTextUnparent(string text, int sortingOrder, Vector3 localOffset, Transform parent = null, bool moveUp = true)
    {
        // создаем простой текст
        GameObject textGO = CreateText(text, sortingOrder, parent);

        // The offset is added in the parent's space before detaching, so the parent's scale and
        // rotation apply to it.
        textGO.transform.localPosition += localOffset;

        // Setting transform.parent keeps the world position, so the text stays where it appeared
        // but no longer follows the target.
        textGO.transform.parent = null;
        
        Vector3 scale = textGO.transform.localScale;
        // createTextMesh may have set x to -1 to cancel a mirrored parent; a positive x keeps the
        // detached glyphs reading left to right.
        scale.x = Mathf.Abs(scale.x);
        textGO.transform.localScale = scale;
        
        float offsetMove = moveUp ? 0.5f : -0.5f;
        // Moves 0.5 up, or 0.5 down when moveUp is false, over 1.2 s while fading to transparent
        // white over 1.5 s.
        iTween.MoveTo(
            textGO,
            iTween.Hash(
                "islocal", true,
                "y", textGO.transform.localPosition.y + offsetMove,
                "movetopath", true,
                "time", 1.2f,
                "easetype", iTween.EaseType.easeInOutSine
                ));
        iTween.ColorTo(
            textGO,
            iTween.Hash(
                "color", new Color(1, 1, 1, 0),
                "time", 1.5f,
                "easetype", iTween.EaseType.easeInOutSine
                ));
        
        // Destroyed at 1.2 s, when the move finishes.
        UnityEngine.Object.Destroy(textGO, 1.2f);

        return textGO;
    }

    public static void SetTextParams(GameObject text, Color col, float characterSize)
    {
        // A null object is ignored; a non-null one must carry a TextMesh.
        if (text != null)
        {
            TextMesh textMesh = text.GetComponent<TextMesh>();
            textMesh.color = col;
            textMesh.characterSize = characterSize;
        }
    }
    

    public static void AttachSprite(GameObject text, int spriteSid, Vector3 spriteScale)
    {
        text.GetComponent<TextMesh>().anchor = TextAnchor.MiddleLeft;

        GameObject spriteObject = new GameObject();
        spriteObject.transform.parent = text.transform;
        spriteObject.transform.localPosition = new Vector3(0.45f, 0.03f, 0);
        spriteObject.transform.localEulerAngles = Vector3.zero;
        spriteObject.transform.localScale = spriteScale;

        SpriteRenderer sprRenderer = spriteObject.AddComponent<SpriteRenderer>();
        // The shared falling-sprite material is used only when MaterialManager has one; otherwise
        // the renderer keeps its default.
        if(MaterialManager.instance.fallingSpriteMaterial != null)
        {
            sprRenderer.sharedMaterial = MaterialManager.instance.fallingSpriteMaterial;
        }
        sprRenderer.sprite = SpriteManager.instance.GetSprite(spriteSid);
        sprRenderer.sortingLayerName = "OverUILayer";
        // Order 32000 on OverUILayer draws the sprite above the text, whose order is the caller's
        // value plus 5.
        sprRenderer.sortingOrder = 32000;

        iTween.ColorTo(
            spriteObject,
            iTween.Hash(
                "color", new Color(1, 1, 1, 0),
                "time", 1.5f,
                "easetype", iTween.EaseType.easeInOutSine
                ));
    }

    /// <summary>
    /// Создание объекта, который летит в заданную позицию
    /// </summary>
    /// <param name="trans">трансформация, которую нужно задать объекту</param>
    static IEnumerator fly(Transform trans, float waitTime)
    {
        yield return new WaitForSeconds(waitTime);

        float t = 0.0f;
        Renderer rend = trans.gameObject.GetComponent<Renderer>();
        // Reading rend.material gives this renderer its own material copy, so the fade does not
        // change the font's shared material.
        Color col = rend.material.color;
        // After waitTime, rises one local unit per second for 2 s and loses a third of its alpha
        // per second, so white text ends near alpha 0.33 before it is destroyed.
        while (t < 2.0f)
        {
            Vector3 pos = trans.localPosition;
            pos.y += Time.deltaTime;
            // задаем позицию
            trans.localPosition = pos;
            t += Time.deltaTime;
            col.a -= Time.deltaTime / 3;
            rend.material.color = col;
            yield return null;
        }

        UnityEngine.Object.Destroy(trans.gameObject);
    }
    
    /// <summary>
    /// Создание объекта
    /// </summary>
    static TextMesh createTextMesh(int sortingOrder, Transform parent = null)
    {
        // создаем игровой объект с текстом
        GameObject textObj = new GameObject("Text");
        textObj.transform.parent = parent; // объект со текстом привязывается как дочерний
        Vector3 scale = Vector3.one;

        if (parent != null) {
			// A parent with negative x scale would mirror the text, so x is set to -1 to cancel
			// it.
			scale.x = (parent.localScale.x < 0) ? -1 : 1;
        }

        textObj.transform.localScale = scale;
        textObj.AddComponent<TextMesh>(); // привязываем к объекту компонент TextMesh

        // задаем вращение текстa
        textObj.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));

        TextMesh textMesh = textObj.GetComponent<TextMesh>();
        
        // обратите внимание, к каждому тексту подсоединён компонент TextMesh
        // он отвечает за текст (и его свойства)
        
        // задаем размер текста
        textMesh.characterSize = 0.04f;  // чем меньше число, тем меньше текст
        
        // задаем цвет
        textMesh.color = FontText.instance.color;
        
        // задаем размер шрифта
        textMesh.fontSize = FontText.instance.fontSize;
        
        // задаем собственно шрифт 
        textMesh.font = MaterialManager.instance.mainFont;
                
        // что бы текст был виден, понадобиться задать ему материал, который тоже берётся из шрифта
        var renderer = textMesh.GetComponent<Renderer>();
        // A TextMesh needs its font's material to draw the glyph texture.
        renderer.sharedMaterial = textMesh.font.material;
        renderer.sortingLayerName = "OverUILayer";
        // Drawn 5 above the requested order, so text made with a sprite's order n appears above
        // that sprite.
        renderer.sortingOrder = sortingOrder + 5;

        return textMesh;
    }
        
    public static void PutTextOnGUIFly(string text, Transform parent, Vector3 posOnRoot, Color32 textColor, Color32 textBorderColor, int depth = 0)
    {
        GameObject textGO = NGUITools.AddChild(parent.gameObject, PrefabsManager.instance.itemsLoss);
        UILabel label = textGO.GetComponent<UILabel>();
        label.text = text;
        label.depth = depth;
        textGO.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
    
        // Placed by world position, then tweened in local space 70 units down over 2 s while
        // fading to the text color at alpha 0.
        textGO.transform.position = posOnRoot;

        label.color = textColor;
        label.effectColor = textBorderColor;

        Color tweenCol = textColor;
        tweenCol.a = 0;

        TweenPosition.Begin(textGO, 2, new Vector3(textGO.transform.localPosition.x, textGO.transform.localPosition.y - 70, 0));
        TweenColor.Begin(textGO, 2, tweenCol );

        // Destroyed at 2.5 s, after both 2 s tweens have ended.
        UnityEngine.Object.Destroy (textGO, 2.5f);
    }

    /// <summary>
    /// Must be started with StartCoroutine; after waitTime it makes a white label with no outline
    /// effect that rises 70 units and fades, the reverse of PutTextOnGUIFly's drop.
    /// </summary>
    public static System.Collections.IEnumerator PutTextOnGUIFlyUp(string text, Transform parent, Vector3 posOnRoot, float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        GameObject textGO = NGUITools.AddChild(parent.gameObject, PrefabsManager.instance.itemsLoss);
        UILabel label = textGO.GetComponent<UILabel>();
        label.text = text;
        label.color = Color.white;
        label.effectStyle = UILabel.Effect.None;
        textGO.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

        textGO.transform.position = posOnRoot;
        
        Color tweenCol = label.color;
        tweenCol.a = 0;

        TweenPosition.Begin(textGO, 2, new Vector3(textGO.transform.localPosition.x, textGO.transform.localPosition.y + 70, 0));
        TweenColor.Begin(textGO, 2, tweenCol);

        UnityEngine.Object.Destroy(textGO, 2.5f);
    }
}
