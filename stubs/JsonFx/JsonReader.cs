// Stands in for JsonFx.Json's JsonReader (the JSON library's reader), handing on to Newtonsoft.Json
// with the settings of JsonSettings.
using System;
using Newtonsoft.Json;

namespace JsonFx.Json
{
	public class JsonReader
	{
		/// <summary>Empty or blank text gives the type's default; text that is not JSON throws.</summary>
		public static T Deserialize<T>(string value)
		{
			if (string.IsNullOrWhiteSpace(value))
				return default(T);
			return JsonConvert.DeserializeObject<T>(value, JsonSettings.Settings);
		}

		public static object Deserialize(string value, Type type)
		{
			if (string.IsNullOrWhiteSpace(value))
				return null;
			return JsonConvert.DeserializeObject(value, type, JsonSettings.Settings);
		}
	}
}
