/*
 * Runs a cloud that covers island territory and reacts to repeated clicks. Five clicks in a row,
 * each less than a second after the one before, open the territory help window; a one-second pause
 * resets the count. Start and AfterPurchase both read the zone id of the cloud's grid cell and
 * raise its sorting order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IslandCloudUnit : Unit
{
    private Island unitIsland;

    private string zoneId;

    private SpriteRenderer thisSpriteRenderer;

    public override void Clicked()
    {
        // Each click stops every running coroutine on this component and restarts the one-second
        // timer, so the count survives only while the clicks keep coming.
        if (_checkCoroutineStarted)
        {
            StopAllCoroutines();
            StartCoroutine(checkClick());
        }
        else
        {
            StartCoroutine(checkClick());
        }

        numberClicks++;

        // Reaching five clicks resets the count before the window opens, so a sixth fast click
        // starts a new count from 1.
        if (numberClicks == 5)
        {
            numberClicks = 0;
            WindowManager.instance.AddWindowToQueue(WindowUtility.territoryHelpWindow, WindowPriority.Normal, null);
        }
    }

    public override bool OnHelp(object param)
    {
        base.OnHelp(param);
        return true;
    }

    private float CHECK_WAIT_CLICK = 1f;
    private bool _checkCoroutineStarted = false;

    private int numberClicks = 0;

    public override void AfterPurchase()
    {
        InitializeCloud();
    }

    public override void Start()
    {
        base.Start();
        InitializeCloud();
    }

    private void InitializeCloud()
    {
        unitIsland = replace.unitIsland;
        zoneId = unitIsland.grid[(int) replace.positionInGrid.x, (int) replace.positionInGrid.y].zoneId.ToString();

        
        thisSpriteRenderer = GetComponent<SpriteRenderer>();
        // Adds 3 to the current order on each call, so a cloud that is both started and purchased
        // ends 6 above its original order.
        thisSpriteRenderer.sortingOrder = thisSpriteRenderer.sortingOrder + 3;
    }

    private IEnumerator DisappearCoroutine()
    {
        GetComponent<Collider>().enabled = false;

        float alpha = 1f;
        Color color = Color.white;
        Vector3 position = transform.localPosition;

        float direction = Random.Range(0, 1000) < 500 ? -1 : 1;

        while (thisSpriteRenderer.color.a > 0)
        {
            thisSpriteRenderer.color = color;
            alpha -= 0.5f * Time.deltaTime;

            position.x += direction * Time.deltaTime;
            transform.localPosition = position;

            color.a = alpha;
            yield return null;
        }

        Destroy(transform.parent.gameObject);
    }

    private IEnumerator checkClick()
    {
        _checkCoroutineStarted = true;
        // When the wait ends without a new click, the count goes back to 0.
        yield return new WaitForSeconds(CHECK_WAIT_CLICK);
        _checkCoroutineStarted = false;
        numberClicks = 0;
    }
}
