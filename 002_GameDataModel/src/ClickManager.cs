using UnityEngine;

public class ClickManager : MonoBehaviour
{
    public void MouseDown(GameObject unit)
    {
        
    }


    public void MouseUp(GameObject unit)
    {
        // The handler picked by the tag is looked up on this object, so it must carry that
        // component.
        switch (unit.tag)
        {
            case "ConfirmReplaceBar":
                GetComponent<ConfirmReplace>().MouseUp();
                break;
            case "Cloud":
                GetComponent<MaterialSample>().MouseUp();
                break;
            case "ConstructConfirm":
                GetComponent<ConstructConfirm>().MouseUp();
                break;
            case "BonusItemResource":
                GetComponent<BonusItemResource>().MouseUp();
                break;
            case "BonusItem":
                GetComponent<BonusItem>().MouseUp();
                break;
        }
    }
}
