/*
 * Serializable order record: an integer ID and its list of per-level order parameters.
 */
using System;
using System.Collections.Generic;
using CustomLogger;

using UnityEngine;

namespace GameDataModel
{
    [System.Serializable]
    public class OrderData
    {
        public int ID;
        public List<OrdersLevels> OrdersLevels;
    }
}
