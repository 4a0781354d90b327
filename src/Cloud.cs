/*
 * Base component for cloud sprites attached to scene objects. At Start it scales itself from the
 * camera distance and draws itself above clouds started earlier. It scales again on each
 * CameraScale.OnCamera event, and it shows or hides its child sprites and particle emission on
 * InterfaceManager.OnInterfaceSwitch. Both subscriptions are added in OnEnable and removed in
 * OnDisable, so only enabled clouds react. The static helpers getTopOfSprite and getCloudPos
 * compute a local offset that sets a cloud above the tallest sprite of a parent object, corrected
 * by the cloud's own sprite bounds.
 */
using UnityEngine;
using System;
using System.Collections;

public class Cloud : MonoBehaviour, IClickable {

    /// <summary>
    /// Placement mode for getCloudPos. BOTTOMCENTER keeps x at 0, BOTTOMRIGHT shifts the cloud
    /// sideways by its sprite width, and NULL reads no bounds, so its offset is zero.
    /// </summary>
    public enum CloudPos{ BOTTOMCENTER, BOTTOMRIGHT, NULL };

    [SerializeField]
    private float defaultSize = 1f;

    [SerializeField]
    protected ParticleSystem partycles;

    /// <summary>
    /// While true, SetVisible leaves sprites and particles exactly as they are.
    /// </summary>
    private bool isLocked = false;

    /// <summary>
    /// Lets SubscribeOnInterface add switchOffHandler at most once. It is never reset, so once the
    /// handler has removed itself, later calls add nothing.
    /// </summary>
    private bool isSubscribed = false;
    protected float lastScale;

    protected virtual void Start() {
        // The absolute camera z picks the starting scale, then the sorting order is raised.
        SelfScale(Camera.main.transform.localPosition.z);
        ChangeSortingOrder();
    }

    protected virtual void OnEnable() {
        EnabledCloud();
    }

    protected virtual void OnDisable() {
        DisabledCloud();
    }

    protected virtual void EnabledCloud() {
        // DisabledCloud removes a new delegate instance. This works because delegates compare
        // equal when their target and method match.
        CameraScale.OnCamera += CameraResize;
        InterfaceManager.OnInterfaceSwitch += new InterfaceManager.interfaceSwitch(SetVisible);
    }

    protected virtual void DisabledCloud() {
        CameraScale.OnCamera -= CameraResize;
        InterfaceManager.OnInterfaceSwitch -= new InterfaceManager.interfaceSwitch(SetVisible);
    }

    protected virtual void CameraResize (float scale) {
        // With defaultSize 1 and a camera factor of 1.2, Resize receives 1.2.
        Resize(defaultSize * scale);
    }
    protected virtual void Resize(float scale) {
        // The target is reduced by a fixed factor, so Resize(1.0f) tweens to 0.57375 and sets the
        // particle startSize to 2.8 × 0.57375 ≈ 1.61. The x sign of the current localScale is kept
        // so a mirrored cloud stays mirrored. The scale tween takes half a second, but the
        // particle size changes at once.
        scale *= 0.57375f;
        Vector3 sign = new Vector3(1f * Mathf.Sign(transform.localScale.x), 1f, 1f);
        iTween.ScaleTo(gameObject, iTween.Hash("scale", sign * scale, "time", .5f));
        if(partycles != null) {
            partycles.startSize = 2.8f * scale;
        }
    }

    public virtual void BlockCloud(bool locked) {
        // Only stores the flag; it takes effect at the next SetVisible call.
        isLocked = locked;
    }

    public virtual void SetVisible(bool isVisible) {
        // During the teach phase or tutorial, a set CutsceneBase.cloudsEnabled forces the cloud
        // visible whatever value the interface switch sent.
        if(WorldManager.instance.IsTeachPhase || WorldManager.instance.IsTutorial){
            if(CutsceneBase.cloudsEnabled){
                isVisible = true;
            }

        }
        // если заблокированно не меняем инвизибл флаг
        if (!isLocked ) {
            // отключаем партикли
            if (partycles != null) {
                var emission = partycles.emission;
                emission.enabled = isVisible;
            }

            // Without includeInactive, only active children are found here, unlike in
            // ChangeSortingOrder.
            SpriteRenderer[] changedObjects = GetComponentsInChildren<SpriteRenderer>();
            foreach (SpriteRenderer item in changedObjects) {
                item.enabled = isVisible;
            }
        }
    }

