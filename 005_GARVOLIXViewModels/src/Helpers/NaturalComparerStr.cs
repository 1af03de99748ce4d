using System.Collections.Generic;

namespace GARVOLIX.ViewModels.Helpers
{
    /// <summary>
    /// Logical ("natural") string comparison written in managed code, in the order NaturalComparer
    /// gets from shlwapi: runs of digits compare by numeric value ("file2" before "file10"), other
    /// characters case-insensitively.
    /// </summary>
    public class NaturalComparerStr : IComparer<string>
    {
        public static int Compare(string x, string y)
        {
            if (ReferenceEquals(x, y))
                return 0;
            if (x == null)
                return -1;
            if (y == null)
                return 1;

            int i = 0, j = 0;
            while (i < x.Length && j < y.Length)
            {
                if (char.IsDigit(x[i]) && char.IsDigit(y[j]))
                {
                    int startX = i, startY = j;
                    while (i < x.Length && char.IsDigit(x[i])) i++;
                    while (j < y.Length && char.IsDigit(y[j])) j++;

                    var digitsX = x.Substring(startX, i - startX).TrimStart('0');
                    var digitsY = y.Substring(startY, j - startY).TrimStart('0');
                    // A longer run without leading zeros is the larger number.
                    if (digitsX.Length != digitsY.Length)
                        return digitsX.Length < digitsY.Length ? -1 : 1;
                    int byDigits = string.CompareOrdinal(digitsX, digitsY);
                    if (byDigits != 0)
                        return byDigits < 0 ? -1 : 1;
                }
                else
                {
                    int byChar = string.Compare(x[i].ToString(), y[j].ToString(), System.StringComparison.CurrentCultureIgnoreCase);
                    if (byChar != 0)
                        return byChar < 0 ? -1 : 1;
                    i++;
                    j++;
                }
            }
            // The shorter string (a prefix of the other) sorts first.
            int restX = x.Length - i, restY = y.Length - j;
            return restX == restY ? 0 : (restX < restY ? -1 : 1);
        }

        int IComparer<string>.Compare(string x, string y)
        {
            return Compare(x, y);
        }
    }
}
