// Replacement for MiniJSON (outside code that can't be had here), handing on to Newtonsoft.Json: objects as
// Dictionary<string, object>, arrays as List<object>, integers as long, reals as double, strings, bools, null.
// Text that does not parse gives null, as MiniJSON does.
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
				default: return ((JValue)token).Value;
			}
		}

		public static string Serialize(object obj) { return JsonConvert.SerializeObject(obj); }
	}
}
