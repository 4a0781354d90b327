/*
 * Value type wrapping a product name, with methods that derive the other name forms from it. A
 * name that already contains an underscore is returned unchanged by IapName and GetIapTypeName. A
 * default instance has a null name, so these methods throw on it.
 */
using System.Linq;
using System.Text.RegularExpressions;

namespace IAPSystem.IapTypes
{
    public struct IapType
    {
        readonly string _iapName;

        public IapType(string iapName) : this()
        {
            _iapName = iapName;
        }

        public string IapName
        {
            get { return GetIapName(); }
        }

        string GetIapName()
        {
            var name = _iapName;
            if (name.Contains("_"))
            {
                return name;
            }
            // Splits digits from letters and joins them as digits, underscore, lowercase letters:
            // "Coins20" gives "20_coins".
            var value = Regex.Replace(name, @"[^\d]", string.Empty);
            var param = Regex.Replace(name, @"[\d]", string.Empty);
            var uppercaseString = param.ToLower();
            var firstPartOfName = value + "_" + uppercaseString;
            return firstPartOfName;
        }
        
        public string GetIapTypeName()
        {
            string name = _iapName;
            if (name.Contains("_"))
            {
                return name;
            }
            // Keeps only the non-digit characters: "Coins20" gives "Coins".
            var value = Regex.Replace(name, @"[\d]", string.Empty);
            return value;
        }
        
        public string GetIapTypeNameGooglePlayName()
        {
            string name = _iapName;
            // Removes lowercase ASCII letters and upper-cases the first character left: "Coins20"
            // gives "C20". A name with nothing left, such as "coins", makes First throw
            // InvalidOperationException.
            var valueTypeStringsAll = Regex.Replace(name, @"[a-z]", string.Empty);
            valueTypeStringsAll = FirstCharToUpper(valueTypeStringsAll);
            return valueTypeStringsAll;
        }
        
        private static string FirstCharToUpper(string input)
        {
            var first = input.First();
            var result = first.ToString().ToUpper() + input.Substring(1);
            return result;
        }

    }
}
