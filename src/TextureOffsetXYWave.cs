/*
 * Makes a material's texture offset sway each frame. It moves by rightSpeed for rightTime seconds,
 * then back by leftSpeed for leftTime seconds, and repeats. Both axes are wrapped into 0 to 1
 * before the offset is applied to texName.
 */
using UnityEngine;

public class TextureOffsetXYWave : MonoBehaviour
{
    private enum WaveState
    {
        Right,
        Left
    }

    public Material waterMat;
    public string texName = "_MainTex";

    public Vector2 startOffset;

    public Vector2 rightSpeed;
    public float rightTime = 0.5f;

    public Vector2 leftSpeed;
    public float leftTime = 0.5f;

    private Vector2 curOffset;
    private float curTime;
    private WaveState curState;

    // Use this for initialization
    private void Start()
    {
        curState = WaveState.Right;
        curOffset = startOffset;
    }

    // Update is called once per frame
    private void Update()
    {
        curTime += Time.deltaTime;
        var runTime = Time.deltaTime;

        var changeTime = curState == WaveState.Right ? rightTime : leftTime;

        // The frame that pushes curTime past the limit flips direction and already moves the new
        // way.
        if (curTime > changeTime)
        {
            // Restarts the phase timer; time past the limit is dropped rather than carried over.
            curTime = 1e-07f;
            curState = curState == WaveState.Right ? WaveState.Left : WaveState.Right;
        }

        if (curState == WaveState.Right) {
            curOffset.x += rightSpeed.x * runTime;
            curOffset.y += rightSpeed.y * runTime;

        } else {
            curOffset.x -= leftSpeed.x * runTime;
            curOffset.y -= leftSpeed.y * runTime;
        }

        // Mathf.Repeat wraps into [0,1), so -0.1 becomes 0.9 and the offset stays bounded however
        // long it runs.
        curOffset.x = Mathf.Repeat(curOffset.x, 1);
        curOffset.y = Mathf.Repeat(curOffset.y, 1);


        waterMat.SetTextureOffset(texName, new Vector2(curOffset.x, curOffset.y));
    }
}
