// Stands in for part of the Unity engine: UnityEngine.UI.Selectable, a UI control.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour
	{
	}
}
