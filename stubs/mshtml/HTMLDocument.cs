// Stand-in for the mshtml interop types the web-authorization strategies of part 005 call beyond the
// interfaces that part declares itself (src/mshtml: IHTMLDOMNode, IHTMLElement, IHTMLScriptElement,
// which are not repeated here): HTMLDocument (what WebBrowser.Document is cast to), HTMLHeadElement
// and the element collections the document returns. Written from those callers.
//
// These are COM interfaces on the browser's document objects. They are declared as dispatch
// interfaces (late bound): each call is looked up by member name through IDispatch on the live
// object, so only the interface identities (the Guid the "as"/cast queries for) are fixed here.
// Elements come back as plain COM objects; the callers treat them through part 005's interfaces or
// dynamically.
using System.Collections;
using System.Runtime.InteropServices;

namespace mshtml
{
    /// <summary>
    /// The browser's HTML document. Queried for as the document's IHTMLDocument2 interface.
    /// </summary>
    [ComImport, Guid("332C4425-26CB-11D0-B483-00C04FD90119"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface HTMLDocument
    {
        /// <summary>
        /// Every element of the document.
        /// </summary>
        IHTMLElementCollection all
        {
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        /// <summary>
        /// A new, unattached element with the tag name.
        /// </summary>
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object createElement([In, MarshalAs(UnmanagedType.BStr)] string eTag);

        /// <summary>
        /// The element with the id, or null.
        /// </summary>
        [return: MarshalAs(UnmanagedType.IDispatch)]
        dynamic getElementById([In, MarshalAs(UnmanagedType.BStr)] string v);

        /// <summary>
        /// The elements whose name attribute is the value.
        /// </summary>
        [return: MarshalAs(UnmanagedType.IDispatch)]
        IHTMLElementCollection getElementsByName([In, MarshalAs(UnmanagedType.BStr)] string v);

        /// <summary>
        /// The elements with the tag name.
        /// </summary>
        [return: MarshalAs(UnmanagedType.IDispatch)]
        IHTMLElementCollection getElementsByTagName([In, MarshalAs(UnmanagedType.BStr)] string v);
    }

    /// <summary>
    /// A collection of elements: enumerable, and indexed by item.
    /// </summary>
    [ComImport, Guid("3050F21F-98B5-11CF-BB82-00AA00BDCE0B"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLElementCollection : IEnumerable
    {
        /// <summary>
        /// The element at the index (or with the name) given first; the second argument picks
        /// among several elements of one name.
        /// </summary>
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object item([In, Optional, MarshalAs(UnmanagedType.Struct)] object name,
                    [In, Optional, MarshalAs(UnmanagedType.Struct)] object index);
    }

    /// <summary>
    /// The document's head element, which injected scripts are appended to. Any DOM node answers
    /// for it (queried for as IHTMLDOMNode), since the callers only append children to it.
    /// </summary>
    [ComImport, Guid("3050F5DA-98B5-11CF-BB82-00AA00BDCE0B"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface HTMLHeadElement
    {
        /// <summary>
        /// Appends the node as the last child; returns the appended node.
        /// </summary>
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object appendChild([In, MarshalAs(UnmanagedType.IDispatch)] object newChild);
    }
}
