/*
 * Shows a food plant's production timer above a unit and can fly the finished item to the top
 * panel. Initialization sets the sprites, derives total and remaining seconds from Unix
 * timestamps, and hooks Tick to Timer.OnTick. Tick and TakeOffProductTime lower the remaining time
 * and redraw the progress bar until it reaches zero, when CompleteProduct stops ticking and shows
 * particles. A click selects the parent unit. Harvest, feed and plant hand actions pass to that
 * unit when its grid is open. StartTween and FlyAway animate the item along a three-point path in
 * camera-local space.
 */
using System.Collections;
using UnityEngine;

public class FoodPlantSample : Cloud , IHandCaller {
    public ProgressBar progressBar;
    public GameObject background;
    public Sprite[] stage;

    private int sid;

    /// <summary>
    /// Target of the flights. StartTween sets it from a raycast and converts it to camera-local
    /// space, and FlyAway pushes it further sideways.
    /// </summary>
    private Vector3 point;
    private RaycastHit hit;
    private Ray ray;

    private Vector3[] path;
    private Vector3 itemScale;
    public int leftTime;
    private int startTime;
    private int finishTime;
    private float allTime;
    private Transform cam;
    private Transform thisTransform;
    private Unit parentUnit;
    private bool turnOn = true;

    public int takeSid {
        get { return sid; }
    }
    
    protected override void Start()
    {
        // Initialization may already have set parentUnit before Start runs. Otherwise the nearest
        // Unit among the parents is used.
        if (parentUnit == null)
        {
            parentUnit = GetComponentInParent<Unit>();
        }
        
        base.Start();
        thisTransform = transform;
        cam = Camera.main.transform;
    }

    public void Initialization(Unit unit, int sid, int startTime, int finishTime)
    {
        parentUnit = unit;
        this.sid = sid;
        this.startTime = startTime;
        this.finishTime = finishTime;


        progressBar.SwitchBar(true);
        // Sid 4 hides the background. Other sids use stage[1], so stage needs at least two
        // entries.
        if (sid == 4)
        {
            background.SetActive(false);
        }
        else
        {
            background.SetActive(true);
            background.GetComponent<SpriteRenderer>().sprite = stage[1];
        }
        GetComponent<SpriteRenderer>().sprite = SpriteManager.instance.GetSprite(sid);

        
        // Example: start 500, finish 620, now 560 gives allTime 120 and leftTime 60, so the bar
        // starts half full.
        allTime = finishTime - startTime;
        leftTime = finishTime - UnixTime.instance.GetNowTime();
        // If production is already over, it completes at once and never subscribes to ticks.
        if (leftTime <= 0)
        {
            CompleteProduct();
            return;
        }
        Timer.OnTick += Tick;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Without this, Timer.OnTick would keep calling Tick on a destroyed object.
        Timer.OnTick -= Tick;
    }

    public void CompleteProduct()
    {
        // Unsubscribing first stops further ticks whether completion comes from Tick or from
        // Initialization.
        Timer.OnTick -= Tick;
        leftTime = 0;
        progressBar.SwitchBar(false);
        background.SetActive(false);
        partycles.gameObject.SetActive(true);
        StartCoroutine(PunchPosition());
    }

    public void TakeOffProductTime(int boostTime)
    {
        // The remaining time can drop below zero here. The next Tick then sees it as not positive
        // and completes. Example: leftTime 100, boost 30, allTime 200 gives 70 and progress 0.65.
        leftTime -= boostTime;
        SetProgress(1.0f - leftTime/allTime);
    }

    private void Tick()
    {
        if (leftTime > 0)
        {
            leftTime --;
            // Progress is clamped by SetProgress, so a negative leftTime still shows as full.
            SetProgress(1.0f - leftTime/allTime);            
        }
        else
        {
            CompleteProduct();
        }
    }

    public override void MouseUp()
    {
        // Clicks are ignored while replace mode is on. Otherwise the parent unit becomes the
        // picked unit, gets clicked and punched, and a LightAir particle spawns at it.
        if (AppManager.instance.replaceMode)
        {
            return;
        }
        RaycastThrow.Instance.pickedUnit = parentUnit.gameObject;
        parentUnit.Clicked();
        parentUnit.replace.Punch();
        ParticleManager.instance.GenerateParticle(ParticleType.LightAir, parentUnit.transform);
    }

    private void SetProgress(float progress)
    {
        var currentProgress = Mathf.Clamp01(progress);
        progressBar.SetProgress(currentProgress);
    }

    public override void ShowHideMaterial(bool show)
    {
        background.GetComponent<SpriteRenderer>().enabled = show;
        GetComponent<SpriteRenderer>().enabled = show;
    }

    public void RefreshTime(float leftTime)
    {
        // Only the bar is redrawn, without clamping, and the given time is not stored.
        var temp = 1.0f - leftTime/allTime;
        progressBar.SetProgress(temp);
    }

    public override void FlyAway()
    {
        // The target moves 3 units further from x = 0 on its own side, so the item leaves
        // sideways.
        if (point.x > 0)
        {
            point.x += 3f;
        }
        else
        {
            point.x -= 3f;
        }
        // The path runs from the current local position through a random point between here and
        // the target, and ends at the target.
        path = new[]
        {
            new Vector3(thisTransform.localPosition.x, thisTransform.localPosition.y, thisTransform.localPosition.z),
            new Vector3(Random.Range(thisTransform.localPosition.x, point.x), Random.Range(thisTransform.localPosition.y, point.y), thisTransform.localPosition.z),
            new Vector3(point.x, point.y, point.z)
        };
        // The path is in local coordinates, with a 1-second move. When the move completes, iTween
        // calls a method named Destroy on this object.
        iTween.MoveTo(gameObject, iTween.Hash("islocal", true, "path", path, "movetopath", false, "oncomplete", "Destroy", "time", 1f));
    }

