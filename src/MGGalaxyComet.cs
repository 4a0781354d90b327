/*
 * Moves like any moving object and destroys its warning marker once it reaches or passes the
 * marker's x position.
 */
using UnityEngine;

public class MGGalaxyComet : MGGalaxyMovingObject {
    public GameObject Alert;

    public override void Move() {
        base.Move();
        if (Alert != null) {
            if (transform.position.x <= Alert.transform.position.x) {
                Destroy(Alert);
            }
        }
    }
}
