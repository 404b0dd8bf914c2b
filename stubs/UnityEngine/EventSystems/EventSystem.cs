// Stand-in for UnityEngine.EventSystems (Unity engine): no uGUI event system; present so `using UnityEngine.EventSystems;` compiles.
namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour
	{
		public static EventSystem current;
	}
}