    /// <summary>
    /// ShowHideMaterial, MouseUp and MouseDown do nothing in the base class.
    /// </summary>
    public virtual void ShowHideMaterial(bool show) {

    }

    public virtual void MouseUp() {

    }

    public virtual void MouseDown() {

    }

    /// <summary>
    /// Waits a random 10 to 20 seconds, bobs the cloud 0.5 units on y over 2 seconds, then starts a
    /// new copy of itself. Once started, it repeats for as long as the object's coroutines keep
    /// running.
    /// </summary>
    public virtual IEnumerator PunchPosition() {
        float randomTime = UnityEngine.Random.Range(10.0f, 20.0f);
        yield return new WaitForSeconds(randomTime);
        iTween.PunchPosition(gameObject, iTween.Hash("y", 0.5, "time", 2));
        StartCoroutine(PunchPosition());
    }

    /// <summary>
    /// Does nothing in the base class.
    /// </summary>
    public virtual void FlyAway () { }

    protected void SubscribeOnInterface() {
        if (!isSubscribed) {
            InterfaceManager.OnInterfaceSwitch += switchOffHandler;
            isSubscribed = true;
        }
    }

    /// <summary>
    /// Detaches itself the first time the interface is switched off; a true value leaves it
    /// attached.
    /// </summary>
    protected void switchOffHandler(bool enabled) {
        if (!enabled) {
            InterfaceManager.OnInterfaceSwitch -= switchOffHandler;
        }
    }

    protected  virtual void OnDestroy()
    {
        // Removing a handler that was never added has no effect, so this runs whether or not
        // SubscribeOnInterface was called.
        InterfaceManager.OnInterfaceSwitch -= switchOffHandler;
    }

    /// <summary>
    /// Below 5 the scale is 0.8, each further whole unit of distance adds 0.1, and 9 or more gives
    /// 1.3. For z = -6.5 the distance is 6.5, so Resize(1.0f) runs.
    /// </summary>
    public void SelfScale (float cameraZPos) {
        cameraZPos = Mathf.Abs(cameraZPos);
        if (cameraZPos < 5.0f) {
            Resize(0.8f);
            return;
        }
        if (cameraZPos >= 5.0f && cameraZPos < 6.0f) {
            Resize(0.9f);
            return;
        }
        if (cameraZPos >= 6.0f && cameraZPos < 7.0f) {
            Resize(1.0f);
            return;
        }
        if (cameraZPos >= 7.0f && cameraZPos < 8.0f) {
            Resize(1.1f);
            return;
        }
        if (cameraZPos >= 8.0f && cameraZPos < 9.0f) {
            Resize(1.2f);
            return;
        }
        if (cameraZPos >= 9.0f) {
            Resize(1.3f);
            return;
        }
    }

