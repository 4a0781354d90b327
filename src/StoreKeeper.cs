/*
 * Adds one of the unit's sid to stock, then deletes the unit through its Replace.
 */
using UnityEngine;

public class StoreKeeper {

    public static void PutInStock(Unit unit) {
        Stock.instance.Add(unit.sid, 1);
        unit.GetComponent<Replace>().DeleteUnit();
    }

}
