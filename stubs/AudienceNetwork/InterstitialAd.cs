// Stand-in for Audience Network's InterstitialAd: loads and shows a moment later on the loop, "No fill" when the network is unreachable.
using UnityEngine;

namespace AudienceNetwork
{
	public class InterstitialAd
	{
		public FBInterstitialAdBridgeCallback InterstitialAdDidLoad;
		public FBInterstitialAdBridgeErrorCallback InterstitialAdDidFailWithError;
		public FBInterstitialAdBridgeCallback InterstitialAdWillLogImpression;
		public FBInterstitialAdBridgeCallback InterstitialAdDidClick;
		public FBInterstitialAdBridgeCallback interstitialAdDidClose;
		bool loaded, disposed;

		public InterstitialAd(string placementId)
		{
		}

		public void Register(GameObject gameObject)
		{
		}

		/// <summary>About a second later: loaded when the network is reachable, else the error "No fill".</summary>
		public void LoadAd()
		{
			Later(() =>
			{
				loaded = Engine.InternetReachable;
				if (loaded)
					InterstitialAdDidLoad?.Invoke();
				else
					InterstitialAdDidFailWithError?.Invoke("No fill");
			}, 1f);
		}

		/// <summary>Shows a loaded ad: logs the impression a second later, closes a second after that.</summary>
		public bool Show()
		{
			if (!loaded || disposed)
				return false;
			loaded = false;
			Later(() => InterstitialAdWillLogImpression?.Invoke(), 1f);
			Later(() => interstitialAdDidClose?.Invoke(), 2f);
			return true;
		}

		public void Dispose()
		{
			disposed = true;
		}

		/// <summary>Posts a callback to the loop that is dropped once the ad is disposed.</summary>
		void Later(System.Action action, float delay) => Engine.Post(() => { if (!disposed) action(); }, delay);
	}
}
