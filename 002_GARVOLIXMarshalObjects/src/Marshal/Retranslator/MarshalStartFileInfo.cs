/*
 * Serializable pair of a file path and a DateTime position. The constructor sets both, and after
 * that they are read-only, since the backing fields are readonly.
 */
using System;

namespace GARVOLIX.MarshalObjects.Marshal.Retranslator
{
    [Serializable]
    public class MarshalStartFileInfo
    {
        private readonly string _path;
        
        private readonly DateTime _positon;

        public String Path
        {
            get { return _path; }
        }

        public DateTime Positon
        {
            get { return _positon; }
        }

        public MarshalStartFileInfo(String path, DateTime positon)
        {
            _path    = path;
            _positon = positon;
        }
    }
}
