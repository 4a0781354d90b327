/*
 * Places an asteroid, sets its speed and gives its rotation tween a random duration.
 */
using UnityEngine;

public class MGGalaxyAsteroid : MGGalaxyMovingObject {

    public override void Initialize(Vector3 newPosition, Vector2 newSpeed) {
        setPosition(newPosition);
        setSpeed(newSpeed);
        var tween = GetComponent<TweenRotation>();
        // The integer overload of Random.Range excludes the max, so the duration is 4 or 5
        // seconds.
        tween.duration = Random.Range(4, 6);
    }
}
