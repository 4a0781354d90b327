/*
 * Animates a dropped bonus item. On Start it shows the sprite chosen by sid and plays a short
 * three-stage hop. After a timed wait, or on MouseUp if that comes first, it flies toward the
 * world point found behind the screen position that TopPanelBridge.UIPanel.GetPixelPosition gives
 * for the sid. The isClick flag is set inside StartTween and keeps the flight from starting twice.
 * Before the path is built, the item is reparented under the main camera so the path can be worked
 * out in camera-local space. The item is destroyed four seconds after the flight begins, and while
 * the interface is hidden FlyAway sends it out sideways instead.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BonusItemResource : Cloud
{
    /// <summary>
    /// Picks the sprite, the flight sound and particle effect in StartTween, and the screen
    /// position the item flies to; 1 and 2 get their own sounds, and 1 gets its own particles.
    /// </summary>
    public int sid;
    /// <summary>
    /// Flight target: first a world-space raycast hit, then rewritten as a position local to the
    /// camera before the path is built from it.
    /// </summary>
    public Vector3 point;
    /// <summary>
    /// Three points in camera-local space (start, a random middle point, the target) that iTween
    /// follows as a curve.
    /// </summary>
    public Vector3[] path;
    Hashtable ht = new Hashtable();

    float N = 20000f;

    [SerializeField]
    SpriteRenderer _spriteRenderer;
    public SpriteRenderer SpriteRenderer
    {
        get { return _spriteRenderer; }
    }

    RaycastHit hit;
    Ray ray;

    Transform thisTransform;
    Transform cam;
    /// <summary>
    /// Set at the start of the flight; MouseUp and the timed wait both check it, so the flight runs
    /// at most once.
    /// </summary>
    bool isClick = false;

    /// <summary>
    /// Destroyed by the parameterless Destroy that the iTween oncomplete callbacks name; it is not
    /// assigned in this class.
    /// </summary>
    public GameObject gameObj;

    public Vector3 itemScale;

    /// <summary>
    /// Caches the transforms and applies the sprite for sid before the hop starts at stage 0. Then,
    /// unless a click already came, it starts the wait that triggers the flight.
    /// </summary>
    protected override void Start()
    {
        thisTransform = transform;
        cam = Camera.main.transform;
        _spriteRenderer.sprite = SpriteManager.instance.GetSprite(sid);
        tweenPingPong(0);
        if (!isClick)
        {
            StartCoroutine(WaitForClick(3f));
        }
    }


    float _x;
    float _y;

    public void BezieDrop(float Xs, float Ys)
    {        
        thisTransform.position = new Vector3(Xs, Ys, thisTransform.position.z);
    }

    /// <summary>
    /// Adds the current local position to each entry in place, turning offsets relative to the item
    /// into local-space path points; the caller's array is changed.
    /// </summary>
    void addPos(Vector3[] newPos)
    {
        for (int i = 0; i < newPos.Length; i++)
        {
            newPos[i] += transform.localPosition;
        }
    }

    float timer1 = 0.45f;
    private int posXAdd;

    /// <summary>
    /// Plays one stage of the hop; iTween's oncomplete calls this method again by name with the
    /// next stage number. Stage 0 picks left or right and keeps it in posXAdd for the later stages.
    /// E.g. with xPos 0.5, yPos 1.5 and posXAdd -1, stage 0 arcs from the current spot through
    /// (-0.5, 1.5) to (-1, 0) relative to it in 0.45 s.
    /// </summary>
    private void tweenPingPong(int curStage)
    {
        timer1 = 0.45f;
        if (curStage == 0)
        {
            posXAdd = UnityEngine.Random.Range(0, 2) == 0 ? 1 : -1;
        }
        float xPos = UnityEngine.Random.Range(0.25f, 0.75f);
        float yPos = UnityEngine.Random.Range(1f, 2f);

        Vector3[] posArr = { Vector3.zero, new Vector3(xPos * posXAdd, yPos, 0f), new Vector3(xPos * 2 * posXAdd, 0f, 0f) };
        addPos(posArr);
        switch (curStage)
        {
            case 0:
                iTween.MoveTo(gameObject, iTween.Hash("islocal", true, "path", posArr, "time", timer1, "movetopath", false, "oncomplete", "tweenPingPong", "oncompleteparams", 1, "easetype", iTween.EaseType.linear));
                break;
            case 1:
                // All three entries are overwritten here, so the shift applied above is thrown
                // away before addPos shifts them again.
                posArr[0] = Vector3.zero;
                xPos = UnityEngine.Random.Range(0.25f, 0.75f);
                yPos = UnityEngine.Random.Range(0f, 0.3f);
                posArr[1] = new Vector3(posXAdd * xPos, yPos, 0f);
                yPos = UnityEngine.Random.Range(-0.8f, -0.1f);
                // Lands below the start and a third further out than the peak; e.g. xPos 0.6 puts
                // the peak at 0.6 and the landing at about 0.8 sideways.
                posArr[2] = new Vector3(posXAdd * xPos * 1.333f, yPos, 0f);
                addPos(posArr);

                iTween.PunchScale(gameObject, iTween.Hash("y", 0.2f, "time", 1f));
                iTween.MoveTo(gameObject, iTween.Hash("islocal", true, "path", posArr, "time", timer1, "movetopath", false, "oncomplete", "tweenPingPong", "oncompleteparams", 2, "easetype", iTween.EaseType.linear));
                break;
            case 2:
                posArr[0] = new Vector3(posXAdd * 0.1f, 0f, 0f);
                addPos(posArr);
                // This stage sets no oncomplete, so the chain ends with a squash and a small
                // downward punch.
                iTween.PunchScale(gameObject, iTween.Hash("y", -0.2f, "time", 0.8f));
                iTween.PunchPosition(gameObject, iTween.Hash("islocal", true, "y", -0.1f, "time", .8f, "easetype", iTween.EaseType.linear));
                break;
        }
    }

    IEnumerator tweenPingPongNum(int curStage)
    {
        yield return new WaitForSeconds(timer1 / 24);
        curStage++;
        tweenPingPong(curStage);
    }

    /// <summary>
    /// Waits timer1 * 4, which is 0.45 * 4 = 1.8 s, and starts the flight only if MouseUp hasn't
    /// already done so.
    /// </summary>
    IEnumerator WaitForClick(float delay)
    {
        yield return new WaitForSeconds(timer1 * 4);
        if (!isClick)
        {
            StartCoroutine(StartTween());
        }
        yield return null;
    }

    /// <summary>
    /// Runs to the end in the frame it is started, because its only yield is the last line. The
    /// target is raycast in world space first and only then converted to camera-local coordinates;
    /// the path and the scale depend on that order.
    /// </summary>
    IEnumerator StartTween()
    {
        SubscribeOnInterface();

        // The effect parented to the item below; for sid 1 the experience particles take its
        // place.
        GameObject magicPuff = (GameObject)Instantiate(ParticleManager.instance.GetParticle(ParticleType.Misc),Vector3.zero,Quaternion.identity);
        if (sid == 2)
        {
            SoundManager.Instance.PlaySingle("CoinsFly", true);
        }
        else if(sid == 1)
        {
            SoundManager.Instance.PlaySingle("ExperienceFly", true);
            magicPuff = (GameObject)Instantiate(ParticleManager.instance.GetParticle(ParticleType.ExperienceStars), Vector3.zero, Quaternion.identity);
        }
        else
        {
            SoundManager.Instance.PlaySingle("MaterialFly");
        }


		magicPuff.transform.parent = transform;
        magicPuff.transform.localPosition = Vector3.zero;

        ParticleSystem[] partSyst = magicPuff.GetComponentsInChildren<ParticleSystem>();

		string layerName = SpriteRenderer.sortingLayerName;
		int layerOrder = SpriteRenderer.sortingOrder;

        // Every particle renderer draws in the item's sorting layer five orders behind the sprite,
        // so the sprite stays on top.
        for (int i = 0; i < partSyst.Length; i++)
        {
			partSyst[i].GetComponent<Renderer>().sortingLayerName = layerName;
			partSyst[i].GetComponent<Renderer>().sortingOrder = layerOrder-5;
        }
        // Set before any flight code runs, so a later MouseUp or timed wait does nothing.
        isClick = true;
        Vector2 temp = TopPanelBridge.UIPanel.GetPixelPosition(sid);
        ray = Camera.main.ScreenPointToRay(temp);
        // Only colliders on the World layer count; on a miss, point keeps its previous value.
        if (Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer("World")))
        {
            point = hit.point;
        }


        // A temporary object placed at the world point and parented to the camera yields that
        // point in camera-local coordinates; it is destroyed once read.
        var go = new GameObject();
        go.transform.position = point;
        cam = Camera.main.transform;

        thisTransform.parent = cam;
        go.transform.parent = cam;
		point = go.transform.localPosition;

        
        itemScale = Vector3.one;
        // Final scale depends on the camera's local z distance: 5 gives 0.5, 8 gives 0.65 and 10
        // gives 0.95.
        float scaleZ = Mathf.Abs(cam.transform.localPosition.z);
        if (scaleZ < 7f)
        {
            itemScale *= 0.5f;
        }
        else if(scaleZ >= 7f && scaleZ <9f)
        {
            itemScale *= 0.65f;
        }
        else if (scaleZ >= 9f)
        {
            itemScale *= 0.95f;
        }
        Destroy(go);


        // The middle point is random between the current position and one unit short of the target
        // on x and y, which bends the flight curve.
        path = new Vector3[]{
			new Vector3(thisTransform.localPosition.x, thisTransform.localPosition.y, thisTransform.localPosition.z),
			new Vector3(UnityEngine.Random.Range(thisTransform.localPosition.x, point.x-1f), UnityEngine.Random.Range(thisTransform.localPosition.y, point.y-1f), thisTransform.localPosition.z),
			new Vector3(point.x, point.y, point.z)
        };
        FillHashTable(point.x, point.y);

        if (InterfaceManager.instance.isHide)
        {
            FlyAway();
        }
        else
        {
            // oncomplete names the parameterless Destroy below, which destroys gameObj; position
            // and scale both run for 4 s.
            iTween.MoveTo(gameObject, iTween.Hash( "islocal", true, "path", path, "movetopath", false, "oncomplete", "Destroy", "time", 4));
            iTween.ScaleTo(gameObject, iTween.Hash("scale", itemScale, "time", 4));
        }

        // Destroys the item after 4 s, once the 4 s tween has run its length.
        Destroy(gameObject,4f);

        yield return null;
    }

    /// <summary>
    /// Pushes the target 3 units further out on its own side of x before flying there over 4 s,
    /// e.g. x 2 becomes 5 and x -2 becomes -5; x exactly 0 goes to -3. StartTween calls this only
    /// after point is in camera-local space.
    /// </summary>
    public override void FlyAway()
    {
        if (point.x > 0)
        {
            point.x += 3f;
        }
        else
        {
            point.x -= 3f;
        }

        path = new Vector3[]{
            new Vector3(thisTransform.localPosition.x, thisTransform.localPosition.y, thisTransform.localPosition.z),
            new Vector3(UnityEngine.Random.Range(thisTransform.localPosition.x, point.x - 1f), UnityEngine.Random.Range(thisTransform.localPosition.y, point.y - 1f), thisTransform.localPosition.z),
            new Vector3(point.x, point.y, point.z)
        };

        iTween.MoveTo(gameObject, iTween.Hash("islocal", true, "path", path, "movetopath", false, "oncomplete", "Destroy", "time", 4f));
    }

    public override void MouseUp()
    {
        if (!isClick)
        {
            StartCoroutine(StartTween());
        }
    }

    void Destroy()
    {
        Destroy(gameObj);
    }

    /// <summary>
    /// Stores a one-second path tween setup in ht. Hashtable.Add throws on a key that is already
    /// present, so this holds only while it runs once per item.
    /// </summary>
    void FillHashTable(float x,float y)
    {
        ht.Add("islocal", true);
        ht.Add("path", path);
        ht.Add("movetopath", false);
        ht.Add("oncomplete", "Destroy");
        ht.Add("time", 1);
    }

    protected override void Resize(float scale)
    {
		
    }

}
