// Part of the JsonFx.Json stand-in: the Newtonsoft.Json settings that give JsonFx's rules. Only public
// fields and public read-write properties are read and written; enums go by name; a value in the text
// replaces a member's initial value whole (a list is not appended to); unknown members are ignored;
// strings are kept as written (no date parsing).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace JsonFx.Json
{
	internal static class JsonSettings
	{
		public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
		{
			ContractResolver = new PublicMembersResolver(),
			ObjectCreationHandling = ObjectCreationHandling.Replace,
			MissingMemberHandling = MissingMemberHandling.Ignore,
			DateParseHandling = DateParseHandling.None,
			Converters = { new StringEnumConverter() },
			Formatting = Formatting.None,
		};

		private class PublicMembersResolver : DefaultContractResolver
		{
			protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
			{
				return base.CreateProperties(type, memberSerialization).Where(IsPublicMember).ToList();
			}

			private static bool IsPublicMember(JsonProperty p)
			{
				const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;
				if (p.DeclaringType.GetField(p.UnderlyingName, flags) != null)
					return true;
				PropertyInfo prop = p.DeclaringType.GetProperty(p.UnderlyingName, flags);
				return prop != null && prop.GetGetMethod() != null && prop.GetSetMethod() != null
					&& prop.GetIndexParameters().Length == 0;
			}
		}
	}
}
