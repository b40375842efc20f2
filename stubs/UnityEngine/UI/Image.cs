// Stand-in for UnityEngine.UI.Image: a UI picture.
namespace UnityEngine.UI
{
	public class Image : Graphic
	{
		public Sprite sprite;
	}
}
