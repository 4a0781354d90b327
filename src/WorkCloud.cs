/*
 * A cloud attached to a unit that shows the sprite of the first output listed for a storage entry
 * in the game's JSON data, drawn just above that unit. It bobs at random intervals and forwards
 * clicks to its unit. When Take is called, it hands the given item counts to the treasure manager
 * and then destroys itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WorkCloud : Cloud
{
    private Unit unit;

    public WorkCloud() { }
    
    public void Create(Unit unit, string outMaterialSid)
    {
        this.unit = unit;
        try
        {
            using(var enumerator = GameData.instance.jsonData["storage"][outMaterialSid]["outs"].Keys.GetEnumerator())
            {
                // Only the first key under "outs" is used, and it must parse as an int sprite id.
                // Any failure along this path is logged, not thrown, and the sprite stays as it
                // was.
                enumerator.MoveNext();
                int outMaterialSpriteID = int.Parse(enumerator.Current);
                GetComponent<SpriteRenderer>().sprite = SpriteManager.instance.GetSprite(outMaterialSpriteID);
                SetStartDepth();
            }
        }
        catch (Exception exc)
        {
            Debug.LogError("WorkerCloud: " + exc.Message);
        }
    }

    private void SetStartDepth()
    {
        // The unit must have both a Replace and a SpriteRenderer component, since the layer and
        // base order come from them.
        string sortingLayerName = unit.GetComponent<Replace>().oldSortingLayerName;
        int sortingOrder = unit.GetComponent<SpriteRenderer>().sortingOrder;
        SpriteRenderer[] spriteRenderers = GetComponentsInChildren<SpriteRenderer>(true);
        for (int i = 0; i < spriteRenderers.Length; i++)
        {
            if (CheckCloud(spriteRenderers[i]))
            {
                continue;
            }

            spriteRenderers[i].sortingLayerName = sortingLayerName;
            // Each child keeps its relative order. A child at order 1 on a unit at order 10 ends
            // at 10 + 1 + 2 = 13. Renderers for which CheckCloud returns true are left unchanged.
            spriteRenderers[i].sortingOrder = sortingOrder + spriteRenderers[i].sortingOrder + 2;
        }
    }

    public void Add(Dictionary<int, int> sidAndCount)
    {
    }

    public override System.Collections.IEnumerator PunchPosition()
    {
        // Each cycle waits 5 to 10 seconds, punches the object 0.5 upward over 2 seconds, then
        // starts itself again by name. The loop repeats until the object is destroyed or its
        // coroutines are stopped.
        float randomTime = UnityEngine.Random.Range(5f, 10f);
        yield return new WaitForSeconds(randomTime);
        iTween.PunchPosition(gameObject, iTween.Hash("y", 0.5f, "time", 2));
        StartCoroutine("PunchPosition");
    }

    public override void MouseUp()
    {
        unit.Clicked();
    }
    
    public void Take(Dictionary<int, int> sidAndCount)
    {
        TreasuresManager.instance.StartCoroutine(
            TreasuresManager.instance.InstantiateBonus(
                TreasuresManager.instance.ConvertToTreasureFormat(sidAndCount), 
                transform.position, true));
        // The bonus coroutine runs on TreasuresManager, so it keeps going after this object is
        // destroyed here.
        Destroy(gameObject);
    }

    public void Finish()
    {
    }

    private void CompleteProduct()
    {
    }

    private void SetProgress(float progress)
    {
    }

    public void RefreshTime(int leftTime)
    {
    }
}
