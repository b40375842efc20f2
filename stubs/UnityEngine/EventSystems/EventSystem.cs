// Stand-in for UnityEngine.EventSystems.EventSystem: which UI object is selected; the host sets current.
namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour
	{
		public static EventSystem current { get; set; }

		public GameObject currentSelectedGameObject { get; private set; }

		public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;
	}
}
