/*
 * Moves an object by NGUI drag deltas. OnDrag scales each pixel delta by the UI root's
 * pixelSizeAdjustment and adds it to a running total, which FixedUpdate copies into localPosition.
 */
using UnityEngine;

public class DragOutObject : MonoBehaviour {

    /// <summary>
    /// Starts at zero, so the object moves to its local origin on the first FixedUpdate.
    /// </summary>
    private Vector3 needTransform;

    private Transform thisTransform;
    UIRoot mRoot;

    void Start () {
        thisTransform = transform;
        mRoot = NGUITools.FindInParents<UIRoot>(thisTransform.parent);

    }

    void FixedUpdate () {
        thisTransform.localPosition = needTransform;
    }
    void OnDrag (Vector2 delta) {
        OnDragDropMove((Vector3)delta * mRoot.pixelSizeAdjustment);
    }

    public void OnDragDropMove(Vector3 delta)
    {
        needTransform += delta;
    }
}
