// Stands in for part of the Unity engine: UnityEngine.EventSystems.BaseEventData and PointerEventData,
// what a pointer handler is told about the press or drag.
namespace UnityEngine.EventSystems
{
	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) {}
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) {}
	}
}
