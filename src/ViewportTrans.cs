/*
 * Fades an object's sprites when it sits near the bottom of the screen while the camera can still
 * move down, and restores them otherwise or during the teaching phase. While the object is
 * visible, a coroutine runs checkViewPort every 0.2 seconds. That check starts toAlpha or
 * fromAlpha by name so that each can stop the other. toAlpha also turns off the colliders at
 * minimum alpha unless the Replace component is enabled, and fromAlpha turns them back on. The
 * first renderer's alpha stands for the state of all of them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Настройка видимости объекта не в центральной части камеры (но в области видимости) при возможности внутриигрового перемещения.
/// </summary>
public class ViewportTrans : MonoBehaviour
{
    /// <summary>
    /// Holds the renderers on this object and its children; every alpha change is applied to all of
    /// them.
    /// </summary>
    List<SpriteRenderer> rends;
    public Collider[] p_col;

    private Replace replace;

    //внизу 5% прозрачность
    float yOffset = 0.05f;
    //максимальная прозрачность
    float minAlpha = 0.3f;
    //скорость изменения
    float alphaSpeed = 2f;

    void Awake()
    {
        rends = new List<SpriteRenderer>(5);
        SpriteRenderer r = GetComponent<SpriteRenderer>();
        if (r != null)
        {
            rends.Add(r);
        }
        SpriteRenderer[] r_children = GetComponentsInChildren<SpriteRenderer>();
        if (r_children != null)
        {
            foreach (SpriteRenderer rC in r_children)
            {
                rends.Add(rC);
            }
        }
        p_col = GetComponentsInChildren<Collider>();

        replace = GetComponent<Replace>();

        if (rends.Count == 0)
        {
            // At least one SpriteRenderer is required because every check reads rends[0].
            throw new System.Exception("ViewportTrans: can't find \"SpriteRenderer\" component");
        }
    }

    void checkViewPort()
    {
        if (WorldManager.instance.IsTeachPhase)
        {//во время обучения делаем все объекты непрозрачными
            float prevAlpha = rends[0].color.a;
            if (prevAlpha >= 1)
            {
                return;
            }
            StopCoroutine("toAlpha");
            StartCoroutine("fromAlpha");
        }
        else
        {
            var m_Camera = Camera.main;
            // Viewport y runs from 0 at the bottom to 1 at the top, so the test is true when the
            // sprite's lowest bound is in the bottom 5% of the view.
            Vector3 _point = m_Camera.WorldToViewportPoint(rends[0].bounds.min);
            if (_point.y < yOffset)
            {
                Transform _t = m_Camera.transform;
                // When the camera is within 1 unit of its lower edge, the object is restored
                // rather than faded.
                float lastBound = _t.gameObject.GetComponent<CameraControl>().edge.EdgeYmin + 1;
                if (_t.position.y > lastBound)
                {
                    float prevAlpha = rends[0].color.a;
                    // A fade-out starts only from full opacity, so a running fade-in finishes
                    // first and a fade-out is not restarted on each 0.2-second check.
                    if (prevAlpha < 1)
                    {
                        return;
                    }
                    StopCoroutine("fromAlpha");
                    StartCoroutine("toAlpha");
                }
                else
                {
                    float prevAlpha = rends[0].color.a;
                    if (prevAlpha >= 1)
                    {
                        return;
                    }
                    StopCoroutine("toAlpha");
                    StartCoroutine("fromAlpha");
                }
            }
            else
            {
                float prevAlpha = rends[0].color.a;
                if (prevAlpha >= 1)
                {
                    return;
                }
                StopCoroutine("toAlpha");
                StartCoroutine("fromAlpha");
            }
        }

    }
    IEnumerator check()
    {
        while (true)
        {
            checkViewPort();
            yield return new WaitForSeconds(.2f);
        }
    }

    void setAlphaAll(IEnumerable<SpriteRenderer> rs, float alpha)
    {
        foreach (var r in rs)
        {
            Color _c = r.color;
            _c.a = alpha;
            r.color = _c;
        }
    }
    IEnumerator toAlpha()
    {

        float a = rends[0].color.a;
        while (a > minAlpha)
        {
            // At a speed of 2 per second, going from 1 to 0.3 takes about 0.35 seconds; the final
            // set after the loop clamps any overshoot to exactly minAlpha.
            a -= Time.deltaTime * alphaSpeed;
            setAlphaAll(rends, a);
            yield return null;
        }
        setAlphaAll(rends, minAlpha);
        if (!replace.enabled)
        {
            if (p_col.Length > 0)
            {
                foreach (Collider c in p_col)
                {
                    c.enabled = false;
                }
            }
        }
    }
    IEnumerator fromAlpha()
    {
        float a = rends[0].color.a;
        while (a < 1)
        {
            a += Time.deltaTime * alphaSpeed;
            setAlphaAll(rends, a);
            yield return null;
        }
        setAlphaAll(rends, 1);
        if (p_col.Length > 0)
        {
            foreach (Collider c in p_col)
            {
                c.enabled = true;
            }
        }

    }
    void OnBecameVisible()
    {
        // Checks run only while some camera renders the object, so off-screen objects do not poll.
        StartCoroutine("check");
    }
    void OnBecameInvisible()
    {
        StopCoroutine("check");
    }
}
