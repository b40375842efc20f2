using System.Text.RegularExpressions;
using Xunit;

/// <summary>Rewarded ads in a level (issue 15). Tank 1-4's Star Potion is locked with an ad button.</summary>
public class AdsTests
{
	const string Level = "tap Start; tap PlayOffline; wait 2; tap Play; wait 2";

	static Session AtTank1Level4()
	{
		var s = new Session();
		s.Save(Session.Progress(200, 1, 4));
		return s;
	}

	[Fact]
	public void WatchedAdUnlocksLockedItem()
	{
		using var s = AtTank1Level4();
		var shows = s.Play(Level + "; show; tap Watch; tap FreeMoneyButton; show; wait 1.2; show").Split("scene: ");
		Assert.Contains("StarPotionButton(Clone) [button, disabled]", shows[^3]);
		Assert.Contains("LoadingAdsPanel", shows[^2]);
		Assert.Contains("StarPotionButton(Clone) [button]", shows[^1]);
		Assert.DoesNotContain("Watch [button]", shows[^1]);
		Assert.Contains("WatchedAdsPanel", shows[^1]);
		// The free money request made while the ad ran was ignored, and its button now rests.
		Assert.Contains("MoneyText \"$200\"", shows[^1]);
		Assert.Contains("FreeMoneyButton [button, disabled]", shows[^1]);
	}

	[Fact]
	public void OfflineAdShowsErrorAtOnceUntilClosed()
	{
		using var s = AtTank1Level4();
		var output = s.Play(Level + "; net off; tap Watch; show; tap Retry; show; tap Close; show; tap Watch; show");
		var shows = output.Split("scene: ");
		Assert.Contains("AdsErrorPanel", shows[^4]);
		Assert.DoesNotContain("LoadingAdsPanel", shows[^4]);
		Assert.Contains("AdsErrorPanel", shows[^3]);
		Assert.DoesNotContain("AdsErrorPanel", shows[^2]);
		Assert.Contains("AdsErrorPanel", shows[^1]);
		Assert.Contains("StarPotionButton(Clone) [button, disabled]", shows[^1]);
		// The first try, Retry and the request after closing each asked for an ad.
		Assert.Equal(3, Regex.Matches(output, "OnAdRewardTried3TimesFailedToLoadHandler").Count);
	}
}
