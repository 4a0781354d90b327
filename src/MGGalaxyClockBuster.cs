/*
 * Clock pickup with no behaviour beyond the shared moving-object base.
 */
using UnityEngine;

public class MGGalaxyClockBuster : MGGalaxyMovingObject {

}
