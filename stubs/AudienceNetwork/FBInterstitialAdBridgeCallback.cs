// Stand-in for Audience Network's interstitial callback delegates.
namespace AudienceNetwork
{
	public delegate void FBInterstitialAdBridgeCallback();
	public delegate void FBInterstitialAdBridgeErrorCallback(string error);
}
