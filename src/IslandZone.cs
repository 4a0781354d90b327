/*
 * Pans the main camera over two seconds to 4 units below this object at z -10, and points the
 * scene object named "Arrow" at the same spot.
 */
using UnityEngine;

public class IslandZone : MonoBehaviour
{
    public string sid;
    public void MoveToZone()
    {
        Vector3 islandPosition = transform.position;
        iTween.MoveTo(Camera.main.gameObject, iTween.Hash("x", islandPosition.x, "y", islandPosition.y-4f, "z", -10f, "time", 2f));
        MarkWithArrow(islandPosition);
    }

    public void MarkWithArrow(Vector3 localPosition)
    {
        GameObject marker = GameObject.Find("Arrow");
        marker.GetComponent<MarkArrow>().InitializationArrow(localPosition);
    }
}
