/*
 * Animates a material's texture offset: each frame a time counter grows by deltaTime times speed
 * and wraps once it passes 56, and a fixed quartic polynomial of that time sets the offset's y,
 * with constant values at both ends of the cycle.
 */
using UnityEngine;

public class BezierTestPath : MonoBehaviour {

	private float p1  ;
	private float p2  ;
	private float p3  ;
	private float p4 = 30;

	public float totalTime;
	public float speed = 2;
	public Material mat;
	public int bezierType;

	public string TextureOffsetName = "_AlphaTex";
	
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		float timeDelta = Time.deltaTime;
		totalTime += (timeDelta*speed);
		// The reset sets exactly 0, which the strict time > 0 test below excludes, so on that
		// frame y comes from the polynomial (-0.147011 for type 0).
		if (totalTime > 56) {
			totalTime = 0;
		}
		float newY = CalculateY(totalTime);
		Vector2 off = mat.GetTextureOffset(TextureOffsetName);
		off.y = newY;
		mat.SetTextureOffset(TextureOffsetName,off);
	}

	private float CalculateY(float time)
	{
		float result = 0;
		if (time < 0.1 && time>0)
		{
			switch (bezierType) {
			case 0:
				return -0.15f;
			case 1:
				return -0.047f;
			};
		}

		if (time > 55.5f)
		{
			switch (bezierType) {
			case 0:
				return -0.15f;
			case 1:
				return -0.047f;
			};
		}

		if (bezierType == 0)
		{

			result = 0.000000248804f *time*time*time*time;
			result += -0.000028063f * time*time*time;
			result += 0.000790456f*time*time;
			result += -0.0000455032f*time;
			result += -0.147011f;
		}else if (bezierType == 1)
		{
			result = 0.000000248804f *time*time*time*time;
			result += -0.000028063f * time*time*time;
			result += 0.000790456f*time*time;
			result += -0.0000455032f*time;
			result += -0.147011f;
			// Type 1 is the type 0 curve raised by 0.1; any other bezierType leaves result at 0.
			result += 0.1f;
		}
		return result;

		
	}
}
