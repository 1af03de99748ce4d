/*
 * Exposes three lowercase format identifier strings as shared static read-only fields that no
 * caller can reassign.
 */
using System;

namespace GARVOLIX.MarshalObjects.Marshal.Export
{
    [Serializable]
    public static class MarshalPackFormats
    {
        public static readonly string MKV = "mkv";
        public static readonly string AVI = "avi";
        public static readonly string RVA = "rva";
    }
}
