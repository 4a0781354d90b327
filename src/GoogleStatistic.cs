/*
 * Sends purchase, level, tutorial, Facebook login and gem-spend events to Google Analytics as
 * event hits. Each hit is built from a category, an action and, where given, a label and value,
 * and a warning marker is logged after it. The component survives scene loads, and googleAnalytics
 * must be assigned in the Inspector because every logging method calls it directly.
 */
using UnityEngine;

public class GoogleStatistic : MonoBehaviour
{
    [SerializeField] public GoogleAnalyticsV4 googleAnalytics;

    private void Awake()
    {
        DontDestroyOnLoad(this);
        SubscribeOnEventsForGoogleAnalitics();
    }
    
    void SubscribeOnEventsForGoogleAnalitics()
    {
    }

    /// <summary>
    /// A null order logs nothing. Otherwise category is the order type, action the market id, label
    /// the currency and value the cost.
    /// </summary>
    public void GAstat_LogPurchase(IAP.IAPSystem.IAPBridge.OrderData purchaseData)
    {
        if (purchaseData == null)
            return;

        googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory(purchaseData.type)
            .SetEventAction(purchaseData.marketId)
            .SetEventLabel(purchaseData.currency)
            .SetEventValue(purchaseData.cost));
        
        Debug.LogWarning("-----------------Purchase");
    }

    public void GAstat_LevelAchived(string level)
    {
        // level must be a decimal integer string, because int.Parse throws on anything else. For
        // example "7" is sent as value 7.
        googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("LevelAchived")
            .SetEventAction("Achived").SetEventValue(int.Parse(level)));
        
        Debug.LogWarning("-----------------Level");
    }

    public void GAstat_CompletedTutorial()
    {
        googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Tutorial").SetEventAction("Complete"));
        
        Debug.LogWarning("-----------------Tutorial");
    }

    public void GAstat_CompletedRegistrationFB()
    {
        // The value is the user's current level, read from UserManager.instance when the call is
        // made.
        googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("FB").SetEventAction("LogIn")
            .SetEventValue(UserManager.instance.userLevel));
        
        Debug.LogWarning("-----------------FB");
    }

    public void GAstat_SpentCredits(int gemsAmount)
    {
        // The label combines the current level with the text, for example "Level 12", and the
        // value is the number of gems spent.
        googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Spend").SetEventAction("GEMS")
            .SetEventLabel("Level " + UserManager.instance.userLevel)
            .SetEventValue(gemsAmount));
        
        Debug.LogWarning("-----------------SpendCreds");
    }
}
