/*
 * Base for pooled page containers, each filled from a list of init data.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class UIContainer : MonoBehaviour
{
    /// <summary>
    /// The private setter keeps this at 0 unless a subclass overrides it.
    /// </summary>
    public virtual int ItemsPerContainer { get; private set; }

    public abstract void Initialize(List<UIContainerInitData> data);
}
