/*
 * When disabled, schedules GetReward 0.4 seconds later, and GetReward destroys this component.
 */
using UnityEngine;

public class PhaseIterator : MonoBehaviour
{
    void OnDisable()
    {
        Invoke("GetReward",0.4f);
    }

    void GetReward()
    {
        Destroy(GetComponent<PhaseIterator>());
    }
}
