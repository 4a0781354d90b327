// Stand-in for MiniJSON (namespace MiniJSON, static class Json): hands the work on to
// Newtonsoft.Json and gives back the plain shapes MiniJSON callers cast to: objects as
// Dictionary<string, object>, arrays as List<object>, whole numbers as long, other numbers as
// double, and string, bool or null. Text that is not JSON gives null, as MiniJSON does.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MiniJSON
{
	public static class Json
	{
		public static object Deserialize(string json)
		{
			if (string.IsNullOrWhiteSpace(json))
				return null;
			try
			{
				using (JsonTextReader reader = new JsonTextReader(new StringReader(json)))
				{
					reader.DateParseHandling = DateParseHandling.None;
					reader.FloatParseHandling = FloatParseHandling.Double;
					JToken token = JToken.ReadFrom(reader);
					if (reader.Read())
						return null;
					return ToPlain(token);
				}
			}
			catch (JsonException)
			{
				return null;
			}
		}

		public static string Serialize(object obj)
		{
			return JsonConvert.SerializeObject(obj);
		}

		private static object ToPlain(JToken token)
		{
			switch (token.Type)
			{
				case JTokenType.Object:
					Dictionary<string, object> dictionary = new Dictionary<string, object>();
					foreach (JProperty property in ((JObject)token).Properties())
						dictionary[property.Name] = ToPlain(property.Value);
					return dictionary;
				case JTokenType.Array:
					List<object> list = new List<object>();
					foreach (JToken item in (JArray)token)
						list.Add(ToPlain(item));
					return list;
				case JTokenType.Integer:
					object integer = ((JValue)token).Value;
					return integer is long ? integer : (object)(double)(System.Numerics.BigInteger)integer;
				case JTokenType.Float:
					return System.Convert.ToDouble(((JValue)token).Value);
				case JTokenType.Boolean:
					return (bool)((JValue)token).Value;
				case JTokenType.Null:
				case JTokenType.Undefined:
					return null;
				default:
					return ((JValue)token).Value != null ? ((JValue)token).Value.ToString() : null;
			}
		}
	}
}
