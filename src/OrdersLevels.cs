/*
 * Serializable order level: its level number and a parameter list created empty, so the parser can
 * add to it directly.
 */
using System;
using System.Collections.Generic;
using CustomLogger;
using UnityEngine;

[System.Serializable]
public class OrdersLevels
{
    public int level;
    public List<OrderParameters> ordersParameters = new List<OrderParameters>();
}
