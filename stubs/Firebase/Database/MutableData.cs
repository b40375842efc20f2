// Stand-in for Firebase's MutableData, as far as a transaction handler compiles (no transactions run here).
using System.Collections;

namespace Firebase.Database
{
	public class MutableData
	{
		public object Value { get; set; }
		public long ChildrenCount => Value is ICollection c ? c.Count : 0;
	}
}
