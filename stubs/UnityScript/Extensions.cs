// Stand-in of UnityScript's runtime helper that the scripts converted from UnityScript call.
using System;

namespace UnityScript.Lang
{
	public static class Extensions
	{
		public static int get_length(Array a) { return a.Length; }
	}
}
