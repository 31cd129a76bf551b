// Stands in for part of the Unity engine: the UnityEngine.Events callback delegate.
namespace UnityEngine.Events
{
	public delegate void UnityAction();
}
