/*
 * Holds a grid layout on the client: its name, a serialized form, and lists of cells, columns and
 * rows, built from and turned back into MarshalGridScheme. The only constructor takes a marshal,
 * so schemes come from the surveillance grid facade through GetSchemes. ParseScheme sends the
 * scheme back to the server, which builds a grid from it. Schemes compare and hash by Guid.
 */
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.Client.Wcf;
using GARVOLIX.MarshalObjects.Marshal.SurveillanceGrid;

namespace GARVOLIX.Client.SurvGrid
{
    /// <summary>
    /// A layout of a surveillance grid (MarshalGridScheme): its rows, columns and the cells laid
    /// over them.
    /// </summary>
    public class clGridScheme : clObject
    {
        /// <summary>
        /// The lists start empty, and the constructor replaces one only when the marshal carries
        /// it, so a null list arrives as an empty one.
        /// </summary>
        private List<clSchemeCell> _cellList = new List<clSchemeCell>();
        private List<clSchemeColumn> _columnList = new List<clSchemeColumn>();
        private List<clSchemeRow> _rowList = new List<clSchemeRow>();

        public string SchemeName { get; set; }

        /// <summary>
        /// Passed through as bytes in both directions; this class never reads them.
        /// </summary>
        public byte[] SerializedScheme { get; set; }

        public List<clSchemeCell> CellList
        {
            get { return _cellList; }
            set { _cellList = value; }
        }

        public List<clSchemeColumn> ColumnList
        {
            get { return _columnList; }
            set { _columnList = value; }
        }

        public List<clSchemeRow> RowList
        {
            get { return _rowList; }
            set { _rowList = value; }
        }

        /// <summary>
        /// Counts the current CellList, so it follows any list assigned later.
        /// </summary>
        public int CellListLength
        {
            get { return CellList.Count; }
        }

        public clGridScheme(MarshalGridScheme mGridScheme)
        {
            Guid = mGridScheme.Guid;
            IsCreated = mGridScheme.IsCreated;
            IsEdited = mGridScheme.IsEdited;
            IsDeleted = mGridScheme.IsDeleted;
            SchemeName = mGridScheme.SchemeName;
            SerializedScheme = mGridScheme.SerializedScheme;
            if (mGridScheme.CellList != null)
            {
                CellList = mGridScheme.CellList.Select(mCell => new clSchemeCell(mCell)).ToList();
            }
            if (mGridScheme.ColumnList != null)
            {
                ColumnList = mGridScheme.ColumnList.Select(mColumn => new clSchemeColumn(mColumn)).ToList();
            }
            if (mGridScheme.RowList != null)
            {
                RowList = mGridScheme.RowList.Select(mRow => new clSchemeRow(mRow)).ToList();
            }
        }

        public MarshalGridScheme CreateMarshal()
        {
            // The Guid, name and serialized bytes go through the marshal's constructor. The flags
            // and all three lists are set afterwards, each item converting itself.
            return new MarshalGridScheme(Guid, SchemeName, SerializedScheme)
                       {
                           IsCreated = IsCreated,
                           IsEdited = IsEdited,
                           IsDeleted = IsDeleted,
                           CellList = CellList.Select(cell => cell.CreateMarshal()).ToList(),
                           ColumnList = ColumnList.Select(column => column.CreateMarshal()).ToList(),
                           RowList = RowList.Select(row => row.CreateMarshal()).ToList()
                       };
        }

        /// <summary>
        /// A new (unsaved) grid laid out by this scheme, built by the server.
        /// </summary>
        public clSurvGrid ParseScheme()
        {
            // The scheme is sent whole, unsaved edits included, since CreateMarshal reads the
            // current fields.
            return new clSurvGrid(ProcessManager.GetSurvGridFacade().ParseScheme(CreateMarshal()));
        }

        public static List<clGridScheme> GetSchemes()
        {
            return ProcessManager.GetSurvGridFacade().GetGridSchemeCollection().Select(mGridScheme => new clGridScheme(mGridScheme)).ToList();
        }

        /// <summary>
        /// Two schemes are the same layout when they carry the same Guid.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as clGridScheme;
            return other != null && other.Guid == Guid;
        }

        public override int GetHashCode()
        {
            // This matches Equals, so two schemes with the same Guid hash alike in sets and
            // dictionaries.
            return Guid.GetHashCode();
        }
    }
}
