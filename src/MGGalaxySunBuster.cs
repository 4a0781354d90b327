/*
 * Places a sun booster at the given position with the given speed.
 */
using UnityEngine;

public class MGGalaxySunBuster : MGGalaxyMovingObject
{
    public override void Initialize(Vector3 newPosition, Vector2 newSpeed)
    {
        setPosition(newPosition);
        setSpeed(newSpeed);
    }
}
