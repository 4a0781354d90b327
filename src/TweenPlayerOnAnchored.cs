/*
 * Slides a target object in along x each time this component is enabled. The first enable waits
 * briefly before tweening; later enables tween at once.
 */
using System.Collections;
using UnityEngine;

public class TweenPlayerOnAnchored : MonoBehaviour
{
    [SerializeField] private GameObject gameObjectToTween;
    [SerializeField] private float fromX;

    private bool _isAnchored;

    private void OnEnable()
    {
        if (_isAnchored)
        {
            Move();
        }
        else
        {
            StartCoroutine(FistTimeTween());
        }
    }

    private IEnumerator FistTimeTween()
    {
        // Delays the first tween by 0.01 seconds before the position is read.
        yield return new WaitForSeconds(0.01f);
        _isAnchored = true;

        Move();
    }

    private void Move()
    {
        float currentX = gameObject.transform.localPosition.x;

        // Moves the target over one second from x equal to this object's local x plus fromX back
        // to its current local position.
        iTween.MoveFrom(gameObjectToTween,
                        iTween.Hash("x", currentX + fromX, "time", 1f, "islocal", true));
    }
}
