using System;
using System.Collections.Generic;


namespace GARVOLIX.MarshalObjects.Marshal.SurveillanceGrid
{
    /// <summary>
    /// A default instance has empty, non-null cell, column and row lists. Nothing here keeps those
    /// lists in step with SerializedScheme.
    /// </summary>
    [Serializable]
    public class MarshalGridScheme : MarshalObject
    {
        /// <summary>
        /// Constructor for the serializer
        /// </summary>
        public MarshalGridScheme()
        {
            
        }

        /// <summary>
        /// Initialize new instance of the class with basic properties
        /// </summary>
        /// <param name="guid">The guid of the scheme</param>
        /// <param name="schemeName">The name of the scheme</param>
        /// <param name="scheme">The serialized scheme.</param>
        public MarshalGridScheme(Guid guid, string schemeName, byte[] scheme)
        {
            // The cell, column and row lists stay empty. Only the name and the serialized form are
            // set.
            Guid = guid;
            _schemeName = schemeName;
            // This keeps the caller's array itself, not a copy, so later changes to that array
            // show through here.
            _scheme = scheme;
        }

        #region Public Properties

        /// <summary>
        /// The name of the scheme
        /// </summary>
        private string _schemeName;
        public string SchemeName
        {
            get { return _schemeName; }
            set { _schemeName = value; }
        }
        
        /// <summary>
        /// Collection of MarshalCells as the scheme
        /// </summary>
        private List<MarshalSchemeCell> _cellList = new List<MarshalSchemeCell>();
        public List<MarshalSchemeCell> CellList
        {
            get { return _cellList; }
            // Any value is accepted, including null, which replaces the empty default list.
            set { _cellList = value; }
        }

        /// <summary>
        /// Collection of column
        /// </summary>
        private List<MarshalSchemeColumn> _columnList = new List<MarshalSchemeColumn>();

        public List<MarshalSchemeColumn> ColumnList
        {
            get { return _columnList; }
            set { _columnList = value; }
        }

        /// <summary>
        /// Collection of rows
        /// </summary>
        private List<MarshalSchemeRow> _rowList = new List<MarshalSchemeRow>();

        public List<MarshalSchemeRow> RowList
        {
            get { return _rowList; }
            set { _rowList = value; }
        }

        /// <summary>
        /// A serialized scheme as byte array
        /// </summary>
        private byte[] _scheme;
        public byte[] SerializedScheme
        {
            get { return _scheme; }
            set { _scheme = value; }
        }

        #endregion

    }
}
