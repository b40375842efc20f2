// Stand-in for UnityEngine.UI.Graphic: the base of the UI elements that have a colour.
namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
	}
}
