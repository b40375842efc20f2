// Stand-in for DOTween's Tween (DG.Tweening): one value moving from its start to an end over game time.
using System;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public enum Ease { Linear, OutQuad }

	public enum LoopType { Restart, Yoyo }

	public class Tween
	{
		internal readonly UnityEngine.Object target;
		internal bool paused, killed;
		readonly float duration;
		readonly Action start;
		readonly Action<float> apply;
		float elapsed;
		bool started;
		int loops = 1;
		LoopType loopType;
		Ease ease = Ease.OutQuad;
		TweenCallback onComplete;

		/// <summary>start reads the start value at the first update; apply sets the value at a fraction of the way.</summary>
		internal Tween(UnityEngine.Object target, float duration, Action start, Action<float> apply)
		{
			this.target = target;
			this.duration = duration;
			this.start = start;
			this.apply = apply;
		}

		/// <summary>Called once, after the last loop.</summary>
		public Tween OnComplete(TweenCallback action) { onComplete = action; return this; }

		/// <summary>Plays loops times (-1: for ever; 0 counts as 1).</summary>
		public Tween SetLoops(int loops, LoopType loopType = LoopType.Restart)
		{
			this.loops = loops == 0 ? 1 : loops;
			this.loopType = loopType;
			return this;
		}

		public Tween SetEase(Ease ease) { this.ease = ease; return this; }

		/// <summary>Advances by dt seconds; true when the tween has finished.</summary>
		internal bool Update(float dt)
		{
			if (!started) { started = true; start(); }
			elapsed += dt;
			bool done = duration <= 0 || (loops > 0 && elapsed >= duration * loops);
			int loop = done ? Math.Max(loops, 1) - 1 : (int)(elapsed / duration);
			float p = done ? 1 : elapsed / duration - loop;
			if (loops < 0) elapsed %= 2 * duration;
			if (loopType == LoopType.Yoyo && loop % 2 == 1) p = 1 - p;
			apply(ease == Ease.Linear ? p : p * (2 - p));
			if (done) onComplete?.Invoke();
			return done;
		}
	}
}
