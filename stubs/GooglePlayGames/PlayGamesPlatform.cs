// Stand-in for Google Play Games' social platform: its local user and server auth code come from Firebase.StandIn.
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();
		readonly PlayGamesLocalUser user = new PlayGamesLocalUser();

		public ILocalUser localUser => user;

		public static void InitializeInstance(PlayGamesClientConfiguration configuration)
		{
		}

		/// <summary>Makes this the platform behind UnityEngine.Social.</summary>
		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}

		/// <summary>Firebase.StandIn.AuthCode once signed in, else null.</summary>
		public string GetServerAuthCode() => user.authenticated ? Firebase.StandIn.AuthCode : null;

		public void SignOut()
		{
			user.authenticated = false;
		}
	}
}
