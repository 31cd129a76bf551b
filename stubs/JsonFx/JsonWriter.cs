// Stands in for JsonFx.Json's JsonWriter (the JSON library's writer), handing on to Newtonsoft.Json
// with the settings of JsonSettings: compact text, enums by name.
using Newtonsoft.Json;

namespace JsonFx.Json
{
	public class JsonWriter
	{
		public static string Serialize(object value)
		{
			return JsonConvert.SerializeObject(value, JsonSettings.Settings);
		}
	}
}
