// Stand-in for UnityEngine.MonoBehaviour: the base of the game's scripts; the engine finds their
// private lifecycle methods (Awake, Start, Update...) by name and runs their coroutines.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, live;
		readonly List<Coroutine> routines = new();

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.IsLive)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { routine = routine };
			routines.RemoveAll(r => r.done);
			routines.Add(c);
			Engine.coroutines.Add(c);
			Engine.Step(c);
			return c;
		}

		public void StopAllCoroutines()
		{
			foreach (var c in routines) c.done = true;
			routines.Clear();
		}
	}
}
