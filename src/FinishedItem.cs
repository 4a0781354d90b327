/*
 * Shows the icon of a finished product and, when it is taken, launches a flying reward copy from
 * the icon's position. Initialization sets the sprite for a sid. OnTakeButtonClick clears the icon
 * and spawns the flying object, which is tracked so that OnDisable can destroy any copy still
 * alive.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FinishedItem : MonoBehaviour
{
    public UI2DSprite icon;

    private int sid;

    /// <summary>
    /// Flying objects spawned by MakeFly; they are destroyed and the list is emptied each time this
    /// component is disabled.
    /// </summary>
    private List<GameObject> spawnedObjects = new List<GameObject>();

    private void OnDisable()
    {
        this.CleanOldObjects();
    }
    public void Initialization(int sid,  int spriteSizeX = 100,  int spriteSizeY = 100)
    {
        this.sid = sid;

        this.icon.sprite2D = SpriteManager.instance.GetSprite(sid);

        // Fits the sprite into a box of spriteSizeX by spriteSizeY, which is 100 by 100 unless
        // other sizes are given.
        SpriteManager.MakeSpritePerfect(this.icon, spriteSizeX, spriteSizeY);
    }
    public void OnTakeButtonClick()
    {
        // The icon is cleared before the flying copy starts, but the stored sid is still passed on
        // to it.
        icon.sprite2D = null;
        MakeFly(this.sid, this.icon.transform);
    }
    public void RefreshFinishedItem(int sid)
    {
        this.Initialization(sid);
    }

    private void MakeFly(int rewardId, Transform parentTrans)
    {

        int itemCount = 1;
        Vector3 itemScale = new Vector3(1.6f, 1.6f, 1.6f);

        // The over-depth layer is activated first because each copy is added as its child.
        OverDepthItems.instance.SetActive(true);

        for (int i = 0; i < itemCount; i++)
        {
            GameObject buyedItem = NGUITools.AddChild(OverDepthItems.instance.gameObject, PrefabsManager.instance.buyedItem);

            buyedItem.transform.position = parentTrans.position;

            buyedItem.transform.localScale = itemScale;
            // Flight direction depends on the start x: a value left of -100 gives 1 and anything
            // else gives -1. For example, x = -250 gives 1 and x = 40 gives -1.
            int direction = 0;
            if (buyedItem.transform.position.x < -100)
            {
                direction = 1;
            }
            else
            {
                direction = -1;
            }
            buyedItem.GetComponent<CollectedItem>().sid = rewardId;
            buyedItem.GetComponent<CollectedItem>().achievement = true;
            NGUITools.SetActive(buyedItem.GetComponent<CollectedItem>().shine, true);
            buyedItem.GetComponent<CollectedItem>().StartCoroutine(buyedItem.GetComponent<CollectedItem>().boom(true, Vector3.zero, 1.5f, direction));
            OverDepthItems.instance.LastObjectSpawned(buyedItem);

            spawnedObjects.Add(buyedItem);
        }
    }

    private void CleanOldObjects()
    {
        spawnedObjects.ForEach(obj =>
        {
            UnityEngine.Object.Destroy(obj);
        });
        spawnedObjects.Clear();
    }

    public int GetOutSid()
    {
        // Looks up the crafting record whose id is the picked unit's ExtraInfo parsed as an int,
        // and returns its Out sid. It throws if ExtraInfo is not numeric.
        GameDataModel.CraftingData currentCraftingData = GameData.GetModel<GameDataModel.CraftingDataModels>().GetCrafting(Int32.Parse(RaycastThrow.Instance.pickedUnit.GetComponent<Unit>().ExtraInfo));
        int sid = currentCraftingData.Out;

        return sid;
    }
}
