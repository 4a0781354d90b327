/*
 * One material offered for sale; OneItemPrice holds the cost encoded by XOREncryptor with XORKey.
 */
using UnityEngine;

public class StockSellItemData
{
   public int Sid { get; set; }
   public string Name { get; set; }
   public Sprite Ico { get; set; }
   public int CountOnStock { get; set; }

   public int XORKey { get; set; }
   public int OneItemPrice { get; set; }
}
