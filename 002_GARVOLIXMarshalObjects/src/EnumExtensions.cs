/*
 * Checks whether an enum value equals, or contains as flags, any of several candidates. Both
 * methods return false for an empty list.
 */
using System;

namespace GARVOLIX.MarshalObjects
{
    /// <summary>
    /// Енум екстеншън
    /// </summary>
    public static class EnumExtensions {
		public static bool IsAny(this Enum e, params Enum[] test) {
			foreach (Enum t in test) {
				if (t.Equals(e)) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Enum.HasFlag treats a zero-valued candidate as always present, and it throws if a
		/// candidate has a different enum type than e.
		/// </summary>
		public static bool HasAnyFlag(this Enum e, params Enum[] test) {
			foreach (Enum t in test) {
				if (e.HasFlag(t)) {
					return true;
				}
			}
			return false;
		}
	}
}
