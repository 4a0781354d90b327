/*
 * Tracks horizontal mirroring of a unit being replaced, with the rotation stored as 1 or -1. While
 * subscribed to the ConfirmReplace events, Rotate toggles the working value and mirrors sprites,
 * child x positions and the collider centre. It also swaps length and width, then rebuilds the
 * grid cells. Confirm saves the working value. Cancel, a denied confirm or a switch to another
 * unit rotate back when the value differs from the one loaded at Subscribe, then save. FirstInit
 * applies a saved -1 once all units have loaded.
 */
using UnityEngine;

public class RotateUnit : IPanelEvents
{
    private readonly Replace _replaceComponentRef;
    /// <summary>
    /// Rotation read at Subscribe; CheckFlips compares against it to decide whether to undo.
    /// </summary>
    private int _prevRotate = 0;

    /// <summary>
    /// Backing field of _curRotate, read directly by LoadLength.
    /// </summary>
    public int __currentRotate;

    public RotateUnit(Replace replace)
    {
        _replaceComponentRef = replace;
        _prevRotate = UnitRotate;
    }

    private int _curRotate
    {
        get { return __currentRotate; }
        set { __currentRotate = value; }
    }

    private int UnitRotate
    {
        get { return _replaceComponentRef.unit.rotation; }
        set { _replaceComponentRef.unit.rotation = value; }
    }

    private void Awake()
    {
    }

    #region RotateActions

    private void SaveRotateData()
    {
        UnitRotate = _curRotate; 
    }

    #region IPanelEvents methods

    public void Confirm()
    {
        SaveRotateData();
        Unsubscribe();
    }

    private void StopAllTweens()
    {
        iTween.Stop(_replaceComponentRef.gameObject);
    }

    public void Rotate()
    {
        StopAllTweens();

        // Toggles 1 and -1; LoadData normalises the value first, since 0 would stay 0.
        _curRotate *= -1;
        FlipAllChilds();
        FlipCollider();
        FlipLength();

        UpdateOnlyGridForRotating();
    }

    /// <summary>
    /// Unlike UpdateGrid, this only rebuilds cells, without checking placement or recolouring.
    /// </summary>
    private void UpdateOnlyGridForRotating()
    {
        _replaceComponentRef.UnitGrid.DeleteGrid();
        var lengthXWidth = _replaceComponentRef.unit.lengthXwidth;
        _replaceComponentRef.UnitGrid.CreateGrid(lengthXWidth.x, lengthXWidth.y);
    }

    private void CheckFlips()
    {
        // A second Rotate undoes the first because every step is its own inverse: the value
        // toggles, x positions mirror back and the sizes swap back.
        if (_curRotate != _prevRotate)
            Rotate();
    }

    public void Cancel()
    {
        CheckFlips();
        SaveRotateData();
        Unsubscribe();
    }

    public void Delete()
    {
        Unsubscribe();
    }

    #endregion

    #endregion

    private delegate void ChangePosX(GameObject child);


    #region Flip

    private void FlipSprite(GameObject child)
    {
        var curSprite = (SpriteRenderer) child.GetComponent(typeof(SpriteRenderer));

        if (curSprite == null)
            return;
        // The sprite flip is set absolutely from the value, whereas positions are toggled relative
        // to their current state.
        curSprite.flipX = _curRotate == -1;
    }

    private void FlipPosX(GameObject child)
    {
        var childPos = child.transform.localPosition;
        childPos.x = childPos.x * -1;
        child.transform.localPosition = childPos; //here child localPosition
    }

    //if rotate == -1 - posX = posX * -1
    private void LoadPosX(GameObject child)
    {
        if (_curRotate == -1)
            FlipPosX(child);
    }

    public void FlipCollider()
    {
        var collider = _replaceComponentRef.GetComponent<Collider>();
        // Only sphere and capsule collider centres are mirrored; any other collider just logs a
        // warning.
        var sphereCollider = collider as SphereCollider;
        if (sphereCollider != null)
        {
            var center = sphereCollider.center;
            center.x *= -1;
            sphereCollider.center = center;
			return;
        }

        if (collider is CapsuleCollider)
		{
            var capsuleCollider = (CapsuleCollider) collider;
            var center = capsuleCollider.center;
            center.x *= -1;
            capsuleCollider.center = center;
			return;
        }

        Debug.LogWarning(_replaceComponentRef.unit.name + "Change Collider to SphereCollider or to CapsuleCollider");
    }

