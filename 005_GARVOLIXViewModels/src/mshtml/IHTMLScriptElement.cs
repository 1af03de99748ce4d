/*
 * Declares the text property of a COM script element so that managed code can read and write it.
 */
using System.Runtime.InteropServices;

// ReSharper disable once CheckNamespace
namespace mshtml
{
    /// <summary>
    /// https://msdn.microsoft.com/en-us/library/aa768830(v=vs.85).aspx
    /// </summary>
    [ComImport, TypeIdentifier, Guid("3050F28B-98B5-11CF-BB82-00AA00BDCE0B")]
    public interface IHTMLScriptElement
    {
        /// <summary>
        /// Both accessors share one DispId, and the string is marshaled as a BSTR in each
        /// direction.
        /// </summary>
        string text
        {
            [DispId(1006)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(1006)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }

    }
}
