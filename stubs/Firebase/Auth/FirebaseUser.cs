// Stand-in for Firebase's FirebaseUser: the signed-in user's id, name and email.
namespace Firebase.Auth
{
	public class FirebaseUser
	{
		internal FirebaseUser(string userId, string displayName, string email)
		{
			UserId = userId;
			DisplayName = displayName;
			Email = email;
		}

		public string UserId { get; }
		public string DisplayName { get; }
		public string Email { get; }
	}
}
