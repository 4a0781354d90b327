/*
 * Toggles a tab between its active and disabled visuals, keeping exactly one of the two shown.
 */
using UnityEngine;

public class ShopWindowTabItem : MonoBehaviour
{
   [SerializeField] private GameObject activeStatus;
   [SerializeField] private GameObject disableStatus;

   public void ChangeStatus(bool isActive)
   {
      NGUITools.SetActive(activeStatus, isActive);
      NGUITools.SetActive(disableStatus, !isActive);
   }   
}
