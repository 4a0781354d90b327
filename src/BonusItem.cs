/*
 * Shows a material icon cloud at the bottom centre of a unit sprite, with a punch animation. A
 * click is passed on to the unit set in Create, so Create must run before any click. MakeBonus
 * spawns treasure visuals for a sid-to-count map and then destroys the cloud.
 */
using System.Collections.Generic;
using UnityEngine;

public class BonusItem : Cloud
{
    Unit parentUnit;

    public Dictionary<int, int> sidAndCount;
    void Awake()
    {
        // The map is created in Awake, so it exists before Start or any caller touches it.
        sidAndCount = new Dictionary<int, int>();
    }

    protected override void Start()
    {
        base.Start();

        StartCoroutine(PunchPosition());
    }

    public void Create(Unit unit, int materialSid)
    {
        GetComponent<SpriteRenderer>().sprite = SpriteManager.instance.GetSprite(materialSid);
        parentUnit = unit;
    }

    public override void MouseUp()
    {
        RaycastThrow.Instance.pickedUnit = parentUnit.gameObject;
        parentUnit.Clicked();
    }

    public void MakeBonus(Dictionary<int, int> bonus)
    {
        TreasuresManager.instance.StartCoroutine(TreasuresManager.instance.InstantiateBonus(TreasuresManager.instance.ConvertToTreasureFormat(bonus), transform.position, true));
        // The treasure coroutine runs on TreasuresManager, so it keeps going after this object is
        // destroyed.
        Destroy(gameObject);
    }

    protected override void Resize(float scale)
    {
        base.Resize(scale);
    }

    public void SetPos(UnityEngine.GameObject parent)
    {
        // The result is assigned to localPosition, so it is measured relative to this object's
        // parent transform.
        Vector3 spritePos = Cloud.getTopOfSprite(parent, gameObject, Cloud.CloudPos.BOTTOMCENTER);
        transform.localPosition = spritePos;
    }
   
}
