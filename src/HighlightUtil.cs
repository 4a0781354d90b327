/*
 * Highlights one game object at a time for a few seconds by combining optional effects. These are
 * a bobbing arrow, particles circling the sprite, an outline material, a higher sorting layer and
 * an enlarged collider. All state is static, so a new HighlightObject call first stops the pending
 * reset and undoes the previous highlight. ImmediateReset reads the flags from the last call to
 * know which effects to undo. It runs after HIGHLIGHT_TIME through a coroutine hosted on
 * CoroutineManager, because this plain class cannot run coroutines itself.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Util for highlighting objects. Current implementation allows highlighting different objects with different buildings.
/// With GameObject params that need to be highlighted.
/// </summary>
public class HighlightUtil
{
    /// <summary>
    /// Seconds a highlight stays before ResetAll undoes it.
    /// </summary>
    public static float HIGHLIGHT_TIME = 3.0f;
    private static string prevLayerName = string.Empty;
    private static readonly string UnderlayerLayerName = "OverUnits";
    /// <summary>
    /// Sorting order applied together with the OverUnits layer.
    /// </summary>
    private static int underlayerSortingOrder;
    private static int prevSortingOrder = 0;
    /// <summary>
    /// Pending ResetAll run, kept so it can be cancelled when a new highlight starts.
    /// </summary>
    private static UnityEngine.Coroutine currentResetCoroutine;
    /// <summary>
    /// Shared material the target's sprite had before the outline was applied, put back on reset.
    /// </summary>
    private static UnityEngine.Material base_mat;
    private static UnityEngine.Material outline_mat;
    private static GameObject particle;
    private static GameObject instantiateArrow;
    private static GameObject currentTarget;

    /// <summary>
    /// Effects chosen by the last HighlightObject call; ImmediateReset reads them to decide what to
    /// undo.
    /// </summary>
    private static bool withArrow;
    private static bool withColor;
    private static bool withParticle;
    private static bool overAll;
    private static bool increasedCollider;
    /// <summary>
    /// Original collider dimensions: the size for a box, the radius in x for a sphere, and the
    /// radius in x and height in y for a capsule. Only one set is kept, matching the most recent
    /// target.
    /// </summary>
    private static Vector3 lastColliderSize;

    public static void HighlightObject(GameObject target, bool withArrow = true, bool withColor = true, bool withParticle = true, bool overAll = true, bool increasedCollider = true)
    {
        // The previous reset runs before the flags below are replaced, so it undoes exactly the
        // effects that were applied last time.
        if (currentResetCoroutine != null)
        {
            CoroutineManager.instance.StopCoroutine(currentResetCoroutine);
            ImmediateReset(currentTarget);
        }
        HighlightUtil.withArrow = withArrow;
        HighlightUtil.withColor = withColor;
        HighlightUtil.withParticle = withParticle;
        HighlightUtil.overAll = overAll;
        HighlightUtil.increasedCollider = increasedCollider;

        currentTarget = target;
        // A null target still clears the old highlight and records the flags, but nothing is
        // applied and no reset is scheduled.
        if (target == null)
        {
            return;
        }
        if (withArrow)
        {
            MarkWithArrow(target);
        }
        if (withParticle)
        {
            WithParticle(target);
        }
        if (withColor)
        {
            WithColor(target);
        }
        if (overAll)
        {
            OverAll(target);
        }
        if (increasedCollider)
        {
            IncreaseCollider(target);
        }
        currentResetCoroutine = CoroutineManager.instance.StartCoroutine(ResetAll(target));
    }

    /// <summary>
    /// Grows a box, sphere or capsule collider by half so it is easier to hit, saving the original
    /// in lastColliderSize. Other collider types, or no collider, are left alone. Example: a box of
    /// size (2, 1, 2) becomes (3, 1.5, 3).
    /// </summary>
    public static void IncreaseCollider(GameObject target)
    {
        Collider collider = target.GetComponent<Collider>();
        if (collider is BoxCollider)
        {
            IncreaseBoxCollider(collider);
        }
        if (collider is SphereCollider)
        {
            IncreaseSphereCollider(collider);
        }
        if (collider is CapsuleCollider)
        {
            IncreaseCapsuleCollider(collider);
        }
    }

    /// <summary>
    /// Restores the dimensions saved by IncreaseCollider, reading them according to the collider's
    /// current type.
    /// </summary>
    public static void ResetCollider(GameObject target)
    {
        Collider collider = target.GetComponent<Collider>();
        if (collider is BoxCollider)
        {
            ResetBoxCollider(collider);
        }
        if (collider is SphereCollider)
        {
            ResetSphereCollider(collider);
        }
        if (collider is CapsuleCollider)
        {
            ResetCapsuleCollider(collider);
        }
    }

    private static void ResetBoxCollider(Collider collider)
    {
        BoxCollider b_collider = (BoxCollider)collider;
        b_collider.size = lastColliderSize;
    }

    private static void ResetSphereCollider(Collider collider)
    {
        SphereCollider b_collider = (SphereCollider)collider;
        b_collider.radius = lastColliderSize.x;
    }

    private static void ResetCapsuleCollider(Collider collider)
    {
        CapsuleCollider b_collider = (CapsuleCollider)collider;
        b_collider.radius = lastColliderSize.x;
        b_collider.height = lastColliderSize.y;
    }

    private static void IncreaseBoxCollider(Collider collider)
    {
        BoxCollider b_collider = (BoxCollider)collider;
        lastColliderSize = b_collider.size;
        b_collider.size = lastColliderSize * 1.5f;
    }

    private static void IncreaseSphereCollider(Collider collider)
    {
        SphereCollider b_collider = (SphereCollider)collider;
        lastColliderSize.x = b_collider.radius;
        b_collider.radius = lastColliderSize.x * 1.5f;
    }

    private static void IncreaseCapsuleCollider(Collider collider)
    {
        CapsuleCollider b_collider = (CapsuleCollider)collider;
        lastColliderSize.x = b_collider.radius;
        lastColliderSize.y = b_collider.height;
        b_collider.radius = lastColliderSize.x * 1.5f;
        b_collider.height = lastColliderSize.y * 1.5f;
    }

    /// <summary>
    /// Keeps the sprite's shared material, copies its main texture into the outline material, tints
    /// it opaque yellow and assigns it to the sprite.
    /// </summary>
    public static void WithColor(GameObject target)
    {
        base_mat = target.GetComponentInChildren<SpriteRenderer>().sharedMaterial;
        outline_mat = MaterialManager.instance.outlineMaterial;
        Texture tex = base_mat.GetTexture("_MainTex");
        outline_mat.SetTexture("_MainTex", tex);
        outline_mat.color = new Color(1.0f, 1.0f, 0.0f, 1f);
        target.GetComponentInChildren<SpriteRenderer>().material = outline_mat;
    }

    /// <summary>
    /// Adds at most one quest arrow: nothing is added while QuestTipsControllerManager reports one.
    /// The arrow sits above the sprite's top by half its own height, treating 100 pixels as one
    /// unit, in the Cloud layer at order 32000. Example: a 64 px arrow over sprite bounds reaching
    /// 1.2 sits at local y 1.52.
    /// </summary>
    public static void MarkWithArrow(GameObject markObject)
    {
        if (QuestTipsControllerManager.instance.HasArrow)
        {
            return;
        }
        float yOffset;
        SpriteRenderer spriteRendererComponent = markObject.GetComponent<SpriteRenderer>();
        if (spriteRendererComponent != null)
        {
            yOffset = spriteRendererComponent.sprite.bounds.max.y;
        }
        else
        {
            // Without a SpriteRenderer on the object itself, its world y position is used as the
            // local offset.
            yOffset = markObject.transform.position.y;
        }

        instantiateArrow = new GameObject();
        instantiateArrow.name = "MarkArrow";
        SpriteRenderer spriteRenderer = instantiateArrow.AddComponent<SpriteRenderer>();
        spriteRenderer.material = MaterialManager.instance.fallingSpriteMaterial;
        spriteRenderer.sortingLayerName = "Cloud";
        spriteRenderer.sortingOrder = 32000;
        spriteRenderer.sprite = SpriteManager.instance.arrowSprite;
        float point = spriteRenderer.sprite.textureRect.height / 2f * 0.01f;
        instantiateArrow.transform.parent = markObject.transform;
        instantiateArrow.transform.eulerAngles = new Vector3(-20f, 0f, 0f);
        instantiateArrow.transform.localPosition = new Vector3(0, yOffset + point, 0);
        PunchPosition(instantiateArrow);
        instantiateArrow.AddComponent<ArrowMissionHelp>();
        QuestTipsControllerManager.instance.HasArrow = true;
    }

    /// <summary>
    /// Makes the object bob upward by one unit in a repeating 2.5-second iTween punch.
    /// </summary>
    public static void PunchPosition(GameObject punchObject)
    {
        Hashtable puncHash = new Hashtable();
        puncHash.Add("y", 1);
        puncHash.Add("looptype", iTween.LoopType.loop);
        puncHash.Add("time", 2.5f);
        iTween.PunchPosition(punchObject, puncHash);
    }

    /// <summary>
    /// Spawns the yellow stars effect under the sprite, keeping its local transform. It loops in
    /// local space around the sprite bounds, from bottom-left through top-left, top-right and
    /// bottom-right back to the start, offset by -0.25 in z. Each loop takes 3 seconds at constant
    /// speed.
    /// </summary>
    public static void WithParticle(GameObject target)
    {
        particle = UnityEngine.Object.Instantiate<GameObject>(ParticleManager.instance.GetParticle(ParticleType.YellowStarsSelection));
        var spriteRenderer = target.transform.GetComponentInChildren<SpriteRenderer>();
        particle.transform.SetParent(spriteRenderer.transform, false);
        particle.GetComponent<Renderer>().sortingOrder = 3400;
        particle.GetComponent<Renderer>().sortingLayerName = "Unit";

        Bounds bounds = spriteRenderer.sprite.bounds;
        float zoff = -0.25f;
        Vector3[] path = new Vector3[] { new Vector3(bounds.min.x, bounds.min.y, bounds.min.z + zoff), new Vector3(bounds.min.x, bounds.max.y, bounds.min.z + zoff), new Vector3(bounds.max.x, bounds.max.y, bounds.min.z + zoff), new Vector3(bounds.max.x, bounds.min.y, bounds.min.z + zoff), new Vector3(bounds.min.x, bounds.min.y, bounds.min.z + zoff) };

        iTween.MoveTo(particle, iTween.Hash("islocal", true, "looptype", iTween.LoopType.loop, "path", path
            , "easetype", iTween.EaseType.linear, "movetopath", false, "time",
            3));
    }

    /// <summary>
    /// Remembers the sprite's layer and order, then moves it to the OverUnits layer so it draws
    /// over other units.
    /// </summary>
    public static void OverAll(GameObject target)
    {
        var spriteRenderer = target.transform.GetComponentInChildren<SpriteRenderer>();
        prevLayerName = spriteRenderer.sortingLayerName;
        prevSortingOrder = spriteRenderer.sortingOrder;

        spriteRenderer.sortingLayerName = UnderlayerLayerName;
        spriteRenderer.sortingOrder = underlayerSortingOrder;
    }

    /// <summary>
    /// Waits HIGHLIGHT_TIME seconds of scaled time, then undoes the highlight.
    /// </summary>
    public static IEnumerator ResetAll(GameObject target)
    {
        yield return new WaitForSeconds(HIGHLIGHT_TIME);
        ImmediateReset(target);
    }

    /// <summary>
    /// Undoes each effect enabled by the last flags. A null or destroyed target skips the sprite
    /// steps, while the particle and arrow are removed through their own references. Both
    /// references are then cleared so a later reset does not destroy them twice.
    /// </summary>
    public static void ImmediateReset(GameObject target)
    {
        if (overAll && target != null)
        {
            var spriteRenderer = target.transform.GetComponentInChildren<SpriteRenderer>();
            spriteRenderer.sortingLayerName = prevLayerName;
            spriteRenderer.sortingOrder = prevSortingOrder;
        }
        if (withParticle && particle != null)
        {
            UnityEngine.Object.Destroy(particle);
        }
        if (withArrow && instantiateArrow != null)
        {
            UnityEngine.Object.Destroy(instantiateArrow);
        }
        if (withColor && target != null)
        {
            target.GetComponentInChildren<SpriteRenderer>().material = base_mat;
        }
        if (increasedCollider && target != null)
        {
            ResetCollider(currentTarget);
        }
        particle = null;
        instantiateArrow = null;
    }
}