    public void FlipLength()
    {
        // Runs while lengthXwidth still holds the old footprint.
        _replaceComponentRef.unit.replace.FreeAfterDelete();
        var curLength = _replaceComponentRef.unit.lengthXwidth;
        // Example: a 2x3 footprint becomes 3x2.
        var newLength = new Area(curLength.y, curLength.x);
        _replaceComponentRef.unit.lengthXwidth = newLength;
    }

    //if rotate == -1
    public void LoadLength()
    {
        if (__currentRotate == -1)
            FlipLength();
    }

    private void FlipChild(GameObject child, bool load = false)
    {
        FlipSprite(child);

        ChangePosX changePos = load ? (ChangePosX) LoadPosX : FlipPosX;

        changePos(child);
    }

    public void FlipAllChilds(bool load = false)
    {
        FlipChild(_replaceComponentRef.gameObject, load);

        foreach (Transform childTransform in _replaceComponentRef.transform)
        {
            var child = childTransform as Transform ?? null;

            if (child == null)
                continue;

            var childGO = child.gameObject ?? null;

            // The confirm bar child is skipped so the panel itself is not mirrored.
            if (childGO == null || childGO.tag == "ConfirmReplaceBar")
                continue;

            FlipChild(childGO, load); //true = fromLoad
        }
    }

    #endregion

    #region Utility

    public void UpdateGrid()
    {
        _replaceComponentRef.UnitGrid.DeleteGrid();
        var lengthXWidth = _replaceComponentRef.unit.lengthXwidth;
        _replaceComponentRef.UnitGrid.CreateGrid(lengthXWidth.x, lengthXWidth.y);

        // CheckPlace must run first, because the colouring below reads the canPlace it sets.
        _replaceComponentRef.CheckPlace();

        _replaceComponentRef.ReplacedUnitColoring(_replaceComponentRef.canPlace);
        _replaceComponentRef.UnitGrid.UpdateGrid(_replaceComponentRef.canPlace);
    }

    #endregion

    #region Load/Unload

    #region Load

    #region Interface IPanelEvents methods

    public void LoadData()
    {
        _prevRotate = UnitRotate;

        // Any other saved value, such as 0, is treated as unrotated.
        if (_prevRotate != 1 && _prevRotate != -1)
        {
            _prevRotate = 1;
        }

        _curRotate = _prevRotate;
    }
    public void Subscribe()
    {
        ConfirmReplace.RotateEvent += Rotate;
        ConfirmReplace.DeleteEvent += Delete;
        ConfirmReplace.ConfirmEvent += Confirm;
        ConfirmReplace.CancelEvent += Cancel;

        _replaceComponentRef.DeniedConfirmReplaceAction += ReplaceComponentRefOnDeniedConfirmReplaceAction;
        _replaceComponentRef.SwitchToOtherUnit += ReplaceComponentRefOnSwitchToOtherUnit;
        LoadData();
    }

    #endregion

	private void CheckForSaveRotation()
	{
		var canplace = _replaceComponentRef.canPlace;
		// If the unit can be placed, the new rotation is kept; otherwise it is reverted first.
		if (!canplace)
		{
			CheckFlips();
		}
		SaveRotateData();
		Unsubscribe();
	}

	private void ReplaceComponentRefOnSwitchToOtherUnit()
	{
		CheckForSaveRotation();
	}


	private void ReplaceComponentRefOnDeniedConfirmReplaceAction()
    {
		CheckForSaveRotation();
    }

    public void Unsubscribe()
    {
        ConfirmReplace.RotateEvent -= Rotate;
        ConfirmReplace.DeleteEvent -= Delete;
        ConfirmReplace.ConfirmEvent -= Confirm;
        ConfirmReplace.CancelEvent -= Cancel;

        _replaceComponentRef.DeniedConfirmReplaceAction -= ReplaceComponentRefOnDeniedConfirmReplaceAction;
        _replaceComponentRef.SwitchToOtherUnit -= ReplaceComponentRefOnSwitchToOtherUnit;
    }

    public void CheckRotate()
    {
        if (UnitRotate == -1)
            Rotate();
    }

    #endregion

    public void FirstInit()
    {
        // Detaches itself from InvokedOnAllUnitsLoad so this load setup runs only once.
        UnitsManager.instance.InvokedOnAllUnitsLoad -= FirstInit;
        LoadData();
        FlipAllChilds(load: true);
        // FlipCollider toggles the centre, so it is applied only when the saved state is mirrored.
        if (_curRotate == -1)
            FlipCollider();
        LoadLength();
    }

    #endregion
}
