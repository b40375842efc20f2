// Stand-in for DOTween's DG.Tweening.Plugins.Options namespace, which GamePlayController imports.
namespace DG.Tweening.Plugins.Options
{
	/// <summary>Options of a vector tween; no script sets any.</summary>
	public struct VectorOptions { }
}
