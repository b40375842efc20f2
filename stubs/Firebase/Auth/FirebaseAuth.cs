// Stand-in for Firebase Authentication: signing in makes the user from StandIn's settings current.
using System.Threading.Tasks;

namespace Firebase.Auth
{
	public class FirebaseAuth
	{
		public static FirebaseAuth DefaultInstance { get; } = new FirebaseAuth();
		/// <summary>Null until signed in.</summary>
		public FirebaseUser CurrentUser { get; private set; }

		/// <summary>Fails when the network is unreachable.</summary>
		public Task<FirebaseUser> SignInWithCredentialAsync(Credential credential) =>
			StandIn.Answer(() => CurrentUser = new FirebaseUser(StandIn.UserId, StandIn.UserName, StandIn.UserEmail));

		public void SignOut()
		{
			CurrentUser = null;
		}
	}
}
