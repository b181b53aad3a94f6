// Stands in for the Boo runtime (Boo.Lang.dll / Boo.Lang.Runtime) that Unity ships for scripts
// converted from UnityScript: only the members the game's scripts call.
// Boo.Lang is kept as an (otherwise empty) namespace for the scripts' `using Boo.Lang;` lines. It must
// not declare types named Array or List: those files also import System and System.Collections.Generic.
using System;
using System.Globalization;

namespace Boo.Lang
{
}

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		// String concatenation as the converted scripts spell it; a null operand adds nothing.
		public static string op_Addition(string lhs, string rhs)
		{
			return string.Concat(lhs, rhs);
		}

		public static string op_Addition(object lhs, string rhs)
		{
			return string.Concat(lhs, rhs);
		}

		public static string op_Addition(string lhs, object rhs)
		{
			return string.Concat(lhs, rhs);
		}

		/// <summary>
		/// Returns value as toType: null and values already of that type pass through, primitive
		/// values are converted; anything else cannot be coerced.
		/// </summary>
		public static object Coerce(object value, Type toType)
		{
			if (value == null || toType.IsInstanceOfType(value)) return value;
			if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(toType))
				return Convert.ChangeType(value, toType, CultureInfo.InvariantCulture);
			throw new InvalidCastException("Cannot coerce " + value.GetType() + " to " + toType + ".");
		}
	}
}
