// Stand-in for UnityScript's runtime: the Array list that the scripts turned from UnityScript use.
using System.Collections;

namespace UnityScript.Lang
{
	/// <summary>A list; numbers read from JSON are kept as int.</summary>
	public class Array : CollectionBase, IList
	{
		public int length { get { return Count; } }

		public object this[int index] { get { return InnerList[index]; } set { InnerList[index] = value; } }

		public void Add(object value) { ((IList)this).Add(value); }

		int IList.Add(object value) { return InnerList.Add(value is long l ? (int)l : value); }
	}
}
