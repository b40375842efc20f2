// Stand-in for Firebase's AppOptions: the database URL comes from StandIn.DatabaseUrl.
namespace Firebase
{
	public class AppOptions
	{
		public string DatabaseUrl => StandIn.DatabaseUrl;
	}
}
