// Stand-in for Firebase's task extensions: the continuation runs on the engine's loop in a later frame,
// as on Unity's main thread.
using System;
using System.Threading.Tasks;

namespace Firebase.Extensions
{
	public static class TaskExtension
	{
		public static Task ContinueWithOnMainThread(this Task task, Action<Task> continuation) =>
			OnLoop(task, () => continuation(task));

		public static Task ContinueWithOnMainThread<T>(this Task<T> task, Action<Task<T>> continuation) =>
			OnLoop(task, () => continuation(task));

		/// <summary>Runs the work on the loop once the task ends; the returned task faults with what it throws.</summary>
		static Task OnLoop(Task task, Action work) =>
			task.ContinueWith(_ => StandIn.Answer(() =>
			{
				work();
				return true;
			}, false)).Unwrap();
	}
}
