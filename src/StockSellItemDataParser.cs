/*
 * Builds a StockSellItemData for a material sid from its sprite, title, cost and current stock
 * count. The sprite manager, stock and materials model are fetched once, in the constructor.
 */
using UnityEngine;

public class StockSellItemDataParser
{
   private SpriteManager _spriteManager;
   private Stock _stock;
   private GameDataModel.MaterialsDataModel _materialSO;

   public StockSellItemDataParser()
   {
      _spriteManager = SpriteManager.instance;
      _stock = Stock.instance;
      _materialSO = GameData.GetModel<GameDataModel.MaterialsDataModel>();
   }

   public StockSellItemData GetSellItem(int sid)
   {
      Sprite ico = _spriteManager.GetSprite(sid);
      GameDataModel.MaterialsData materialData = _materialSO.GetMaterial(sid);

      int itemOneCost = materialData.Cost;
      // Each call gets a new key. Only the encrypted price is stored, and
      // StockSellWindowController decrypts it with the same key.
      int xorKey = XOREncryptor.CreateXORKey();

      return new StockSellItemData
      {
         Sid = sid,
         Ico = ico,
         Name = materialData.Title,
         CountOnStock = _stock.GetMaterialCount(sid),
         XORKey = xorKey,
         OneItemPrice = XOREncryptor.EncryptValue(itemOneCost, xorKey) //setting encrypted cost
      };
   }
}
