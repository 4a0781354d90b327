using UnityEngine;

public class ClickManager : MonoBehaviour
{
    public void MouseDown(GameObject unit)
    {
        
    }


    public void MouseUp(GameObject unit)
    {
        // The handler picked by the tag is looked up on the clicked unit, so it must carry that
        // component.
        switch (unit.tag)
        {
            case "ConfirmReplaceBar":
                unit.GetComponent<ConfirmReplace>().MouseUp();
                break;
            case "Cloud":
                unit.GetComponent<MaterialSample>().MouseUp();
                break;
            case "ConstructConfirm":
                unit.GetComponent<ConstructConfirm>().MouseUp();
                break;
            case "BonusItemResource":
                unit.GetComponent<BonusItemResource>().MouseUp();
                break;
            case "BonusItem":
                unit.GetComponent<BonusItem>().MouseUp();
                break;
        }
    }
}
