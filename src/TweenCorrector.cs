/*
 * Restores the local position and scale captured by Initialize each time the object is re-enabled.
 * Before Initialize is called, enabling changes nothing.
 */
using UnityEngine;

public class TweenCorrector : MonoBehaviour
{

    private Vector3 locPos;
    private Vector3 locScale;
    private bool initialized = false;

    public void Initialize()
    {
        locPos = transform.localPosition;
        locScale = transform.localScale;
        initialized = true;
    }

	void OnEnable () {
        if (initialized)
        {
            transform.localPosition = locPos;
            transform.localScale = locScale;
        }
    }

}
