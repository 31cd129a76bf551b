// Stands in for part of the Unity engine: UnityEngine.EventSystems.EventSystem. Nothing dispatches
// input here; the host calls the handlers itself.
namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
	}
}
