/*
 * Declares local COM interfaces for the few EnvDTE members the adornment reads: an edit point's
 * line, its text document and that document's full path. TypeIdentifier with the matching Guid
 * makes these interfaces equivalent to the EnvDTE types, and each DispId picks the member that is
 * invoked.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace EnvDTE
{

    [ComImport, Guid("C1FFE800-028B-4475-A907-14F51F19BB7D"), TypeIdentifier]

    public interface EditPoint : TextPoint
    {
        TextDocument Parent
        {
            [DispId(2)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        /// <summary>
        /// 1-based line number, which is why the glyph factory subtracts one.
        /// </summary>
        int Line
        {
            [DispId(11)]
            get;
        }
    }

    [ComImport, Guid("7F59E94E-4939-40D2-9F7F-B7651C25905D"), TypeIdentifier]
    public interface TextPoint
    {
    }

    [ComImport, Guid("63EB5C39-CA8F-498E-9A66-6DD4A27AC95B"), DefaultMember("Name"), TypeIdentifier]

    public interface Document
    {
        string FullName
        {
            [DispId(103)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
    }

    [ComImport, Guid("CB218890-1382-472B-9118-782700C88115"), TypeIdentifier]
    public interface TextDocument
    {
        Document Parent
        {
            [DispId(151)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }

}
