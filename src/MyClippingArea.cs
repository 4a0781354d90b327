/*
 * Passes clip rectangles to the sprite material's shader as a range vector and an argument vector
 * for each index. It also removes itself on request, first making sure the sprite renderer is
 * enabled.
 */
using UnityEngine;

public class MyClippingArea : MonoBehaviour
{
    public Vector2 soft = new Vector2(0, 0);
    public Vector4 cr = new Vector4(0,0,0,0);

    private static int[] ClipRange = {
				Shader.PropertyToID ("_ClipRange0"),
				Shader.PropertyToID ("_ClipRange1"),
				Shader.PropertyToID ("_ClipRange2"),
				Shader.PropertyToID ("_ClipRange4")
		};

    private static int[] ClipArgs = {
				Shader.PropertyToID ("_ClipArgs0"),
				Shader.PropertyToID ("_ClipArgs1"),
				Shader.PropertyToID ("_ClipArgs2"),
				Shader.PropertyToID ("_ClipArgs3")
		};

    // Use this for initialization
    void Start()
    {
    

    }

    void SetClipping(int index, Vector4 cr, float angle)
    {
        // The angle is negated and converted to radians, and the shader receives its sine and
        // cosine.
        angle *= -Mathf.Deg2Rad;

        // Softness is size divided by soft, and it defaults to 1000 on any axis whose soft is not
        // positive. For example, cr=(0,0,200,100) with soft=(10,0) gives softness (20,1000) and
        // range (0,0,0.005,0.01).
        Vector2 soft = new Vector2(1000f, 1000f);
        if (this.soft.x > 0f) soft.x = cr.z / this.soft.x;
        if (this.soft.y > 0f) soft.y = cr.w / this.soft.y;

        {
            // Indices past the four property slots are ignored.
            if (index < ClipRange.Length)
            {

                // Reading Renderer.material gives this renderer its own material copy, so the
                // values affect only this object.
                this.GetComponent<SpriteRenderer>().GetComponent<Renderer>().material.SetVector(ClipRange[index], new Vector4(-cr.x / cr.z, -cr.y / cr.w, 1.0f / cr.z, 1.0f / cr.w));
                this.GetComponent<SpriteRenderer>().GetComponent<Renderer>().material.SetVector(ClipArgs[index], new Vector4(soft.x, soft.y, Mathf.Sin(angle), Mathf.Cos(angle)));
            }
        }

    }

    public void RemoveClipping()
    {
        if (!GetComponent<SpriteRenderer>().enabled)
        {
            GetComponent<SpriteRenderer>().enabled = true;
        }

        Destroy(GetComponent<MyClippingArea>());
        
    }

}
