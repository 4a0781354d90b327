/*
 * Frozen-star pickup with only the shared moving-object behaviour.
 */
using UnityEngine;

public class MGGalaxyFrozenStar : MGGalaxyMovingObject {
}
