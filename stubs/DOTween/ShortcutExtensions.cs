// Stand-in for DOTween's shortcut extensions (DG.Tweening) on Transform, SpriteRenderer and UI graphics.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		static Tween To<T>(Component target, Func<T> get, Action<T> set, T end, float duration, Func<T, T, float, T> lerp)
		{
			T from = default;
			return DOTween.Add(new Tween(target, duration, () => from = get(), p => set(lerp(from, end, p))));
		}

		static float Lerp(float a, float b, float p) => a + (b - a) * p;

		/// <summary>
		/// Unlike DOTween, whose DOMove returns a TweenerCore and takes an optional snapping flag,
		/// this stub returns a plain Tween and has no snapping parameter.
		/// </summary>
		public static Tween DOMove(this Transform t, Vector3 end, float duration) =>
			To(t, () => t.position, v => t.position = v, end, duration, Vector3.LerpUnclamped);

		public static Tween DOMoveX(this Transform t, float end, float duration) =>
			To(t, () => t.position.x, x => t.position = new Vector3(x, t.position.y, t.position.z), end, duration, Lerp);

		public static Tween DOMoveY(this Transform t, float end, float duration, bool snapping = false) =>
			To(t, () => t.position.y, y => t.position = new Vector3(t.position.x, snapping ? MathF.Round(y) : y, t.position.z), end, duration, Lerp);

		public static Tween DOScale(this Transform t, Vector3 end, float duration) =>
			To(t, () => t.localScale, v => t.localScale = v, end, duration, Vector3.LerpUnclamped);

		/// <summary>Turns to the Euler angles the short way round on each axis.</summary>
		public static Tween DORotate(this Transform t, Vector3 end, float duration) =>
			To(t, () => t.rotation.eulerAngles, v => t.rotation = Quaternion.Euler(v), end, duration,
				(a, b, p) => a + new Vector3(Turn(a.x, b.x), Turn(a.y, b.y), Turn(a.z, b.z)) * p);

		static float Turn(float from, float to) => ((to - from) % 360 + 540) % 360 - 180;

		public static Tween DOColor(this SpriteRenderer r, Color end, float duration) =>
			To(r, () => r.color, c => r.color = c, end, duration, Color.LerpUnclamped);

		public static Tween DOColor(this Graphic g, Color end, float duration) =>
			To(g, () => g.color, c => g.color = c, end, duration, Color.LerpUnclamped);

		/// <summary>Removes the tweens of this target where they stand.</summary>
		public static void DOKill(this Component target) => DOTween.ForTarget(target, t => t.killed = true);

		public static void DOPause(this Component target) => DOTween.ForTarget(target, t => t.paused = true);
	}
}
