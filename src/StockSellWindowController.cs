/*
 * Sell dialog for one material. OpenWindow reads sellItemId, the parser builds the item, and the
 * buttons change _takenCount by one or ten. Each change runs UpdateView, which redraws the count
 * and total and has CheckButtons enable only the steps that keep the count between 0 and the
 * stock. Sell takes the items, adds material 2 for the total, reports the sale to QuestManager and
 * closes.
 */
using System.Collections;
using UnityEngine;

public class StockSellWindowController : Window
{
   #region Runtime fields
   [SerializeField]
   private StockSellWindowView view;

   private StockSellItemData _sellItem;
   private StockSellItemDataParser _parser;
   private Stock _stock;

   private int _takenCount;
   #endregion

   #region Initialize
   public override void OpenWindow(int id, Hashtable contentParams = null)
   {
      base.OpenWindow(id);
      // Going through ToString lets the parameter arrive either as an int or as numeric text.
      int sellItemSid = int.Parse(contentParams["sellItemId"].ToString());
      Initialize(sellItemSid);
   }

   private void Initialize(int sellItemId)
   {
      _stock = Stock.instance;
      // The count starts at 1, so a fresh dialog sells one item.
      _takenCount = 1;
      _parser = new StockSellItemDataParser();

      _sellItem = _parser.GetSellItem(sellItemId);
      view.Initialize(_sellItem.Ico, _sellItem.CountOnStock, _sellItem.Name);
      UpdateView();
   }
   #endregion

   #region View methods
   private void UpdateView()
   {
      view.UpdateTakenCount(_takenCount);

      //decrypting cost
      int currentItemDecryptedCost = XOREncryptor.DencryptValue(_sellItem.OneItemPrice, _sellItem.XORKey);
      view.UpdateTotalPrice(_takenCount * currentItemDecryptedCost);

      CheckButtons();
   }
   #endregion

   #region Input
   public void ReturnTen()
   {
      _takenCount -= 10;
      UpdateView();
   }
   public void ReturnOne()
   {
      --_takenCount;
      UpdateView();
   }
   public void TakeTen()
   {
      _takenCount += 10;
      UpdateView();
   }

   public void TakeOne()
   {
      ++_takenCount;
      UpdateView();
   }

   private void CheckButtons()
   {
      bool returnTen = false;
      bool returnOne = false;
      bool takeTen = false;
      bool takeOne = false;

      if (_takenCount >= 1)
         returnOne = true;

      if (_takenCount >= 10)
         returnTen = true;

      // Example: with 25 in stock and 16 taken, 9 remain, so take-ten is off while take-one and
      // return-ten are on.
      if (_sellItem.CountOnStock - _takenCount >= 10)
         takeTen = true;

      if (_sellItem.CountOnStock - _takenCount >= 1)
         takeOne = true;

      view.CheckButtons(returnTen, returnOne, takeTen, takeOne);
   }
   #endregion

   #region Methods
   public void Sell()
   {
      _stock.Take(_sellItem.Sid, _takenCount);

      //decrypting cost
      int currentItemDecryptedCost = XOREncryptor.DencryptValue(_sellItem.OneItemPrice, _sellItem.XORKey);

      // The payout is the decrypted unit cost times the count; a cost of 7 with 3 taken adds 21 of
      // material 2.
      _stock.Add(2, currentItemDecryptedCost * _takenCount);
      QuestManager.instance.CheckAction("stock", "sell", _sellItem.Sid, _takenCount, 0f);

      view.PlaySellAnim(_takenCount);

      CloseWindow();
   }
   #endregion
}