    /// <summary>
    /// True only for a non-null renderer tagged Cloud or AnimalCloud.
    /// </summary>
    public static bool CheckCloud(SpriteRenderer _spriteRenderer) {
        if (_spriteRenderer == null) return false;

        string tag = _spriteRenderer.tag;

        if (tag == "Cloud" || tag == "AnimalCloud") {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Shifts every child renderer, inactive ones included, by the shared static counter and then
    /// raises the counter by STEP. The first cloud gets +0, the second +10 and the third +20, so
    /// later clouds draw over earlier ones. The counter is not reset here.
    /// </summary>
    public virtual void ChangeSortingOrder() {
        SpriteRenderer[] changedObjects = GetComponentsInChildren<SpriteRenderer>(true);
        foreach (SpriteRenderer item in changedObjects) {
            item.sortingOrder += ADDITIONAL_ORDER;
        }
        ADDITIONAL_ORDER += STEP;
    }

    private static int ADDITIONAL_ORDER = 0;
    static int STEP = 10;


    /// <summary>
    /// x comes from the parent's capsule centre, or 0 without a capsule. y comes from the highest
    /// sprite top, which starts at 0 and so is never negative. The cloud's own offset is added, and
    /// for a Unit parent so is its MaterialSampleDeltaPosition.
    /// </summary>
    public static Vector3 getTopOfSprite (GameObject parent, GameObject cloudGO, CloudPos cloudPosType) {
        Vector3 pos = Vector3.zero;
        float top = 0;
        CapsuleCollider capsule = parent.GetComponent<CapsuleCollider>();
        float center = 0;
        if (capsule != null) {
            center = capsule.center.x;
        }
        top = 0;
        SpriteRenderer[] spriteRenders = parent.GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer spriteRenderer in spriteRenders) {
            // Skips clouds and the replace bar so they do not raise the top.
            if (spriteRenderer.gameObject.tag == "Cloud" || spriteRenderer.gameObject.tag == "AnimalCloud" || spriteRenderer.gameObject.tag == "ConfirmReplaceBar") {
                continue;
            }
            var spr = spriteRenderer.sprite;
            if (spr == null) {
                continue;
            }
            float second = spr.bounds.max.y;
            // Sprite bounds are local, so the child's local y is added; renderers on an object
            // with a Unit count at height 0. A sprite with max y 1.2 on a child at local y 0.3
            // gives a candidate of 1.5.
            var height = spriteRenderer.gameObject.GetComponent<Unit>() == null ? spriteRenderer.transform.localPosition.y : 0.0f;
            second += height;
            if (second > top) {
                top = second;
            }
        }
        // по необходимости корректируем top
        if (cloudPosType == CloudPos.BOTTOMCENTER && top < 0.5f)
            top = 0.5f;

        pos = new Vector3(center, top, 0);
        pos += getCloudPos(cloudGO, cloudPosType);

        Unit unit = parent.GetComponent<Unit>();
        if (unit) {
            var deltaPos = unit.MaterialSampleDeltaPosition;
            pos += new Vector3(deltaPos.x, deltaPos.y, 0);
        }

        return pos;
    }

    /// <summary>
    /// Returns the offset that lifts the cloud above its anchor. Bottom starts at 0 and only
    /// decreases, so the returned y is never negative. For BOTTOMCENTER, a tallest sprite of height
    /// 2 gives bottom -0.5 and y 0.5. For BOTTOMRIGHT, the lowest bounds min y is used and x is the
    /// widest bounds max x.
    /// </summary>
    public static Vector3 getCloudPos (GameObject cloudGO, CloudPos posType) {

        Vector3 cloudPos = Vector3.zero;
        float bottom = 0;
        float srtingSize = 0;
        if (posType == CloudPos.BOTTOMCENTER || posType == CloudPos.BOTTOMRIGHT) {
            if (cloudGO.GetComponent<Cloud>() != null) {
                SpriteRenderer[] spriteRenders = cloudGO.GetComponentsInChildren<SpriteRenderer>();
                foreach (SpriteRenderer spriteRenderer in spriteRenders) {
                    var spr = spriteRenderer.sprite;
                    if (spr == null) {
                        continue;
                    }
                    float second = posType == CloudPos.BOTTOMRIGHT ? spr.bounds.min.y : -spr.bounds.size.y / 4;
                    if (second < bottom) {
                        bottom = second;
                    }
                    float sizeX = spr.bounds.max.x;
                    if (sizeX > srtingSize) {
                        srtingSize = sizeX;
                    }
                }
            }
        }
        // The side flips with the sign of the parent's x scale: a parent scale of 1 and a widest
        // max x of 0.8 give an x of -0.8. The parent is read for every posType, so cloudGO needs a
        // parent.
        float coud_size = cloudGO.transform.parent.transform.localScale.x > 0 ? -srtingSize : srtingSize;
        cloudPos = new Vector3(posType == CloudPos.BOTTOMRIGHT ? coud_size : 0, -bottom, 0);

        return cloudPos;
    }
}
