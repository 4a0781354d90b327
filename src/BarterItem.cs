/*
 * Shows one barter offer as a row, using only the first required material and the first output,
 * and colours the exchange button yellow or gray depending on whether stock covers the required
 * amount. The check re-runs on every stock update. Exchange re-checks the amount, takes the input,
 * adds the output, reports a quest action and spawns a flying reward item. When stock is short it
 * pulses the want item's substrates instead. Init must run before Refresh or Exchange because both
 * read _itemData, and OnDisable removes the stock subscription that Init adds.
 */
using System.Collections;
using System.Linq;
using GameDataModel;
using UnityEngine;


public class BarterItem : MonoBehaviour
{
    public BarterWantItem WantItem;
    public BarterOffersItem OffersItem;
    public UIButton ExchangeButton;
    public UISprite ExchangeButtonSprite;
    public UILabel ExchangeButtonLabel;
    public UISprite    Arrow;
    public GameObject backShine;
    public TweenAlpha backShineAlphaTween;

    private BarterData _itemData;

    public void Init(BarterData itemData)
    {
        ExchangeButtonLabel.text = Lang.localeDictionary["flash:1393580181245"];
        _itemData = itemData;
        NGUITools.SetActive(backShine, false);
        // Refresh runs once before subscribing so the row is correct immediately, not only after
        // the next stock change.
        Refresh();
        Stock.OnStockUpdate += Refresh;
    }

    private void Refresh()
    {
        WantItem.Init(_itemData.Items.First().Key, _itemData.Items.First().Value);
        OffersItem.Init(_itemData.Outs.First().Key, _itemData.Outs.First().Value);

        // Example: the offer wants 5 and stock holds 5, so the button is yellow and the arrow is
        // opaque; with 4 in stock it is gray and the arrow drops to half alpha.
        if (_itemData.Items.First().Value <= Stock.instance.GetMaterialCount(_itemData.Items.First().Key))
        {
            ExchangeButtonSprite.spriteName = "YellowBttn64";
            ExchangeButton.normalSprite = "YellowBttn64";
            Arrow.alpha = 1f;
        }
        else
        {
            ExchangeButtonSprite.spriteName = "GrayBttn64";
            ExchangeButton.normalSprite = "GrayBttn64";
            Arrow.alpha = 0.5f;
        }
    }

    public void Exchange()
    {
        SoundManager.Instance.PlaySingle("Click");
        // The gray style only changes sprites, so the amount is checked again here; a short stock
        // pulses the want item instead of exchanging.
        if (_itemData.Items.First().Value > Stock.instance.GetMaterialCount(_itemData.Items.First().Key))
        {
            ScaleButton();
            return;
        }
        Stock.instance.Take(_itemData.Items.First().Key, _itemData.Items.First().Value, null);
        Stock.instance.Add(_itemData.Outs.First().Key, _itemData.Outs.First().Value);

        // The output sid is reported as a barter exchange action with a count of 1.
        QuestManager.instance.CheckAction("barter", "exchange", _itemData.Outs.First().Key, 1, 0.5f);

        MakeFly();
    }

    private void MakeFly()
    {
        Vector3 scale = new Vector3(1.6f, 1.6f, 1.6f);
        OverDepthItems.instance.SetActive(true);
        GameObject item = NGUITools.AddChild(OverDepthItems.instance.gameObject, PrefabsManager.instance.buyedItem);
        item.transform.position = transform.position;
        item.transform.localScale = scale;
        int factor;
        // Spawn x below -100 gives factor 1, any other position gives -1; the value is passed to
        // boom.
        if (item.transform.position.x < -100)
            factor = 1;
        else factor = -1;

        item.GetComponent<CollectedItem>().sid = _itemData.Outs.First().Key;
        item.GetComponent<CollectedItem>().achievement = true;
        NGUITools.SetActive(item.GetComponent<CollectedItem>().shine, true);
        var link1 = item.GetComponent<CollectedItem>();
        link1.StartCoroutine(link1.boom(true, Vector3.zero, 1.5f, factor));
        OverDepthItems.instance.LastObjectSpawned(item);
    }

    public IEnumerator ShineItem()
    {
        // Waits 0.6 seconds, then rewinds the alpha tween before playing, so repeated calls replay
        // the fade from its start.
        yield return new WaitForSeconds(0.6f);
        NGUITools.SetActive(backShine, true);
        backShineAlphaTween.ResetToBeginning();
        backShineAlphaTween.PlayForward();
    }
    
    public void DisableGlow()
    {
        NGUITools.SetActive(backShine, false);
    }
    
    void OnEnable()
    {
    }

    private void OnDisable()
    {
        // This matches the subscription made in Init, so a disabled row stops reacting to stock
        // changes.
        Stock.OnStockUpdate -= Refresh;
        NGUITools.SetActive(backShine, false);
    }

    public void ScaleButton()
    {
        // Each substrate is activated, played forward and rewound, for the button substrate and
        // then the search button substrate.
        WantItem.btnSubstrate.gameObject.SetActive(true);
        WantItem.btnSubstrate.PlayForward();
        WantItem.btnSubstrate.ResetToBeginning();
        WantItem.searchButtonSubstrate.gameObject.SetActive(true);
        WantItem.searchButtonSubstrate.PlayForward();
        WantItem.searchButtonSubstrate.ResetToBeginning();
    }
}
