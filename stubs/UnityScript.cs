// Stand-in for UnityScript's and Boo's runtime: the Array list and the helpers that the scripts
// turned from UnityScript call.
using System;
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

	public static class Extensions
	{
		public static int get_length(System.Array a) { return a.Length; }
	}
}

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		public static int UnboxInt32(object o) { return Convert.ToInt32(o); }

		public static bool EqualityOperator(object a, object b) { return Equals(a, b) || a is IConvertible && b is IConvertible && Convert.ToDouble(a) == Convert.ToDouble(b); }
	}
}
