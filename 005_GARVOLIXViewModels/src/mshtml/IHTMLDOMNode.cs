using System;
using System.Runtime.InteropServices;

// ReSharper disable once CheckNamespace
namespace mshtml
{
    /// <summary>
    /// скопировано из реализации сборки mshtml
    /// </summary>
    /// <remarks>
    /// <para>https://msdn.microsoft.com/en-us/library/aa703970(v=vs.85).aspx (The IHTMLDOMNode2 interface is a dual interface that inherits from the IHTMLDOMNode interface. </para>
    /// <para>Protocol: https://msdn.microsoft.com/en-us/library/hh843639.aspx </para>
    /// </remarks>
    [ComImport, TypeIdentifier, Guid("3050F5DA-98B5-11CF-BB82-00AA00BDCE0B")]
    public interface IHTMLDOMNode
    {
        /// <summary>
        /// Local COM declaration of the interface. The Guid must match the real one for the cast to
        /// succeed. TypeIdentifier makes it equivalent to the interface of the same Guid, so no
        /// interop assembly is required.
        /// </summary>
        IHTMLDOMNode firstChild
        {
            // Calls go through this DispId, which must match the COM interface exactly.
            [DispId(-2147417036)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }
}
