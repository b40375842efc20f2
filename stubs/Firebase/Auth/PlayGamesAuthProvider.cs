// Stand-in for Firebase's PlayGamesAuthProvider: turns a Play Games server auth code into a credential.
namespace Firebase.Auth
{
	public static class PlayGamesAuthProvider
	{
		public static Credential GetCredential(string serverAuthCode) => new Credential();
	}
}
