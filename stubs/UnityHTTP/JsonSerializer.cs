// Stand-in for UnityHTTP's HTTP.JsonSerializer: Encode to JSON text; Decode parses with Newtonsoft.Json into
// Hashtable (objects), ArrayList (arrays), string, long or double, bool and null. Text that is not JSON decodes to null.
using System;
using System.Collections;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace HTTP
{
	public static class JsonSerializer
	{
		public static string Encode(object _value) { return JsonConvert.SerializeObject(_value); }

		public static object Decode(byte[] _json) { return _json == null ? null : Decode(Encoding.UTF8.GetString(_json)); }

		public static object Decode(string _json)
		{
			if (string.IsNullOrEmpty(_json)) return null;
			try
			{
				var reader = new JsonTextReader(new StringReader(_json)) { DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Double };
				return ToPlain(JToken.ReadFrom(reader));
			}
			catch (JsonReaderException) { return null; }
		}

		public static T Decode<T>(byte[] _json) { return _json == null ? default(T) : Decode<T>(Encoding.UTF8.GetString(_json)); }

		public static T Decode<T>(string _json)
		{
			object o = Decode(_json);
			if (o == null || o is T) return (T)o;
			return JsonConvert.DeserializeObject<T>(_json);
		}

		static object ToPlain(JToken _t)
		{
			switch (_t.Type)
			{
				case JTokenType.Object:
					var table = new Hashtable();
					foreach (JProperty p in ((JObject)_t).Properties()) table[p.Name] = ToPlain(p.Value);
					return table;
				case JTokenType.Array:
					var list = new ArrayList();
					foreach (JToken e in (JArray)_t) list.Add(ToPlain(e));
					return list;
				case JTokenType.Integer:
					object v = ((JValue)_t).Value;
					return v is long ? v : (object)(double)_t;
				case JTokenType.Float: return (double)_t;
				case JTokenType.Boolean: return (bool)_t;
				case JTokenType.String: return (string)_t;
				case JTokenType.Null:
				case JTokenType.Undefined: return null;
				default: return _t.ToString();
			}
		}
	}
}
