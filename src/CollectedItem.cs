/*
 * A collected material icon that flies to its counter on the top panel and then destroys itself.
 * boom shows the sprite for sid and plays a three-stage hop chained through iTween callbacks.
 * After a wait it calls Fly, which tweens along a three-point path with a random middle point. If
 * the interface is hidden, FlyAway is used instead; it ends one unit further from the panel's x.
 * Both paths end in Destroy, called by the tween's oncomplete and by a 3.5-second backup
 * coroutine.
 */
using System;
using UnityEngine;
using System.Collections;

public class CollectedItem : Cloud {

    /// <summary>
    /// Material id; it selects the sprite and the target position on the top panel.
    /// </summary>
    public int sid;
    public GameObject shine;
    public bool achievement;
    public Vector3[] path;
    public Vector2 point;
    private Vector3 initPos;
    private int posXAdd = 0;
    Hashtable ht = new Hashtable();
    /// <summary>
    /// Set by FlyAway so that a waiting boom does not call Fly afterwards.
    /// </summary>
    private bool isFliedAway = false;
    /// <summary>
    /// Local-space width and height of the hop arcs in tweenPingPong.
    /// </summary>
    private float tweenModWidth = 80f;
    private float tweenModHeights = 50f;

    /// <summary>
    /// Hop side given by boom: -1 left, 1 right, any other value random.
    /// </summary>
    private int direction;

    /// <summary>
    /// Does not call the base Start, so no camera scaling or sorting order change happens; only the
    /// shine is shown.
    /// </summary>
    protected override void Start() {
        NGUITools.SetActive(shine, true);
    }

