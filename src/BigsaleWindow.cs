/*
 * Shows one bigsale. OpenWindow reads the sale id from the content parameters, and Initialization
 * fills the title, countdown, character art and one BigsaleItem per bundle, then subscribes Tick
 * to the global timer. The countdown is kept in leftTime, lowered by one on each tick and
 * recomputed from endTime whenever server time syncs. When it reaches zero the window asks
 * SalesManager to refresh offers and closes itself. CloseWindow unloads the character sprite,
 * stops effects, destroys the created items and removes both event subscriptions, so each
 * OpenWindow must be matched by a CloseWindow.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Окно Bigsale'а
/// </summary>
[IAP]
public class BigsaleWindow :
    Window
{
    /// <summary>
    /// Префаб с Item'ами внутри Bigsale слота
    /// </summary>
    [SerializeField] private GameObject bigsalePrefab;
    /// <summary>
    /// Заголовок окна
    /// </summary>
    [SerializeField] private UILabel titleLabel;
    /// <summary>
    /// Заголовок таймера
    /// </summary>
    [SerializeField] private UILabel timerTitleLabel;
    /// <summary>
    /// Время, оставшееся до закрытия окна
    /// </summary>
    [SerializeField] private UILabel timerLabel;
    /// <summary>
    /// Спрайт персонажа, дающего задание
    /// </summary>
    [SerializeField] private UI2DSprite characterSprite;
    /// <summary>
    /// Задний фон
    /// </summary>
    [SerializeField] private GameObject background;

    [SerializeField] private GameObject moonStyleWindow;

    /// <summary>
    /// Sprite loaded from Resources for the character; kept so CloseWindow and SetCharacterSprite's
    /// callers can unload it.
    /// </summary>
    private Sprite _loadedSprite;

    /// <summary>
    /// Данные Bigsale'а
    /// </summary>
    private GameDataModel.BigsaleData bigSaleData;

    /// <summary>
    /// Время, в которое наступит окончание акции
    /// </summary>
    private int endTime;
    /// <summary>
    /// Время, оставшееся до закрытия окна
    /// </summary>
    private int leftTime;


    private void Initialization(string bigSaleId)
    {
        bigSaleData = SalesManager.Instance.GetBigsale(bigSaleId);
        timerTitleLabel.text = Lang.localeDictionary["flash:1382952379969"];
        titleLabel.text = bigSaleData.title;
        // Without an archive entry endTime and leftTime are reset to 0, so the window closes on
        // the first tick.
        endTime = 0;
        leftTime = 0;
        if (SalesManager.Instance._bigsaleArchive.ContainsKey(bigSaleId))
        {
            // duration is in hours. Example: startTime 1000 and duration 24 give endTime 87400; at
            // time 50000 leftTime is 37400.
            endTime = SalesManager.Instance._bigsaleArchive[bigSaleId].startTime + bigSaleData.duration * 3600;
            leftTime = endTime - UnixTime.instance.GetNowTime();
        }
        timerLabel.text = TimeConverter.timeToDaysWithHours(leftTime);

        SetCharacterSprite();

        var idsAndCounts = new System.Collections.Generic.Dictionary<BigsaleItem, int>();
        grid.GetComponent<UIGrid>().Reposition();
        foreach (var data in bigSaleData.items)
        {
            GameObject item = NGUITools.AddChild(grid.gameObject, bigsalePrefab);
            // Registered items are destroyed by ClearObjects when the window closes.
            objectsToClear.Add(item);
            BigsaleItem newComponent = item.GetComponent<BigsaleItem>();
            // The bundle's position in the list becomes its item id, which BigsaleItem puts into
            // its purchase path.
            newComponent.Initialization(data, bigSaleId, bigSaleData.items.IndexOf(data));
            idsAndCounts.Add(newComponent, data.count);
        }

        bool showMoonStyle = UnityEngine.Random.Range(0, 2) == 101010; // Всегда false
        NGUITools.SetActive(background, !showMoonStyle);
        NGUITools.SetActive(moonStyleWindow, showMoonStyle);

        if (showMoonStyle)
        {
            SetMoonStyle(idsAndCounts);
        }
        else
        {
            int itemNumberCounter = 0;
            // Items are ranked by count, largest first; OrderByDescending keeps list order for
            // equal counts. The rank is passed as itemNumber, so for a coin bundle rank 0 gets
            // sprite w_coins_6 and rank 1 gets w_coins_5.
            foreach (var bigsaleItem in idsAndCounts.OrderByDescending(count => count.Value))
            {
                if (itemNumberCounter == 0) // Самое большое, то, которое "БОльше"
                {
                    // Only the top-ranked item gets the darker background and the best-deal label.
                    bigsaleItem.Key.SetViewSettings(itemNumberCounter, 
                        new Color32(255, 205, 116, 255), true);
                }
                else
                {
                    bigsaleItem.Key.SetViewSettings(itemNumberCounter, 
                        new Color32(253, 240, 187, 255));
                }
                itemNumberCounter++;
            }
        }
        // Repositioning after all children exist lays them out in the grid.
        grid.GetComponent<UIGrid>().Reposition();
        // Subscribed last, after every field that Tick reads has been set.
        Timer.OnTick += Tick;
    }

    private void SetCharacterSprite()
    {
        var personageId = bigSaleData.personageID;
        
        // With no character widget nothing is loaded and no effects start.
        if (characterSprite != null)
        {
            // Ids 1 to 6 each pick a sprite and an offset; 2 and 6 share the professor art, and 5
            // shares the spirit art with the default case. Any other id is rewritten to 7 before
            // the effect call, so those sales get effect 7 rather than their own id.
            switch (personageId)
            {
                case 1:
                    _loadedSprite = Resources.Load<Sprite>("BigSprites/Quests/chief");
                    characterSprite.transform.localPosition = new Vector2(-400, 0);
                    break;
                case 2:
                    _loadedSprite = Resources.Load<Sprite>("BigSprites/Quests/professor");
                    characterSprite.transform.localPosition = new Vector2(-375, -25);
                    break;
                case 3:
                    _loadedSprite = Resources.Load<Sprite>("BigSprites/Quests/girl");
                    characterSprite.transform.localPosition = new Vector2(-350, -50);
                    break;
                case 4:
                    _loadedSprite = Resources.Load<Sprite>("BigSprites/Quests/boy");
                    characterSprite.transform.localPosition = new Vector2(-365, -35);
                    break;
                case 5:
                    _loadedSprite = Resources.Load<Sprite>("BigSprites/Quests/spirit");
                    characterSprite.transform.localPosition = new Vector2(-380, -80);
                    break;
                case 6:
                    _loadedSprite = Resources.Load<Sprite>("BigSprites/Quests/professor");
                    characterSprite.transform.localPosition = new Vector2(-375, -25);
                    break;
                default:
                    personageId = 7;
                    _loadedSprite = Resources.Load<Sprite>("BigSprites/Quests/spirit");
                    characterSprite.transform.localPosition = new Vector2(-380, -80);
                    break;
            }
            characterSprite.sprite2D = _loadedSprite;
            characterSprite.MakePixelPerfect();
            ParticleManager.instance.CreateVisualEffects(personageId, characterSprite);
        }
    }

    /// <summary>
    /// Обновляет таймер
    /// </summary>
    public override void RefreshTime()
    {
        // Recomputes from wall time, so drift from counting ticks is corrected on each server
        // sync.
        leftTime = endTime - UnixTime.instance.GetNowTime();
    }

    /// <summary>
    /// Делегат, определяющий действия в окне в зависимости от оставшегося времени
    /// </summary>
    private void Tick()
    {
        // Each tick removes one second from leftTime, and the label shows the rest as days with
        // hours.
        if (leftTime > 0) 
        {
            leftTime--;
            timerLabel.text = TimeConverter.timeToDaysWithHours(leftTime);
        } 
        else 
        {
            // The offer lists are refreshed at the moment the sale runs out, before the window
            // closes.
            SalesManager.Instance.UpdateOffers();
            CloseWindow();
        }
    }

    /// <summary>
    /// Действия, производимые при открытии окна
    /// </summary>
    /// <param name="id">Окно с какой страницы было открыто</param>
    /// <param name="contentParams">Контентные параметры (SID ордера, SID сезонного магазина, стоимость и т.д.)</param>
    public override void OpenWindow(int id, System.Collections.Hashtable contentParams)
    {
        base.OpenWindow(id, null);
        // saleId must be a string in contentParams; as yields null otherwise.
        Initialization(contentParams["saleId"] as string);
        
        // Анимация увеличения окна
        iTween.ScaleFrom(gameObject,
                         iTween.Hash(
                         "scale", Vector3.zero,
                         "time", 0.5f));

        // Server syncs correct leftTime while the window is open; the handler is removed again in
        // CloseWindow.
        UnixTime.OnServerTimeSync += RefreshTime;
    }

    /// <summary>
    /// Действия, производимые при закрытии окна
    /// </summary>
    /// <param name="CascadeClose">Закроются ли при закрытии окна все остальные, из которых оно было открыто</param>
    public override void CloseWindow(bool CascadeClose = false)
    {
        // The widget stops referencing the sprite before the asset is unloaded.
        characterSprite.sprite2D = null;
        Resources.UnloadAsset(_loadedSprite);
        ParticleManager.instance.StopVisualEffects();
        base.CloseWindow(CascadeClose);
        // iTween's ScaleFrom animates from zero up to the current scale, so a window closed
        // mid-animation is set back to full size; otherwise the next opening would grow only to
        // the partial scale.
        if (transform.localScale.x < 1)
        {
            transform.localScale = Vector3.one;
        }
        ClearObjects();
        // Without these removals, Tick would keep running on the closed window and would call
        // UpdateOffers and CloseWindow on each tick.
        Timer.OnTick -= Tick;
        UnixTime.OnServerTimeSync -= RefreshTime;
    }
    
    private void SetMoonStyle(System.Collections.Generic.Dictionary<BigsaleItem, int> idsAndCounts)
    {
        NGUITools.SetActive(background, false);
        NGUITools.SetActive(moonStyleWindow, true);

        int itemNumberCounter = 0;
        foreach (var bigsaleItem in idsAndCounts)
        {
            string titleText;
            Sprite spriteForItem;
            switch (itemNumberCounter)
            {
                case 0: 
                    titleText = "YOU";
                    spriteForItem = SpriteManager.instance.GetMaterialSpriteByName("asp_coll03");
                    break;
                case 1: 
                    titleText = "ARE";
                    spriteForItem = SpriteManager.instance.GetMaterialSpriteByName("asp_coll05");
                    break;
                default: 
                    titleText = "SLEEP";
                    spriteForItem = SpriteManager.instance.GetMaterialSpriteByName("asp_coll01");
                    break;
            }
            bigsaleItem.Key.SetSecretMoonStyle(titleText, spriteForItem);
            itemNumberCounter++;
        }
        
        titleLabel.text = "Nil novi sub luna";
        
        ParticleManager.instance.StopVisualEffects();
        Resources.UnloadAsset(_loadedSprite);
        _loadedSprite = Resources.Load<Sprite>("BigSprites/Quests/spirit");
        characterSprite.sprite2D = _loadedSprite;
        characterSprite.MakePixelPerfect();
        ParticleManager.instance.CreateVisualEffects(6, characterSprite);
    }
}
