// Replacement for MiniJSON (outside code that can't be had here), handing on to Newtonsoft.Json: objects as
// Dictionary<string, object>, arrays as List<object>, integers as long, reals as double, strings, bools, null.
// Text that does not parse gives null, as MiniJSON does. Writing, a value of any other type is the string of its ToString().
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MiniJSON
{
	public static class Json
	{
		public static object Deserialize(string json)
		{
			if (json == null) return null;
			try { return Convert(JToken.Parse(json)); }
			catch (JsonException) { return null; }
		}

		static object Convert(JToken token)
		{
			switch (token.Type)
			{
				case JTokenType.Object: return ((JObject)token).Properties().ToDictionary(p => p.Name, p => Convert(p.Value));
				case JTokenType.Array: return token.Select(Convert).ToList();
				case JTokenType.Integer: return token.Value<long>();
				case JTokenType.Float: return token.Value<double>();
				case JTokenType.Null: return null;
				// ISO-date strings come back as DateTime here, as Newtonsoft.Json parses them.
				// MiniJSON gives the string.
				default: return ((JValue)token).Value;
			}
		}

		public static string Serialize(object obj) { return Token(obj).ToString(Formatting.None); }

		static JToken Token(object value)
		{
			if (value == null || value is string || value is bool || value is char || value.GetType().IsPrimitive || value is decimal) return new JValue(value);
			var dic = value as IDictionary;
			if (dic != null) return new JObject(dic.Keys.Cast<object>().Select(k => new JProperty(k.ToString(), Token(dic[k]))));
			var list = value as IList;
			if (list != null) return new JArray(list.Cast<object>().Select(Token).ToArray());
			return new JValue(value.ToString());
		}
	}
}
