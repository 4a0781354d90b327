/*
 * Extension helpers for LitJson JsonData. CanGetZero(data, type) checks whether the first element
 * of an array can be read as the given type, using a check chosen by GetConcreteCheckFunc, which
 * supports only int. GetZeroInt reads that element as an int, and GetInt reads a named integer
 * field with 0 as the fallback.
 */
using LitJson;

public static class JsonDataExtended 
{
    public delegate bool CheckForConcreteType(JsonData data);

    static CheckForConcreteType aih;

    /// <summary>
    /// int.Parse throws when the element's text is not an integer; CanGetZero(data, typeof(int))
    /// checks this and the array shape beforehand.
    /// </summary>
    public static int GetZeroInt(this JsonData data)
    {
        var tempData = data[0];
        int a = 0;
        a = int.Parse(tempData.ToString());
        return a;
    }

    /// <summary>
    /// This private overload checks only the shape: data must be an array with at least one
    /// element.
    /// </summary>
    static bool CanGetZero(JsonData data)
    {
        if (data.IsArray == false)
        {
            return false;
        }

        if (data.Count <= 0)
        {
            return false;
        }

        return true;

    }

    static bool CheckForInt(JsonData data)
    {
        var tmpData = data[0];
        int tempInt = 0;
        bool result = int.TryParse(tmpData.ToString(), out tempInt);

        if (result == false)
        {
            return false;
        }

        return true;

    }

    /// <summary>
    /// Returns null for every type except int, which makes CanGetZero return false for that type.
    /// </summary>
    public static CheckForConcreteType GetConcreteCheckFunc(System.Type convertedType)
    {
        if (convertedType == typeof(int))
        {
            return CheckForInt;
        }

        return null;


    }

    /// <summary>
    /// Example: [5] with typeof(int) gives true, while [] or a non-array gives false at the first
    /// step. Any convertedType other than int gives false.
    /// </summary>
    public static bool CanGetZero(this JsonData data, System.Type convertedType)
    {
        if (CanGetZero(data) == false)
        {
            return false;
        }

        CheckForConcreteType checkFunc = GetConcreteCheckFunc(convertedType);

        if (checkFunc == null)
        {
            return false;
        }
        return checkFunc(data);
    }

    public static int GetInt(this JsonData data, string field)
    {
        int result = 0;
        if (data.Keys.Contains(field) == false)
        {
            return result;
        }
        var tempData = data[field];
        // TryParse leaves result at 0 on failure, so a missing field and unparseable text both
        // give 0; for example, {"lvl":7} gives 7 for "lvl" and 0 for "hp".
        int.TryParse(tempData.ToString(), out result);
        return result;
    }
}
