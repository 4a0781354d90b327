/*
 * Shows a radial fill indicator over a sprite object. StartFilled attaches the circle at the
 * vertical center of the object's sprite and resets the fill to 0. FixedUpdate raises the fill
 * each physics step, and FinishFilled detaches the circle and parks it far away, either when the
 * fill completes or when RaycastThrow raises OnEnterBlock.
 */
using UnityEngine;
using UnityEngine.UI;

public class FilledCircle : MonoBehaviour
{
    private static FilledCircle _instance;

    /// <summary>
    /// Finds the scene instance on first use and caches it.
    /// </summary>
    public static FilledCircle instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<FilledCircle>();
            }

            return _instance;
        }
    }

    public Image circleSprite;

    public readonly Vector3 OffsetAngle = new Vector3(70, 0, 0);

    float filledCoef;
    bool isFilled;

    void OnEnable()
    {
        // Subscribes on every enable but unsubscribes only on destroy.
        RaycastThrow.OnEnterBlock += FinishFilled;
    }

    void OnDestroy()
    {
        RaycastThrow.OnEnterBlock -= FinishFilled;
    }

    public void StartFilled(GameObject go)
    {
        // The object must have a SpriteRenderer with a sprite assigned.
        Sprite sprite = go.GetComponent<SpriteRenderer>().sprite;
        Bounds bounds = sprite.bounds;

        float yPosition = 0.0f;

        yPosition = bounds.center.y;

        transform.parent = go.transform;
        transform.localPosition = new Vector3(0, yPosition, 0);
        transform.eulerAngles = OffsetAngle;

        filledCoef = 0.0f;
        isFilled = true;

        circleSprite.fillAmount = filledCoef;
    }

    public void FinishFilled()
    {
        transform.parent = null;
        transform.position = Vector3.one * 1000;
        isFilled = false;
    }

    void FixedUpdate()
    {
        if (!isFilled)
        {
            return;
        }

        circleSprite.fillAmount = filledCoef;

        // The fill grows by 2.25 per second, so 0.045 per step at a 0.02 s step. It may overshoot
        // to 1.08, so the full circle stays visible for a step or two before it is hidden.
        if (filledCoef + Time.fixedDeltaTime * 2.25f > 1.08f)
        {
            filledCoef = 1;
            FinishFilled();
        }
        else
        {
            filledCoef += Time.fixedDeltaTime * 2.25f;
        }
    }
}
