// Stands in for the MiniJSON parser.
using System.Collections.Generic;
using System.Text.Json;

namespace MiniJSON {
	public static class Json {
		public static object Deserialize(string json) {
			try {
				using (JsonDocument doc = JsonDocument.Parse(json)) return Read(doc.RootElement);
			} catch (JsonException) {
				return null;
			}
		}

		static object Read(JsonElement e) {
			switch (e.ValueKind) {
				case JsonValueKind.Object:
					Dictionary<string, object> dict = new Dictionary<string, object>();
					foreach (JsonProperty p in e.EnumerateObject()) dict[p.Name] = Read(p.Value);
					return dict;
				case JsonValueKind.Array:
					List<object> list = new List<object>();
					foreach (JsonElement item in e.EnumerateArray()) list.Add(Read(item));
					return list;
				case JsonValueKind.String: return e.GetString();
				// Every number comes back as a float here; MiniJSON gives a long for whole numbers
				// and a double otherwise.
				case JsonValueKind.Number: return e.GetSingle();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
			}
			return null;
		}
	}
}
