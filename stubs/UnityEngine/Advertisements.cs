// Stand-in for Unity Ads (UnityEngine.Advertisements): ready when the network is reachable, answering a moment later on the loop.
using System;

namespace UnityEngine.Advertisements
{
	public static class Advertisement
	{
		public static bool IsReady(string placementId) => Engine.InternetReachable;

		/// <summary>Calls back about a second later: Finished when the network is reachable, else Failed.</summary>
		public static void Show(string placementId, ShowOptions showOptions)
		{
			Engine.Post(() => showOptions?.resultCallback?.Invoke(
				Engine.InternetReachable ? ShowResult.Finished : ShowResult.Failed), 1f);
		}
	}

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public enum ShowResult
	{
		Failed,
		Skipped,
		Finished
	}
}
