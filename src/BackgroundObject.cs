/*
 * A background object for a scrolling scene. Setup assigns a sprite and a position, and the
 * horizontal speed goes into the x component of the inherited speed vector.
 */
using UnityEngine;

public class BackgroundObject : MGGalaxyMovingObject
{
    public void Initialize(Vector3 newPosition, float newSpeed)
    {
        Initialize(newPosition, speed);
        setSpeed(newSpeed);
    }

    public void setSpeed(float newSpeed)
    {
        speed.x = newSpeed;
    }
    
    public override void Initialize(Vector3 newPosition, Vector2 newSpeed)
    {
        setSprite();
        setPosition(newPosition);
    }
}
