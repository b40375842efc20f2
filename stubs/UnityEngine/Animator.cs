// Stand-in for UnityEngine.Animator: no animation runs; the parameters are kept for the host to read.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		/// <summary>Every parameter set so far by name: bool, int, or true for a trigger.</summary>
		public Dictionary<string, object> parameters = new Dictionary<string, object>();
		/// <summary>The trigger set last, the animation the object would be playing.</summary>
		public string lastTrigger;

		public void SetBool(string name, bool value) => parameters[name] = value;
		public void SetInteger(string name, int value) => parameters[name] = value;
		public void SetTrigger(string name) { parameters[name] = true; lastTrigger = name; }
	}
}
