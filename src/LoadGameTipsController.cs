/*
 * Cycles loading-screen tips. Initialize stores the label, fills the list of locale keys and
 * starts TipsShow. TipsShow picks a random key that differs from the last one, waits until Lang's
 * dictionary exists, shows the text for five seconds and then starts itself again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoadGameTipsController : MonoBehaviour
{
    List<string> tips;

    string lastTip;

    UILabel tipsLabel;

    float time = 5f;

    public void Initialize(UILabel label)
    {
        tipsLabel = label;

        FillTipsTexts();

        StartCoroutine(TipsShow());
    }

    void FillTipsTexts()
    {
        tips = new List<string>(new string[]
        {
           "flash:1507730807234",
		   "flash:1507730881802",
		   "flash:1507730913268",
		   "flash:1507730964874",
		   "flash:1507731000089",
		   "flash:1507731045177",
		   "flash:1507731072578",
		   "flash:1507731097283",
		   "flash:1507731121682",
		   "flash:1507731172890",
		   "flash:1493117129838",
		   "flash:1493117578981",
		   "flash:1493117608621",
		   "flash:1493117641164"
        });
    }

    public IEnumerator TipsShow()
    {
        int random = Random.Range(0, tips.Count);

        string curTips = tips[random];

        // A repeat of the last key ends this run and starts a new draw, so the same tip never
        // shows twice in a row.
        if (curTips == lastTip)
        {
            StartCoroutine(TipsShow());
            yield break;
        }

        // The keys are only looked up after the locale dictionary has loaded.
        while (Lang.localeDictionary == null)
        {
            yield return null;
        }

        tipsLabel.text = Lang.localeDictionary[curTips];
        lastTip = curTips;

        yield return new WaitForSeconds(time);

        StartCoroutine(TipsShow());
    }
}
