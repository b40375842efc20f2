// Stand-in for Google Play Games' client configuration and its builder; the stand-in needs no options.
namespace GooglePlayGames.BasicApi
{
	public class PlayGamesClientConfiguration
	{
		public class Builder
		{
			public Builder RequestServerAuthCode(bool forceRefresh) => this;
			public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
		}
	}
}
