/*
 * Declares three members of a COM element interface: setting and reading an attribute, and a
 * click. The Guid ties this declaration to that COM interface, and ComImport marks it as
 * implemented by COM rather than by .NET code.
 */
using System;
using System.Runtime.InteropServices;

// ReSharper disable once CheckNamespace
namespace mshtml
{
    /// <summary>
    /// https://msdn.microsoft.com/en-us/library/ms537738(v=vs.85).aspx
    /// </summary>
    [ComImport, TypeIdentifier, Guid("3050F1FF-98B5-11CF-BB82-00AA00BDCE0B")]
    public interface IHTMLElement
    {
        #region Methods

        /// <summary>
        /// The attribute name is passed as a BSTR and the value as a VARIANT; lFlags can be omitted
        /// and then defaults to 1.
        /// </summary>
        [DispId(-2147417611)]
        void setAttribute(
            [In] [MarshalAs(UnmanagedType.BStr)] String strAttributeName,
             [In] [MarshalAs(UnmanagedType.Struct)] object AttributeValue,
             [In] Int32 lFlags = 1);

        /// <summary>
        /// Returns the attribute value as a VARIANT, and lFlags defaults to 0 when omitted.
        /// </summary>
        [DispId(-2147417610)]
        [return: MarshalAs(UnmanagedType.Struct)] object getAttribute(
            [In, MarshalAs(UnmanagedType.BStr)] String strAttributeName,
            [In] Int32 lFlags = 0);


        [DispId(-2147417079)]
        void click();

        #endregion
    }
}
