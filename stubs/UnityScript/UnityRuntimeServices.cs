// Stands in for UnityScript.Lang.UnityRuntimeServices (UnityScript.Lang.dll), the helper that
// converted UnityScript for-in loops call: only the members the game's scripts call.
using System.Collections;

namespace UnityScript.Lang
{
	public static class UnityRuntimeServices
	{
		/// <summary>
		/// The enumerator of a collection (or the enumerator itself); null enumerates nothing.
		/// </summary>
		public static IEnumerator GetEnumerator(object obj)
		{
			if (obj == null) return new object[0].GetEnumerator();
			IEnumerator enumerator = obj as IEnumerator;
			if (enumerator != null) return enumerator;
			return ((IEnumerable)obj).GetEnumerator();
		}

		/// <summary>
		/// Writes a changed loop value back into its collection. The values the scripts loop over
		/// are references, so there is nothing to write back.
		/// </summary>
		public static void Update(IEnumerator enumerator, object newValue)
		{
		}
	}
}
