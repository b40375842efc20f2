// Stand-in for Google Play Games' local user: authenticates on the loop when the network is reachable.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesLocalUser : ILocalUser
	{
		public string userName => Firebase.StandIn.UserName;
		public string id => Firebase.StandIn.UserId;
		public bool authenticated { get; internal set; }

		/// <summary>Answers in the next frame: success when the network is reachable.</summary>
		public void Authenticate(Action<bool> callback)
		{
			Engine.Post(() =>
			{
				authenticated = Engine.InternetReachable;
				callback(authenticated);
			});
		}
	}
}
