// Stand-in for UnityEngine.UI.Selectable: the base of the UI controls a user can work.
namespace UnityEngine.UI
{
	public class Selectable : MonoBehaviour
	{
		public bool interactable = true;
	}
}
