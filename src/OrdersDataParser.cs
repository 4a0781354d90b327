/*
 * Builds an OrdersDataCollection keyed by int order ID from JSON entries whose type equals
 * TYPE_TRADES and whose enabled value isn't "0". Each entry's levels array becomes a list of
 * OrdersLevels through OrdersJsonParserHelper. GetLevel reads the items block as parallel arrays:
 * element i of the material, count, energy, coefficient, description and difficulty arrays
 * together make one OrderParameters. Null comes back when the root fails validation.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using LitJson;
using GameDataModel;

public class OrdersDataParser
{
    private JsonData ordersJsonData;

    public OrdersDataParser(JsonData jsonData)
    {
        ordersJsonData = jsonData;
    }

    public OrdersDataCollection GetOrdersData()
    {
        OrdersDataCollection orders = new OrdersDataCollection();
        OrdersJsonParserHelper helper = new OrdersJsonParserHelper(ordersJsonData);
        if (!helper.isDataValid(ordersJsonData))
        {
            return null;
        }

        foreach (string key in ordersJsonData.Keys)
        {
            var obj = ordersJsonData[key];
            helper = new OrdersJsonParserHelper(obj);

            var type = obj[Consts.JSON.TYPE].ToString() == Consts.JSON.TYPE_TRADES;
            // Only an enabled value of exactly "0" excludes an entry, so "1" or "2" both pass; any
            // other type is skipped.
            if(obj[Consts.JSON.ENABLED].ToString() == "0" || !type)
            {
                continue;
            }

            var orderData = new OrderData();
            // The key must be numeric, or int.Parse throws.
            orderData.ID = int.Parse(key);
            orderData.OrdersLevels = helper.GetOrdersLevels();

            orders.Add(int.Parse(key), orderData);
        }

        return orders;
    }
}

public class OrdersJsonParserHelper : JsonParserHelper
{
    public OrdersJsonParserHelper(JsonData dataToSearch)
    {
        this.dataToSearch = dataToSearch;
    }

    public List<OrdersLevels> GetOrdersLevels()
    {
        List<OrdersLevels> list = new List<OrdersLevels>();

        // With no levels key the entry gets an empty list, not null.
        if (dataToSearch.Keys.Contains(Consts.JSON.LEVELS))
        {
            for (int i = 0; i < dataToSearch[Consts.JSON.LEVELS].Count; i++)
            {
                list.Add(GetLevel(dataToSearch[Consts.JSON.LEVELS][i]));
            }
        }

        return list;
    }

    private OrdersLevels GetLevel(JsonData jsonData)
    {
        OrdersLevels ordersLevels = new OrdersLevels();

        if (jsonData.Keys.Contains(Consts.JSON.ORDER))
        {
            // The level number comes from the ORDER field; without it, level stays 0.
            ordersLevels.level = int.Parse(jsonData[Consts.JSON.ORDER].ToString());
        }

        if(jsonData.Keys.Contains(Consts.JSON.ITEMS))
        {
            OrderParameters parameter = new OrderParameters();

            // The material array's length sets how many parameters are built. The count, energy,
            // coefficient, description and difficulty arrays are indexed with the same i, so each
            // needs at least that many elements.
            for (int i=0; i < jsonData[Consts.JSON.ITEMS][Consts.JSON.MATERIAL].Count; i++)
            {
                parameter.materialSid = int.Parse(jsonData[Consts.JSON.ITEMS][Consts.JSON.MATERIAL][i].ToString());
                parameter.countFrom = int.Parse(jsonData[Consts.JSON.ITEMS][Consts.JSON.COUNT][i][Consts.JSON.FROM].ToString());
                parameter.countTo = int.Parse(jsonData[Consts.JSON.ITEMS][Consts.JSON.COUNT][i][Consts.JSON.TO].ToString());
                parameter.materialEnergy = int.Parse(jsonData[Consts.JSON.ITEMS][Consts.JSON.M_ENERGY][i].ToString());
                // Commas become dots before an invariant-culture parse, so "1,5" and "1.5" both
                // give 1.5.
                parameter.expCoof = float.Parse(jsonData[Consts.JSON.ITEMS][Consts.JSON.COEF_EXP][i].ToString().Replace(",","."), CultureInfo.InvariantCulture);
                parameter.coinsCoof = float.Parse(jsonData[Consts.JSON.ITEMS][Consts.JSON.COEF_CENT][i].ToString().Replace(",", "."), CultureInfo.InvariantCulture);
                parameter.description = jsonData[Consts.JSON.ITEMS][Consts.JSON.DESCRIPTION][i].ToString();
                // The difficulty value becomes the tier, replacing the EASY default.
                parameter.tier = int.Parse(jsonData[Consts.JSON.ITEMS][Consts.JSON.DIFFICULT][i].ToString());

                ordersLevels.ordersParameters.Add(parameter);

                // A fresh instance is needed each turn; reusing one would make every list entry
                // the same object, holding the last row's values.
                parameter = new OrderParameters();
            }
        }

        return ordersLevels;
    }
}
