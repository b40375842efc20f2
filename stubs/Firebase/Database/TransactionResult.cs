// Stand-in for Firebase's TransactionResult, as far as a transaction handler compiles.
namespace Firebase.Database
{
	public class TransactionResult
	{
		public static TransactionResult Abort() => new TransactionResult();
		public static TransactionResult Success(MutableData resultData) => new TransactionResult();
	}
}
