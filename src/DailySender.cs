/*
 * Walking unit that opens the daily quest window when clicked, except in a friend's world. Start
 * anchors its walk to its grid position and begins a self-restarting wander loop. It shows a quest
 * mark while the quest stage is 1 to 3, and it removes the mark through the OnDailyComplete event,
 * unsubscribing when destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DailySender : Unit
{
    public bool canWalk;
    private Animator animator;
    private GameObject material;

    public override void Start()
    {
        animator = GetComponent<Animator>();
        GetComponent<Walk>().walkCenter = GetComponent<Replace>().positionInGrid;

        StartCoroutine(StartWalk());

        // Only stages 1, 2 and 3 show the mark.
        if (DailyQuestManager.instance.Stage > 0 && DailyQuestManager.instance.Stage < 4)
        {
            CreateQuestMark();
        }

        // Subscription paired with the removal in OnDestroy.
        DailyQuestManager.instance.OnDailyComplete += DestroyQuestMark;
    }

    public override bool OnHelp(object param)
    {
        base.OnHelp(param);

        Clicked();

        return true;
    }

    public override void AfterPurchase()
    {
    }

    public override void Clicked()
    {
        if (WorldManager.instance.IsFriendWorld)
            return;

        OpenWindow();
    }

    public override void OpenWindow()
    {
        DailyQuestManager.instance.OpenDailyWindow();
    }

    public IEnumerator StartWalk()
    {
        // The float overload gives a delay anywhere from 10 to 15 seconds.
        float rndTime = Random.Range(10, 15f);
        
        yield return new WaitForSeconds(rndTime);

        // Skips this cycle if walking is stopped, a walk is already running, or the unit came from
        // the shop or stock.
        if (!GetComponent<Walk>().IsWalkStoped && !GetComponent<Walk>().IsWalked && !GetComponent<Replace>().fromShopOrStock)
        {
            GetComponent<Walk>().StartWalk();
        }

        // Schedules the next cycle, so the loop repeats for as long as the object exists.
        StartCoroutine(StartWalk());
    }

    public override void Collect(bool isConstruct) { }

    private void DestroyQuestMark()
    {
        if (material != null)
        {
            Destroy(material);
        }
    }

    private void CreateQuestMark()
    {
        GameObject go = (GameObject)Instantiate(PrefabsManager.instance.questSample, Vector3.zero, Quaternion.identity);
        material = go;
        go.transform.parent = transform;
        Vector3 pScale = go.transform.localScale;
        // Gives the mark the sign of the parent's x scale so the two cancel. For example, a parent
        // scale of -1 and a mark scale of 1 become -1, and the mark shows unflipped.
        pScale.x = Mathf.Abs(pScale.x) * Mathf.Sign(transform.localScale.x);
        go.transform.localScale = pScale;
        go.transform.localEulerAngles = Vector3.zero;

        SpriteRenderer[] srs = go.GetComponentsInChildren<SpriteRenderer>();

        foreach (SpriteRenderer sr in srs)
        {
            // Sprites flagged by Cloud.CheckCloud keep their sorting. The rest join the unit's
            // layer at unit order plus their own plus 2, so 5 and 1 give 8.
            if (!Cloud.CheckCloud(sr))
            {
                sr.sortingLayerName = GetComponent<SpriteRenderer>().sortingLayerName;
                sr.sortingOrder = GetComponent<SpriteRenderer>().sortingOrder + sr.sortingOrder + 2;
            }
        }

        var pos = Cloud.getTopOfSprite(this.gameObject, go, Cloud.CloudPos.BOTTOMCENTER);
        go.transform.localPosition = pos;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (DailyQuestManager.instance != null)
        {
            DailyQuestManager.instance.OnDailyComplete -= DestroyQuestMark;
        }
    }
}
