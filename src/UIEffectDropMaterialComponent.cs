/*
 * Plays a collect effect at its object: a sound and a particle, then count drop items spawned one
 * at a time as children, on the UI layer and at a very high sorting order. The component and its
 * initiator are destroyed when the last spawned item is destroyed, or at once when count is 0 or
 * less.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIEffectDropMaterialComponent : UIEffectBaseComponent
{
    public void PlayEffect(GameObject Initiator, int Sid, int Count)
    {
        base.PlayEffect(Initiator);
        SoundManager.Instance.PlaySingle("TreasureCollect");
        GameObject particleObject = ParticleManager.instance.GenerateParticle(ParticleType.LightAirGreen, transform, new Vector3(), 5, new Vector3());
        StartCoroutine(InstantiateMaterials(Sid, Count));
    }

    public IEnumerator InstantiateMaterials(int sid, int count)
    {
        // Waits one frame before spawning.
        yield return null;
        GameObject coinsObjectPrefab = PrefabsManager.instance.dropAnimatedItem;
        List<DropAnimatedItem> dropAnimatedItems = new List<DropAnimatedItem>();

        for (var i = 0; i < count; i++)
        {
            // Gap between spawns: 0.1 seconds for fewer than five items, 0.2 seconds otherwise.
            // Example: 3 items take 0.2 seconds in all, and 6 items take 1 second.
            float time = count < 5 ? 0.1f : 0.2f;
            GameObject go = (GameObject)Instantiate(coinsObjectPrefab, transform.position, Quaternion.Euler(new Vector3(CameraControl.CAMERA_Z_ROTATION, 0f, 0f)));
            go.transform.SetParent(transform, true);
            go.layer = LayerMask.NameToLayer(UIObjectLayer);
            DropAnimatedItem dropAnimatedItem = go.GetComponent<DropAnimatedItem>();
            dropAnimatedItem.sid = sid;
            dropAnimatedItem.PlayDropAnim(0.2f);
            dropAnimatedItems.Add(dropAnimatedItem);
            SpriteRenderer bonusItemSprite = dropAnimatedItem.SpriteRenderer;
            bonusItemSprite.sortingLayerName = OverUISortingLayer;
            bonusItemSprite.sortingOrder = 32000;

            // There is no wait after the last item.
            if (count > 0 && i < count - 1)
                yield return new WaitForSeconds(time);
        }

        // Only the last item's destruction ends the effect; a negative count also ends it at once.
        if (count > 0)
            dropAnimatedItems[count - 1].OnItemDestroy += DestroyThisEffect;
        else
            DestroyThisEffect();
    }
}
