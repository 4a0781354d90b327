/*
 * Opens the bears action select window. Without content parameters it logs an error and closes
 * itself; with a "unit" entry it stores that entry as the hut and initializes again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Bears
{
    public class BearsActionSelectWindow : Window
    {
        private Hut _hut;
        private BearsModel _model;
        private readonly List<BearItem> _bearItems = new List<BearItem>();
        public GameObject bearActionSelectItemPrefab;

        protected void Initialization(Hut hut)
        {
            base.Initialization();
        }

        public override void OpenWindow(int id, Hashtable contentParams = null)
        {
            base.OpenWindow(id, contentParams);
            Initialization(null);
            if (contentParams == null)
            {
                CustomLogger.DebugLogger.Error(this, "Content params is null! Need add 'unit' in params to call window!",
                    CustomLogger.LogColor.Red, CustomLogger.LogPriority.Low);
                CloseWindow(false);
                return;
            }
            if (contentParams.ContainsKey("unit"))
            {
                // The as-cast yields null when the "unit" value is not a Hut.
                _hut = (contentParams["unit"] as Hut);
                Initialization(_hut);
            }
        }

        public override void CloseWindow(bool CascadeClose = false)
        {
            base.CloseWindow(CascadeClose);
        }
    }
}
