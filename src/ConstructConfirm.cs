/*
 * Shows a cloud over a unit that counts production time down by one on each Timer tick while
 * filling a progress bar. When the countdown ends it shows itself, plays particles and starts a
 * punch animation. Initialization must be called to start the countdown. The level-based Take
 * overload adds its rewards to Stock and spawns treasure visuals, while the map overload only
 * spawns visuals. Both overloads destroy the cloud afterwards.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConstructConfirm : Cloud
{
    public ProgressBar progressBar;
    int leftTime;
    int productTime;

    public void Take(GameDataModel.DevelData develData, int unitLevel)
    {
        // Rew is indexed from zero, so unit level 1 reads the first entry.
        DictInt_Int rewardCount = develData.Rew[unitLevel - 1];

        var rewardWithSid = new Dictionary<int, int>(rewardCount.Count); 
        foreach(int sid in rewardCount.Keys)
        {
            rewardWithSid.Add(sid, rewardCount[sid]);
        }

        TreasuresManager.instance.StartCoroutine(TreasuresManager.instance.InstantiateBonus(TreasuresManager.instance.ConvertToTreasureFormat(rewardWithSid), transform.position, true));
        Stock.instance.AddAll(rewardWithSid);
        Destroy(gameObject);
    }

	public void Take(Dictionary<int,int> rewards)
	{
		TreasuresManager.instance.StartCoroutine(TreasuresManager.instance.InstantiateBonus(TreasuresManager.instance.ConvertToTreasureFormat(rewards), transform.position, true));
        Destroy(gameObject);
    }

    public void Initialization(int leftTime)
    {
        this.leftTime = leftTime;
        productTime = leftTime;
        // A time of zero or less completes at once without subscribing, so Tick only ever runs
        // with a positive productTime as its divisor.
        if (leftTime <= 0)
        {
            CompleteProduct();
        }
        else
        {
            Timer.OnTick += Tick;
        }
    }

    void Tick()
    {
        if (leftTime > 0)
        {
            // With productTime 10, the first tick leaves leftTime at 9 and the progress at 0.1;
            // the tick after leftTime reaches 0 completes the product.
            leftTime--;
            // productTime holds the time left at initialization, so progress rises from 0 to 1.
            float progress = 1f - leftTime / (float)productTime;
            progressBar.SetProgress(progress);
        }
        else
            CompleteProduct();
    }

    public void CompleteProduct()
    {
        leftTime = 0;
        // Removing a handler that was never added does nothing, so this also works on the
        // immediate-completion path.
        Timer.OnTick -= Tick;
        GetComponent<Collider>().enabled = true;
        progressBar.gameObject.SetActive(false);
        partycles.gameObject.SetActive(true);
        GetComponent<SpriteRenderer>().enabled = true;
        gameObject.SetActive(true);
        StartCoroutine(PunchPosition());
    }

    public override void MouseUp()
    {
        base.MouseUp();
		if (AppManager.instance.replaceMode)
			return;
		Unit unitScript = transform.parent.GetComponent<Unit>();
		unitScript.Clicked();
    }


    void RefreshTime(int leftTime)
    {
        this.leftTime = leftTime;
        if (leftTime < 0)
        {
            return;
        }
        float progress = 1f - leftTime / (float)productTime;
        progressBar.SetProgress(progress);
    }

    public override void SetVisible(bool isVisible)
    {
        base.SetVisible(isVisible);
        // The sprite stays hidden until production is finished, even while the cloud is visible.
        GetComponent<SpriteRenderer>().enabled = leftTime <= 0 && isVisible;    
    }

    protected override void Resize(float scale)
    {
        // The scale is enlarged before the base call: a scale of 1 becomes 1.35.
        base.Resize(scale * 1.35f);
    }

    public void SetPos(UnityEngine.GameObject parent)
    {
        Vector3 spritePos = Cloud.getTopOfSprite(parent, gameObject, Cloud.CloudPos.BOTTOMCENTER);
        transform.localPosition = spritePos;
    }
}
