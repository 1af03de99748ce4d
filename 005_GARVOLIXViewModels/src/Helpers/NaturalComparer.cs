/*
 * Orders strings with the Windows StrCmpLogicalW routine, which compares digit runs by numeric
 * value, so "file2" sorts before "file10".
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace GARVOLIX.ViewModels.Helpers
{
    // Static wrapper to use logical string comparison offered by shlwapi.dll
    public class NaturalComparer : IComparer<string>
    {
        [DllImport("shlwapi.dll", CharSet = CharSet.Unicode)]
        private static extern int StrCmpLogicalW(string psz1, string psz2);

        /// <summary>
        /// The static method and the interface method return the same native result: negative, zero
        /// or positive.
        /// </summary>
        public static int Compare(string x, string y)
        {
            return StrCmpLogicalW(x, y);
        }

        int IComparer<string>.Compare(string x, string y)
        {
            return StrCmpLogicalW(x, y);
        }
    }
}
