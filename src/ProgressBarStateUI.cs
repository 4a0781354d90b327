/*
 * Base for the progress bar state views. It has no-op Initialize and SpeedUp methods to override,
 * and an UpdateRequired event that subclasses raise through FireUpdateRequired, which skips the
 * call when nothing is subscribed.
 */
using System;
using UnityEngine;

public abstract class ProgressBarStateUI : MonoBehaviour
{

    public event Action UpdateRequired;

    protected void FireUpdateRequired()
    {
        if (this.UpdateRequired != null)
        {
            this.UpdateRequired();
        }
    }

    public virtual void Initialize(ProgressBarData progressBarData) { }

    public virtual void SpeedUp() { }
}
