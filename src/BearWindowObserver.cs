/*
 * Shared event hub kept as a ScriptableObject asset, so all components that reference the same
 * asset talk through it. Each Subscribe method attaches the hub's private Fire handlers to one
 * view's events, and each Unsubscribe method detaches them. The Fire handlers re-raise the
 * matching public event to whoever listens on the hub. Requests such as MaterialsRequired,
 * TotalPagesRequired and PageWithMaterialRequired carry a callback that the listener calls with
 * the answer, so the data flows back to the slot that asked and the hub stores nothing. Broadcasts
 * such as BearHunrgy, HighlightSlot and HiglightMaterialItem reach every subscribed slot, and each
 * slot filters by hut order and slot id itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BearWindowObserver : ScriptableObject
{
    #region Public events

    public event Action<int, int> SlotUnlocked;
    public event Action<int, int> SlotCollected;
    public event Action<int, int> SlotCancelled;
    /// <summary>
    /// The arguments are the page number and items per page; the listener answers by calling the
    /// callback with an array of material lists.
    /// </summary>
    public event Action<int, int, Action<List<BearWindowMaterialData>[]>> MaterialsRequired;
    /// <summary>
    /// Raised when a grid item is chosen; the fourth argument carries that item's CraftTimePerItem.
    /// </summary>
    public event Action<int, int, int, int> SlotFilled;
    public event Action<int> BearUnlocked;
    public event Action<int> BearFeed;
    public event Action<int, int> BearHunrgy;
    public event Action WindowClose;
    public event Action WindowOpen;
    /// <summary>
    /// Carries the items per container and a callback that receives the total page count.
    /// </summary>
    public event Action<int, Action<int>> TotalPagesRequired;
    public event Action<int, int> HighlightSlot;
    public event Action<int, int> TurnOffSlotHighlight;
    /// <summary>
    /// Carries a material sid and the items per container; the callback receives the material data
    /// that the free slot shows before it highlights that sid.
    /// </summary>
    public event Action<int, int, Action<List<BearWindowMaterialData>[]>> PageWithMaterialRequired;
    /// <summary>
    /// The arguments are hut order, slot id and material sid; free slots match the first two
    /// against their own.
    /// </summary>
    public event Action<int, int, int> HiglightMaterialItem;

    #endregion

    #region Subscribe\Unsubscribe 

    public void SubscribeHarvestSlot(BearWindowHarvestSlotItem harvestSlot)
    {
        // Each Subscribe adds a delegate without checking for an existing one, so subscribing the
        // same view twice makes each of its events relay twice; pair every Subscribe with one
        // Unsubscribe.
        harvestSlot.SlotCollected += FireSlotCollected;
    }

    public void UnsubscribeHarvestSlot(BearWindowHarvestSlotItem harvestSlot)
    {
        harvestSlot.SlotCollected -= FireSlotCollected;
    }
    
    public void SubscribeInQueueSlot(BearWindowInQueueSlotItem inQueueSlot)
    {
        inQueueSlot.SlotCancelled += FireSlotCancelled;
    }

    public void UnsubscribeInQueueSlot(BearWindowInQueueSlotItem inQueueSlot)
    {
        inQueueSlot.SlotCancelled -= FireSlotCancelled;
    }
    
    public void SubscribeFreeSlot(BearWindowFreeSlotItem freeSlot)
    {
        freeSlot.MaterialsRequired += FireMaterialsRequired;
        freeSlot.TotalPagesRequired += FireTotalPagesRequired;
        freeSlot.PageWithMaterialRequired += FirePageWithMaterialRequired;
    }

    public void UnsubscribeFreeSlot(BearWindowFreeSlotItem freeSlot)
    {
        freeSlot.MaterialsRequired -= FireMaterialsRequired;
        freeSlot.TotalPagesRequired -= FireTotalPagesRequired;
        freeSlot.PageWithMaterialRequired -= FirePageWithMaterialRequired;
    }
    
    public void SubscribeLockedSlot(BearWindowLockedSlotItem lockedSlot)
    {
        lockedSlot.SlotUnlocked += FireSlotUnlocked;
    }

    public void UnsubscribeLockedSlot(BearWindowLockedSlotItem lockedSlot)
    {
        lockedSlot.SlotUnlocked -= FireSlotUnlocked;
    }

    /// <summary>
    /// Bear items feed both BearFeed and BearUnlocked, and each carries only the hut order.
    /// </summary>
    public void SubscribeBearItem(BearWindowItem bearItem)
    {
        bearItem.BearFeed += FireBearFeed;
        bearItem.BearUnlock += FireBearUnlocked;
    }
    
    public void UnsubscribeBearItem(BearWindowItem bearItem)
    {
        bearItem.BearFeed -= FireBearFeed;
        bearItem.BearUnlock -= FireBearUnlocked;
    }

    public void SubscribeMaterialItem(BearWindowMaterialGridItem materialItem)
    {
        materialItem.OnSlotSelected += FireSlotFilled;
    }
    
    public void UnsubscribeMaterialItem(BearWindowMaterialGridItem materialItem)
    {
        materialItem.OnSlotSelected -= FireSlotFilled; 
    }
    
    /// <summary>
    /// The controller is the source of window open and close, the hunger broadcast and both
    /// highlight broadcasts.
    /// </summary>
    public void SubscribeController(BearWindowController controller)
    {
        controller.WindowClose += FireWindowClose;
        controller.BearHungry += FireBearHungry;
        controller.WindowOpen += FireWindowOpen;
        controller.HighlightSlot += FireHiglightSlot;
        controller.TurnOffSlotHighlight += FireTurnOffSlotHighlight;
        controller.HiglightMaterialItem += FireHiglightMaterialItem;
    }
    
    public void UnsubscribeController(BearWindowController controller)
    {
        controller.WindowClose -= FireWindowClose;
        controller.BearHungry -= FireBearHungry;
        controller.WindowOpen -= FireWindowOpen;
        controller.HighlightSlot -= FireHiglightSlot;
        controller.TurnOffSlotHighlight -= FireTurnOffSlotHighlight;
        controller.HiglightMaterialItem -= FireHiglightMaterialItem;
    }
    
    #endregion

    #region Fire events

    private void FireWindowClose()
    {
        WindowClose?.Invoke();
    }

    private void FireWindowOpen()
    {
        WindowOpen?.Invoke();
    }

    private void FireSlotUnlocked(int slotId, int orderInHut)
    {
        SlotUnlocked?.Invoke(slotId, orderInHut);
    }

    private void FireSlotCancelled(int slotId, int orderInHut)
    {
        SlotCancelled?.Invoke(slotId, orderInHut);
    }

    private void FireSlotCollected(int slotId, int orderInHut)
    {
        SlotCollected?.Invoke(slotId, orderInHut);
    }

    private void FireMaterialsRequired(int pageNum, int itemsPerPage, Action<List<BearWindowMaterialData>[]> callback)
    {
        MaterialsRequired?.Invoke(pageNum, itemsPerPage, callback);
    }
    
    private void FireSlotFilled(int slotId, int orderInHut, int materialSid, int materialCount)
    {
        SlotFilled?.Invoke(slotId, orderInHut, materialSid, materialCount);
    }

    private void FireBearUnlocked(int orderInHut)
    {
        BearUnlocked?.Invoke(orderInHut);
    }

    private void FireBearFeed(int orderInHut)
    {
        BearFeed?.Invoke(orderInHut);
    }
    
    /// <summary>
    /// The hub's public event is spelled BearHunrgy, and free slots subscribe under that name.
    /// </summary>
    private void FireBearHungry(int orderInHut, int slotId)
    {
        BearHunrgy?.Invoke(orderInHut, slotId);
    }

    private void FireTotalPagesRequired(int itemsPerContainer, Action<int> callback)
    {
        TotalPagesRequired?.Invoke(itemsPerContainer, callback);
    }

    private void FireHiglightSlot(int orderInHut, int slotId)
    {
        HighlightSlot?.Invoke(orderInHut, slotId);
    }
    
    private void FireTurnOffSlotHighlight(int orderInHut, int slotId)
    {
        TurnOffSlotHighlight?.Invoke(orderInHut, slotId);
    }

    /// <summary>
    /// The callback passes through unchanged, so the listener answers straight to the slot that
    /// asked.
    /// </summary>
    private void FirePageWithMaterialRequired(int materialSid, int itemsPerContainer,Action<List<BearWindowMaterialData>[]> callback)
    {
        PageWithMaterialRequired?.Invoke(materialSid, itemsPerContainer, callback);
    }

    private void FireHiglightMaterialItem(int orderInHut, int slotId, int materialSid)
    {
        HiglightMaterialItem?.Invoke(orderInHut, slotId, materialSid);
    }

    #endregion
}
