/*
 * Shows a countdown for a production slot above a unit. Initialization sets the sprites, derives
 * total and remaining seconds from Unix timestamps, and hooks Tick to Timer.OnTick. Each tick
 * decrements the remaining time and redraws the progress bar and text until zero, when
 * CompleteProduct stops the ticks, hides the bar and background, shows particles and punches the
 * icon. A mouse-down on empty space, a unit or the hand destroys the tile. Hand actions pass to
 * the parent unit only while its grid is open.
 */
using UnityEngine;

public class FieldTileSample : Cloud , IHandCaller{
    public ProgressBar progressBar;
    public GameObject background;
    public GameObject text;
    private TextMesh textMesh;
    public SpriteRenderer itemSprite;
    public Sprite[] stage;
    private int sid;
    public int leftTime;
    private int startTime;
    private int finishTime;
    private float allTime;
    private Transform cam;
    private Transform thisTransform;
    private Unit parentUnit;
    /// <summary>
    /// Holds the last value given to turnOnOff.
    /// </summary>
    private bool turnOn = true;

    public int takeSid {
        get { return sid; }
    }

    protected override void Start()
    {
        // One handler on three raycast events, so a click on empty space, a unit or the hand all
        // remove this tile.
        RaycastThrow.OnMouseDownEmpty += MouseDown;
        RaycastThrow.OnMouseDownUnit += MouseDown;
        RaycastThrow.OnMouseDownHand += MouseDown;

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
        // Sid 4 shows no background. Every other sid uses stage[1], so stage needs at least two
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
        
        // Example: start 1000, finish 1060, now 1030 gives allTime 60 and leftTime 30.
        allTime = finishTime - startTime;
        leftTime = finishTime - UnixTime.instance.GetNowTime();
        // If production is already over, it completes at once and skips the collider, text setup
        // and tick subscription.
        if (leftTime <= 0)
        {
            CompleteProduct();
            return;
        }
        // The collider stays off while the countdown runs.
        GetComponent<Collider>().enabled = false;
        textMesh = GetComponentInChildren<TextMesh>();
        textMesh.GetComponent<Renderer>().sortingLayerName = itemSprite.sortingLayerName;
        // The timer text draws on the item sprite's layer, three orders above it, so it stays in
        // front.
        textMesh.GetComponent<Renderer>().sortingOrder = itemSprite.sortingOrder + 3;
        textMesh.text = TimeConverter.timeToString(leftTime);

        Timer.OnTick += Tick;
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

    private void Tick()
    {
        if (leftTime > 0)
        {
            leftTime --;
            // allTime is a float, so this is a fractional division. With 60 total and 30 left,
            // progress is 0.5. The tick that reaches 0 draws a full bar, and the next tick
            // completes.
            SetProgress(1.0f - leftTime/allTime);
            textMesh.text = TimeConverter.timeToString(leftTime);
        }
        else
        {
            CompleteProduct();
        }
    }

    public override void MouseDown()
    {
        // All handlers are removed before Destroy. OnDestroy removes them again, which does
        // nothing for a C# event that no longer holds the handler.
        Timer.OnTick -= Tick;

        RaycastThrow.OnMouseDownEmpty -= MouseDown;
        RaycastThrow.OnMouseDownUnit -= MouseDown;
        RaycastThrow.OnMouseDownHand -= MouseDown;
        Destroy(gameObject);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        Timer.OnTick -= Tick;
        RaycastThrow.OnMouseDownEmpty -= MouseDown;
        RaycastThrow.OnMouseDownUnit -= MouseDown;
        RaycastThrow.OnMouseDownHand -= MouseDown;
    }

    private void SetProgress(float progress)
    {
        // Progress is clamped into 0..1 before it reaches the bar.
        var currentProgress = Mathf.Clamp01(progress);
        progressBar.SetProgress(currentProgress);
    }

    public override void ShowHideMaterial(bool show)
    {
        background.GetComponent<SpriteRenderer>().enabled = show;
        GetComponent<SpriteRenderer>().enabled = show;
    }

    /// <summary>
    /// Redraws from the given time without storing it, so Tick keeps counting from its own leftTime
    /// field.
    /// </summary>
    public void RefreshTime(float leftTime)
    {
        var temp = 1.0f - leftTime/allTime;
        progressBar.SetProgress(temp);
        textMesh.text = TimeConverter.timeToString((int)leftTime);
    }

    protected override void Resize(float scale)
    {
        // Sid 4 and tiles on a "tree" unit get an extra 0.9 shrink.
        if (sid == 4)
        {
            SelfResize(scale * 0.9f);
            return;
        }
        if (transform.parent.GetComponentInChildren<Unit>().type == "tree")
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
        // The combined factor is 0.57375, so an input of 1 gives about 0.574. The x component
        // keeps the sign of the current scale, so a mirrored tile stays mirrored.
        scale = scale * 0.75f * 0.9f * 0.85f;
        var xScale = Mathf.Sign(transform.localScale.x) * 1.0f;
        Vector3 vectScale = new Vector3(xScale, 1,1);
        iTween.ScaleTo(gameObject, iTween.Hash("scale", vectScale * scale, "time", 0.5f));
        if (partycles != null)
        {
            // Particle size follows the final scale, at 3.5 times it.
            partycles.startSize = 3.5f * scale;
        }
    }

    public void turnOnOff(bool turn)
    {
        GetComponentInChildren<SpriteRenderer>().enabled = turn;
        GetComponentInChildren<SphereCollider>().enabled = turn;
        if (partycles != null)
        {
            partycles.gameObject.SetActive(turn);
        }
        turnOn = turn;    
    }

    private void UpdateText()
    {
        if (!text.activeInHierarchy)
        {
            text.SetActive(true);
        }

        GetComponentInChildren<FontOutline>().UpdateFont();
    }

    public void TakeHand(int inSid)
    {
        // Forwards the hand to the parent unit's IHandCaller only if the unit's grid is open. The
        // other hand callbacks below only make that check.
        if(!parentUnit.IsThisGridIsOpen()){ return; }
        parentUnit.GetComponent<IHandCaller>().TakeHand(inSid);
    }

    public void OnHarvest(int inSid)
    {
        if(!parentUnit.IsThisGridIsOpen()){ return; }
    }
    
    public void OnFeed(int inSid)
    {
        if(!parentUnit.IsThisGridIsOpen()){ return; }
    }

    public void OnPlant(int inSid)
    {
        if(!parentUnit.IsThisGridIsOpen()){ return; }
    }

}
