/*
 * Base for temporary UI effect components. PlayEffect records an initiator object; when the
 * component is destroyed it raises OnComponentDestroy and also destroys that initiator.
 */
using System;
using UnityEngine;

public class UIEffectBaseComponent : MonoBehaviour
{
    protected const string UIObjectLayer = "UI";
    protected const string OverUISortingLayer = "OverUILayer";

    protected GameObject _initiator;

    public event Action OnComponentDestroy;

    protected virtual void PlayEffect(GameObject Initiator)
    {
        _initiator = Initiator;
    }

    protected virtual void DestroyThisEffect()
    {
        // Destroys only this component; OnDestroy then removes the initiator.
        Destroy(this);
    }

    void OnDestroy()
    {
        OnComponentDestroy?.Invoke();

        if (_initiator != null)
        {
            Destroy(_initiator);
        }
    }
}
