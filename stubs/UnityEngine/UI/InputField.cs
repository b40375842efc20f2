// Stand-in for UnityEngine.UI.InputField: a UI text box the host types into.
namespace UnityEngine.UI
{
	public class InputField : Selectable
	{
		public string text = "";
	}
}
