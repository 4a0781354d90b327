/*
 * Center-on-child variant that requires a UIGrid on its object and caches it in Awake.
 */
using UnityEngine;

[RequireComponent(typeof(UIGrid))]
public class UIPoolCenterOnGrid : UICenterOnChild
{
    private UIGrid _grid;

    private void Awake()
    {
        _grid = GetComponent<UIGrid>();
    }
}
