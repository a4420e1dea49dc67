// Stand-in for OnePF's JSON object: setting serialized parses a JSON object into fields.
using System.Collections.Generic;
using System.Text.Json;

namespace OnePF
{
	public class JSON
	{
		public Dictionary<string, object> fields = new Dictionary<string, object>();

		public string serialized
		{
			set
			{
				fields = new Dictionary<string, object>();
				using var doc = JsonDocument.Parse(value);
				foreach (var p in doc.RootElement.EnumerateObject())
					fields[p.Name] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : p.Value.GetRawText();
			}
		}
	}
}
