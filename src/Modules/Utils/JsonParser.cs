// PlayerProgressManager calls JsonParser without importing this namespace, so it is imported for
// every file here.
global using Modules.Utils;

using System;
using JsonFx.Json;

namespace Modules.Utils
{
	/// <summary>
	/// Reads JSON as JsonWriter writes it, into an object of the given type.
	/// </summary>
	public static class JsonParser
	{
		public static object ParseJson(string json, Type type)
		{
			return JsonReader.Deserialize(json, type);
		}
	}
}
