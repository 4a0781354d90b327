/*
 * Walks a LitJson tree along a slash-separated path: the path is split into tokens first, then the
 * walk steps down one token per level.
 */
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;

namespace IAPSystem.UnitTest
{
    public class App : MonoBehaviour
    {
        public static JsonData GetTokenData(JsonData parent, string path)
        {
            var pathTokenList = GetSeparatedString(path);
            var resultTokenData = parent;
            foreach (var token in pathTokenList)
            {
                // Inside an array the token is an index, and int.Parse throws FormatException if
                // it is not numeric. Inside an object, a missing key stops the walk and returns
                // null.
                if (resultTokenData.IsArray)
                {
                    var index = int.Parse(token);
                    resultTokenData = resultTokenData[index];
                }
                else
                {
                    if (!resultTokenData.Keys.Contains(token))
                    {
                        resultTokenData = null;
                        break;
                    }
                    resultTokenData = resultTokenData[token];
                }
            }
            return resultTokenData;
        }

        private static IEnumerable<string> GetSeparatedString(string sourceData)
        {
            int startIndex = -1;
            List<string> resultPathList = new List<string>();
            do
            {
                var minIndex = startIndex + 1;
                startIndex = sourceData.IndexOf("/", minIndex, System.StringComparison.Ordinal);
                // For example, "data/0" gives minIndex 0 and a slash at 4, so the first token is
                // "data". Then minIndex is 5, no slash is found, maxIndex is 6, and the token is
                // "0". Empty segments are kept, so "a//b" yields a, an empty string, and b.
                var maxIndex = startIndex == -1 ? sourceData.Length : startIndex;
                var count = maxIndex - minIndex;
                var resultStr = sourceData.Substring(minIndex, count);
                resultPathList.Add(resultStr);
            } while (startIndex != -1);
            return resultPathList;      
        }
    }
}
