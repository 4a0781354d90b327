/*
 * Shows a resource's icon and capacity caption on a Cloud, then sends it away after about two
 * seconds. Initialization sets the sprite, its shadow and the text, and puts the text and text
 * shadow just above the icon in the same sorting layer; UpdateCapacity refreshes only the text.
 * FixedUpdate counts showTime down and calls MouseUp when it runs out, which moves the object far
 * away.
 */
using UnityEngine;

public class ResourceHand : Cloud {

    public GameObject calledUnit;
    public int replaceID;
    
    int needSid;
    int needCount;
    bool canPlant;

    public SpriteRenderer spriteShadow;
    public SpriteRenderer background;
    public TextMesh text;
    public TextMesh textShadow;

    float showTime;

    /// <summary>
    /// An empty override, so the base Cloud Start does not run for this object.
    /// </summary>
    protected override void Start()
    {
       
    }

    public void Initialization(int sid, int capacity, int max_capacity)
    {
        showTime = 2;
        background.color = Color.white;
        SpriteRenderer api = GetComponent<SpriteRenderer>();
        api.sprite = SpriteManager.instance.GetSprite(sid);
        spriteShadow.sprite = api.sprite;

        string s_capacity = capacity.ToString();
        // A negative max capacity means no limit: 5 with -1 shows " 5", while 5 with 10 shows
        // "5/10".
        string s_max_capacity = (max_capacity >= 0) ? max_capacity.ToString() : "∞";
        string result = s_capacity + "/" + s_max_capacity;
        if (max_capacity < 0)
        {
            result = " " + s_capacity.ToString();
        }

        text.text = result;
        textShadow.text = result;

        text.color = Color.white;
        Color32 color32 = new Color32((byte)78, (byte)28, (byte)1, (byte)255);
        textShadow.color = color32;

        text.GetComponent<Renderer>().sortingLayerName = api.sortingLayerName;
        textShadow.GetComponent<Renderer>().sortingLayerName = api.sortingLayerName;
        // The text draws two orders above the icon and its shadow one above, so the shadow falls
        // between them.
        text.GetComponent<Renderer>().sortingOrder = (api.sortingOrder + 2);
        textShadow.GetComponent<Renderer>().sortingOrder = (api.sortingOrder + 1);

    }

    public void UpdateCapacity(int capacity, int max_capacity)
    {
        string s_capacity = capacity.ToString();
        string s_max_capacity = (max_capacity >= 0) ? max_capacity.ToString() : "∞";
        string result = s_capacity + "/" + s_max_capacity;
        if (max_capacity < 0)
        {
            result = " " + s_capacity.ToString();
        }

        text.text = result;
        textShadow.text = result;

        text.color = Color.white;
        Color32 color32 = new Color32((byte)78, (byte)28, (byte)1, (byte)255);
        textShadow.color = color32;
    }

    void FixedUpdate()
    {
        if (showTime <= 0)
            return;
        // MouseUp runs on the step that would take showTime to zero or below, and later steps
        // return early; with 0.02 s steps that is around the 100th step.
        if (showTime - Time.fixedDeltaTime <= 0) MouseUp();
        showTime -= Time.fixedDeltaTime;
    }

    public override void MouseUp()
    {
        base.MouseUp();
        // Moves the object to (999, 999, 999) rather than deactivating it.
        transform.position = Vector3.one * 999;
    }
}
