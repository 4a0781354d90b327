/*
 * Event data naming a sale's sid and the scroll item made for it.
 */
using System;
using UnityEngine;

public class SaleEventArg : EventArgs
{
    public string sid { get; set; }
    public GameObject Item { get; set; }
}
