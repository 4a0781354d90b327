/*
 * Forwards each physics trigger entry on this object to the callback assigned to
 * OnEventTriggerEnter, if there is one.
 */
using System;
using UnityEngine;

public class HandTrigger : MonoBehaviour
{
    public Action<Collider> OnEventTriggerEnter;
    void OnTriggerEnter(Collider other)
    {
        if (OnEventTriggerEnter != null)
        {
            OnEventTriggerEnter(other); 
        }
    }
}
