// Stand-in for Firebase's Credential: a token for SignInWithCredentialAsync.
namespace Firebase.Auth
{
	public class Credential
	{
		internal Credential()
		{
		}
	}
}
