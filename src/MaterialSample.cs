/*
 * Shows a collectable material above a unit. Initialization picks the sprite by sid and plays
 * particles and a punch. A click selects the owning unit, and Take converts sid and count into a
 * treasure bonus that TreasuresManager spawns before this object is destroyed. StartTween and
 * FlyAway animate the item along a three-point path in camera-local space. For sid 4, visibility
 * is gated by turnOn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MaterialSample : Cloud
{
    /// <summary>
    /// Chooses the sprite, the top-panel slot used as flight target, and the resize and visibility
    /// rules.
    /// </summary>
    public int sid;
    /// <summary>
    /// Amount granted for sid when Take is called.
    /// </summary>
    public int count;


    private Vector3 point;
    private RaycastHit hit;
    private Ray ray;

    private Vector3[] path;
    private Vector3 itemScale;


    private Transform cam;
    private Transform thisTransform;
    private Unit parentUnit;

    /// <summary>
    /// For sid 4, SetVisible changes visibility only while this is true.
    /// </summary>
    public bool turnOn = true;

    protected override void Start()
    {
        base.Start();
        thisTransform = transform;
        cam = Camera.main.transform;
    }

    public void Initialization(Unit unit, int leftTime)
    {
        parentUnit = unit;

        // sid must be set before this call, because the sprite is chosen from it.
        GetComponent<SpriteRenderer>().sprite = SpriteManager.instance.GetSprite(sid);
        partycles.gameObject.SetActive(true);
        StartCoroutine(PunchPosition());
    }

    public override void MouseUp()
    {        
        if (AppManager.instance.replaceMode)
        {
            return;
        }
        // The Unit is found among the parent's children, which include the parent itself and any
        // sibling units. Clicks are ignored in replace mode.
        var parent = transform.parent.GetComponentInChildren<Unit>();
        RaycastThrow.Instance.pickedUnit = parent.gameObject;
        parent.Clicked();
    }

    public void Take()
    {
        // Builds a one-entry map, for example sid 12 and count 3 gives {12: 3], then converts it
        // to the treasure format.
        Dictionary<int, int> friendsBonuses = new Dictionary<int, int>();
        friendsBonuses.Add(sid, count);
        // The coroutine runs on TreasuresManager, so it keeps going after this object is destroyed
        // on the next line.
        TreasuresManager.instance.StartCoroutine(TreasuresManager.instance.InstantiateBonus(TreasuresManager.instance.ConvertToTreasureFormat(friendsBonuses), this.transform.position, true, 2));
        Destroy(gameObject);
    }

    public override void FlyAway()
    {
        // The target moves 3 units further from x = 0 on its own side, so the item leaves sideways
        // along a random-midpoint path. Then iTween calls a method named Destroy on this object.
        if (point.x > 0)
        {
            point.x += 3f;
        }
        else
        {
            point.x -= 3f;
        }
        path = new[]
        {
            new Vector3(thisTransform.localPosition.x, thisTransform.localPosition.y, thisTransform.localPosition.z),
            new Vector3(Random.Range(thisTransform.localPosition.x, point.x), Random.Range(thisTransform.localPosition.y, point.y), thisTransform.localPosition.z),
            new Vector3(point.x, point.y, point.z)
        };
        iTween.MoveTo(gameObject, iTween.Hash("islocal", true, "path", path, "movetopath", false, "oncomplete", "Destroy", "time", 1f));
    }

    protected override void Resize(float scale)
    {
        // Sid 4 and items on a "tree" unit get an extra 0.9 shrink before the base resize. The
        // parent must carry a Unit.
        if (sid == 4)
        {
            base.Resize(scale * 0.9f);
            return;
        }
        if (transform.parent.GetComponent<Unit>().type == "tree")
        {
            base.Resize(scale * 0.9f);
        }
        else
        {
            base.Resize(scale);
        }
    }

    IEnumerator StartTween()
    {
        // Stops following camera zoom, because the item is reparented to the camera below.
        CameraScale.OnCamera -= CameraResize;
        SubscribeOnInterface();
        GameObject magicPuff = Instantiate(ParticleManager.instance.GetParticle(ParticleType.Misc), Vector3.zero, Quaternion.identity) as GameObject;
        magicPuff.transform.parent = transform;
        magicPuff.transform.localPosition = Vector3.zero;

        var partSyst = magicPuff.GetComponentsInChildren<ParticleSystem>();
        var newLayoutName = transform.GetComponent<SpriteRenderer>().sortingLayerName;
        var newOrder = transform.GetComponent<SpriteRenderer>().sortingOrder;
        foreach (var part in partSyst)
        {
            part.GetComponent<Renderer>().sortingLayerName = newLayoutName;
            part.GetComponent<Renderer>().sortingOrder =  newOrder - 5;
        }        

        // This also catches the puff's systems, since the puff is now a child, so everything moves
        // to the "Cloud" sorting layer.
        partSyst = GetComponentsInChildren<ParticleSystem>();
        foreach (var part in partSyst)
        {
            part.GetComponent<Renderer>().sortingLayerName = "Cloud";
        }
        GetComponent<SpriteRenderer>().sortingLayerName = "Cloud";


        yield return new WaitForSeconds(0.5f);

        var temp = (Vector2)TopPanelBridge.UIPanel.GetPixelPosition(sid);
        ray = Camera.main.ScreenPointToRay(temp);
        // A ray from this sid's panel slot hits the World layer to find the target. On a miss,
        // point keeps its previous value.
        if (Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer("World")))
        {
            point = hit.point;
        }
        GameObject go = new GameObject();
        // The temporary object converts the world target into camera-local space once both share
        // the camera as parent.
        go = Instantiate(go, point, Quaternion.identity) as GameObject;

        cam = Camera.main.transform;
        thisTransform.parent = cam;
        go.transform.parent = cam;
        point = go.transform.localPosition;

        itemScale = Vector3.one;
        // Example: a camera local z of -10 gives a distance of 10, which is 9 or more, so the
        // final scale is 1.25.
        var scaleZ = Mathf.Abs(cam.transform.localPosition.z);
        if (scaleZ < 7f)
        {
            itemScale *= 0.7f;
        }
        else if (scaleZ >= 7f && scaleZ < 9f)
        {
            itemScale *= 0.9f;
        }
        else if (scaleZ >= 9f)
        {
            itemScale *= 1.25f;
        }
        Destroy(go);

        path = new[]
        {
            new Vector3(thisTransform.localPosition.x, thisTransform.localPosition.y, thisTransform.localPosition.z),
            new Vector3(Random.Range(thisTransform.localPosition.x, point.x - 1f), Random.Range(thisTransform.localPosition.y, point.y - 1f), thisTransform.localPosition.z),
            new Vector3(point.x, point.y, point.z)
        };
        SoundManager.Instance.PlaySingle("MaterialFly");
        iTween.MoveTo(gameObject, iTween.Hash("islocal", true, "path", path, "movetopath", false, "time", 2f));
        iTween.ScaleTo(gameObject, iTween.Hash("scale", itemScale, "time", 4f));
        // The item is destroyed when the 2-second move ends, before the 4-second scale finishes.
        Destroy(gameObject, 2f);

    }

    public override void SetVisible(bool isVisible)
    {
        // For sid 4, visibility requests are ignored while turnOn is false. Other sids always pass
        // through.
        if (sid == 4)
        {
            if (turnOn)
            {
                base.SetVisible(isVisible);
                
            }
        }
        else
        {
            base.SetVisible(isVisible);
        }
    }

    public void SetPos(GameObject parent)
    {
        // Places the item where getTopOfSprite computes for the parent with a bottom-center
        // anchor.
        Vector3 pos = getTopOfSprite(parent, gameObject, CloudPos.BOTTOMCENTER);
        transform.localPosition = pos;
    }
}
