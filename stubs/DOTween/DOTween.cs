// Stand-in for DOTween's DG.Tweening.DOTween: the running tweens, advanced once a frame by the engine.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public static class DOTween
	{
		static readonly List<Tween> tweens = new List<Tween>();

		internal static Tween Add(Tween t) { tweens.Add(t); return t; }

		internal static void ForTarget(Component target, Action<Tween> action)
		{
			foreach (var t in tweens)
				if ((object)t.target == target) action(t);
		}

		/// <summary>Advances every tween by the frame's game time; those whose target was destroyed are dropped.</summary>
		public static void ManualUpdate(float deltaTime, float unscaledDeltaTime)
		{
			foreach (var t in tweens.ToArray())
			{
				if (t.killed) continue;
				if (t.target == null) t.killed = true;
				else if (!t.paused)
				{
					try { t.killed = t.Update(deltaTime); }
					catch (Exception e) { t.killed = true; Engine.LogException(e); }
				}
			}
			tweens.RemoveAll(t => t.killed);
		}
	}
}