    protected override void Resize(float scale)
    {
        // Sid 4 and items on a "tree" unit get an extra 0.9 shrink. The parent must carry a Unit
        // component.
        if (sid == 4)
        {
            SelfResize(scale * 0.9f);
            return;
        }
        if (transform.parent.GetComponent<Unit>().type == "tree")
        {
            SelfResize(scale * 0.9f);
        }
        else
        {
            SelfResize(scale);
        }        
    }

    private void SelfResize(float scale)
    {
        // The combined factor is 0.57375. The x component keeps the sign of the current scale, so
        // mirrored items stay mirrored.
        scale = scale * 0.75f * 0.9f * 0.85f;
        var xScale = Mathf.Sign(transform.localScale.x) * 1.0f;
        Vector3 vectScale = new Vector3(xScale, 1,1);
        iTween.ScaleTo(gameObject, iTween.Hash("scale", vectScale * scale, "time", 0.5f));
        if (partycles != null)
        {
            partycles.startSize = 3.5f * scale;
        }
    }

    IEnumerator StartTween()
    {
        // Stops following camera zoom before the flight, because the item is reparented to the
        // camera below.
        CameraScale.OnCamera -= CameraResize;
        SubscribeOnInterface();
        
        // A puff effect is parented to the item and drawn on the item's layer, five orders behind
        // it.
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

        // Because the puff is now a child, this also catches its systems, so they and the item all
        // move to the "Cloud" sorting layer while the puff keeps its order offset.
        partSyst = GetComponentsInChildren<ParticleSystem>();
        foreach (var part in partSyst)
        {
            part.GetComponent<Renderer>().sortingLayerName = "Cloud";
        }
        GetComponent<SpriteRenderer>().sortingLayerName = "Cloud";        

        
        // The puff plays for half a second before the flight starts.
        yield return new WaitForSeconds(0.5f);


        var temp = (Vector2)TopPanelBridge.UIPanel.GetPixelPosition(sid);
        ray = Camera.main.ScreenPointToRay(temp);
        // A ray from the panel slot for this sid hits the World layer, giving a world-space
        // target. On a miss, point keeps its previous value.
        if (Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer("World")))
        {
            point = hit.point;
        }
        GameObject go = new GameObject();        
        // A temporary object at the target is parented to the camera, so its local position gives
        // the target in camera space.
        go = Instantiate(go, point, Quaternion.identity) as GameObject;

        cam = Camera.main.transform;
        // The item and target share the camera as parent, so the local-space path moves with the
        // camera.
        thisTransform.parent = cam;
        go.transform.parent = cam;
        point = go.transform.localPosition;
        
        itemScale = Vector3.one;
        // The final size depends on camera distance: below 7 gives 0.7, from 7 up to 9 gives 0.9,
        // and 9 or more gives 1.25. For example, z = -8 gives 0.9.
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

        // The midpoint is random between the current position and a point 1 unit short of the
        // target on x and y.
        path = new[]
        {
            new Vector3(thisTransform.localPosition.x, thisTransform.localPosition.y, thisTransform.localPosition.z),
            new Vector3(Random.Range(thisTransform.localPosition.x, point.x - 1f), Random.Range(thisTransform.localPosition.y, point.y - 1f), thisTransform.localPosition.z),
            new Vector3(point.x, point.y, point.z)
        };
        SoundManager.Instance.PlaySingle("MaterialFly");
        iTween.MoveTo(gameObject, iTween.Hash("islocal", true, "path", path, "movetopath", false, "time", 2f));
        iTween.ScaleTo(gameObject, iTween.Hash("scale", itemScale, "time", 4f));
        // The item is destroyed after 2 seconds, when the move ends and before the 4-second scale
        // finishes.
        Destroy(gameObject, 2f);

    }

    public void Take()
    {
        Destroy(gameObject);
    }

    public void turnOnOff(bool turn)
    {
        // Turns the first child sprite, collider and particles on or off together, and records the
        // state in turnOn.
        GetComponentInChildren<SpriteRenderer>().enabled = turn;
        GetComponentInChildren<SphereCollider>().enabled = turn;
        if (partycles != null)
        {
            partycles.gameObject.SetActive(turn);
        }
        turnOn = turn;    
    }

    public void TakeHand(int inSid)
    {
        // Only makes the open-grid check. Harvest, feed and plant are the hand actions passed to
        // the unit.
        if(!parentUnit.IsThisGridIsOpen()){ return; }
    }

    public void OnHarvest(int inSid)
    {
        if(!parentUnit.IsThisGridIsOpen()){ return; }
        parentUnit.GetComponent<IHandCaller>().OnHarvest(inSid);
    }
    
    public void OnFeed(int inSid)
    {
        if(!parentUnit.IsThisGridIsOpen()){ return; }
        parentUnit.GetComponent<IHandCaller>().OnFeed(inSid);
    }

    public void OnPlant(int inSid)
    {
        if(!parentUnit.IsThisGridIsOpen()){ return; }
        parentUnit.GetComponent<IHandCaller>().OnPlant(inSid);
    }

}
