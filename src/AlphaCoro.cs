/*
 * Fades a sprite's alpha over time in coroutines, and on start fades this object's own sprite out
 * at speed 1. Each step moves alpha by Time.deltaTime times speed, clamps it to the 0 to 1 range,
 * writes it back with the sprite's current RGB, and then waits for the next fixed update.
 */
using UnityEngine;
using System.Collections;

public class AlphaCoro : MonoBehaviour
{

    // Use this for initialization
	void Start () {
	    StartCoroutine(FadeOutSprite(gameObject,1));
	}


    IEnumerator FadeInSprite(GameObject obj, float speed)
    {
        SpriteRenderer renderer = obj.GetComponent<SpriteRenderer>();
        var alpha = renderer.color.a;

        while (alpha < 1f)
        {
            if (!renderer)
                break;

            alpha += Time.deltaTime*speed;
            if (alpha > 1f)
                alpha = 1f;

            renderer.color = new Color(renderer.color.r, renderer.color.g, renderer.color.b, alpha);
            yield return new WaitForFixedUpdate();
        }
    }

    IEnumerator FadeOutSprite(GameObject obj, float speed)
    {
        SpriteRenderer renderer = obj.GetComponent<SpriteRenderer>();
        var alpha = renderer.color.a;

        while (alpha > 0f)
        {
            if (!renderer)
                break;

            // With speed 1 and a 0.02 step, alpha 1 becomes 0.98 and reaches 0 after about 50
            // steps.
            alpha -= Time.deltaTime*speed;
            if (alpha < 0f)
                alpha = 0f;

            renderer.color = new Color(renderer.color.r, renderer.color.g, renderer.color.b, alpha);
            yield return new WaitForFixedUpdate();
        }
    }

}
