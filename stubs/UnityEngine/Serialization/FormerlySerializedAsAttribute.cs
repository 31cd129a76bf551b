// Stands in for part of the Unity engine: UnityEngine.Serialization.FormerlySerializedAsAttribute,
// a field's earlier serialized name (kept only as a marker here).
using System;

namespace UnityEngine.Serialization
{
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true, Inherited = false)]
	public class FormerlySerializedAsAttribute : Attribute
	{
	}
}