    public void Fly() {
        NGUITools.SetActive(shine, false);
        GetComponent<UI2DSprite>().sprite2D = SpriteManager.instance.GetSprite(sid);
        initPos = transform.position;
        point = TopPanelBridge.UIPanel.GetPosition(sid);

        // With the interface hidden, the icon takes FlyAway's path instead.
        if(InterfaceManager.instance.isHide == true){
            FlyAway();
            return;
        }

        SubscribeOnInterface();

        path = new Vector3[3];
        path[0] = transform.position;
        // The middle point is random within the box between the start and the target. A start of
        // (0,0) and a target of (4,2) give x in 0..4 and y in 0..2.
        path[1] = new Vector3(UnityEngine.Random.Range(transform.position.x, point.x), UnityEngine.Random.Range(transform.position.y, point.y), 0);
        path[2] = new Vector3(point.x, point.y, 0);

        SoundManager.Instance.PlaySingle("MaterialFly");
        iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(0.8f, 0.8f, 0.8f), "time", 3f));
        // Scaling and moving both take 3 seconds; oncomplete calls this component's Destroy by
        // name.
        iTween.MoveTo(gameObject, iTween.Hash("islocal", false, "path", path, "movetopath", false, "oncomplete", "Destroy", "time", 3f, "easytype", iTween.EaseType.easeInCubic));
        // Destroys the object after 3.5 seconds even if the tween callback has not.
        StartCoroutine(CheckObjectForDestroy());
    }

    public override void FlyAway () {
        // Marks the flight so boom skips Fly, and drops the interface subscription.
        isFliedAway = true;
        if (InterfaceManager.instance != null) {
            InterfaceManager.OnInterfaceSwitch -= switchOffHandler;
        }
        GameObject panel = TopPanelBridge.UIPanel.GetTopPanelGameObject();
        // Moves the end point one unit further from the top panel's x, on whichever side it
        // already lies.
        if (point.x > panel.transform.position.x) {
            point.x ++;
        } else {
            point.x --;
        }
        path = new Vector3[3];
        path[0] = transform.position;
        path[1] = new Vector3(UnityEngine.Random.Range(transform.position.x, point.x), UnityEngine.Random.Range(transform.position.y, point.y), 0);
        path[2] = new Vector3(point.x, point.y, 0);
        SoundManager.Instance.PlaySingle("MaterialFly");
        iTween.MoveTo(gameObject, iTween.Hash("islocal", false, "path", path, "movetopath", false, "oncomplete", "Destroy", "time", 3f, "easytype", iTween.EaseType.easeOutCubic));
        StartCoroutine(CheckObjectForDestroy());
    }

    /// <summary>
    /// Sets the sprite and target, keeps the current local y or drops to -200, and starts the hop.
    /// It then waits firstWaiting seconds (1.5 by default) and flies unless FlyAway has already
    /// run.
    /// </summary>
    public IEnumerator boom(bool top, Vector3 endPos, float firstWaiting = 1.5f, int leftRight = 0) {
        GetComponent<UI2DSprite>().sprite2D = SpriteManager.instance.GetSprite(sid);
        initPos = transform.position;
        point = TopPanelBridge.UIPanel.GetPosition(sid);

        SubscribeOnInterface();
        direction = leftRight;
        transform.localPosition = new Vector3(transform.localPosition.x, top ? transform.localPosition.y : -200, transform.localPosition.z);

        tweenPingPong(0);
        yield return new WaitForSeconds(firstWaiting);

        if (isFliedAway == false) {
            Fly();
        }
        yield return null;
    }

    /// <summary>
    /// Stage 0 picks a random side and makes a high arc. Stage 1 makes a lower arc that ends below
    /// its start, with a squash. Stage 2 punches scale and position. Each stage starts the next
    /// through oncomplete. With randomPart 0.5, side 1 and width 80, stage 0 ends 80 units right of
    /// where it began.
    /// </summary>
    private void tweenPingPong(int curStage) {
        float time = 0.4f;
        if (curStage == 0) {
            posXAdd = UnityEngine.Random.Range(0, 2) == 0? 1 : -1;
        }
        // A fixed direction overrides the random side at every stage.
        if (direction == -1) {
            posXAdd = -1;
        } else if (direction == 1) {
            posXAdd = 1;
        }
        float randomPart = UnityEngine.Random.Range(0.25f, 0.75f);
        float randomHeight = UnityEngine.Random.Range(1f, 2f);
        var path = new Vector3[3] { Vector3.zero, new Vector3(randomPart * posXAdd * tweenModWidth, randomHeight * tweenModHeights, 0), new Vector3(randomPart * 2 * posXAdd * tweenModWidth, 0, 0) };
        addPos(path);

        switch (curStage) {
        case 0:
            iTween.MoveTo(gameObject, iTween.Hash("islocal", true, "path", path, "time", time, "movetopath", false, "oncomplete", "tweenPingPong", "oncompleteparams", 1, "easetype", iTween.EaseType.linear));
            break;
        case 1:
            // Stage 1 replaces every point computed above and offsets them again; stage 2 does not
            // use the path.
            path[0] = Vector3.zero;
            randomPart = UnityEngine.Random.Range(0.25f, 0.75f);
            randomHeight = UnityEngine.Random.Range(0.05f, 0.35f);
            path[1] = new Vector3(posXAdd * randomPart * tweenModWidth, randomHeight * tweenModHeights, 0);
            randomHeight = UnityEngine.Random.Range(-0.95f, -0.25f);
            path[2] = new Vector3(posXAdd * randomPart * 1.333f * tweenModWidth, randomHeight * tweenModHeights, 0);
            addPos(path);
            iTween.PunchScale(gameObject, iTween.Hash("y", 0.2f, "time", 1f));
            iTween.MoveTo(gameObject, iTween.Hash("islocal", true, "path", path, "time", time, "movetopath", false, "oncomplete", "tweenPingPong", "oncompleteparams", 2, "easetype", iTween.EaseType.linear));
            break;
        case 2:
            iTween.PunchScale(gameObject, iTween.Hash("y", -0.2f, "time", 1f));
            iTween.PunchPosition(gameObject, iTween.Hash("islocal", true, "y", -0.01f, "time", 1f, "easetype", iTween.EaseType.linear));
            break;
        default:
            break;
        }

    }

    private void addPos (Vector3[] newPos) {
        //need to add because have a weird delay before itween correction
        for (int i = 0; i < newPos.Length; i++) {
            // Turns the relative points into absolute local positions in place, to match the
            // tweens' islocal setting.
            newPos[i] = newPos[i] + transform.localPosition;
        }
    }

    IEnumerator CheckObjectForDestroy() {
        yield return new WaitForSeconds(3.5f);
        if (gameObject != null) {
            Destroy();
        }
    }
    void Destroy() {
        UnityEngine.Object.Destroy(gameObject);
    }
}
