using System;
using System.Collections.Generic;


namespace GARVOLIX.MarshalObjects.Marshal.SurveillanceGrid
{
    [Serializable]
    public class MarshalSurvGrid : MarshalObject
    {
        /// <summary>
        /// Constructor for the serializer
        /// </summary>
        public MarshalSurvGrid()
        {

        }

        /// <summary>
        /// Initialize a marshal surveillance grid with bare minimum information.
        /// </summary>
        /// <param name="guid">The grids guid.</param>
        /// <param name="schemeGuid">The schemes guid</param>
        public MarshalSurvGrid(Guid guid, Guid schemeGuid)
        {
            // Only the id is recorded here; Scheme stays null until it is assigned.
            SchemeGuid = schemeGuid;
            Guid = guid;
        }

        #region Public Properties
        /// <summary>
        /// The scheme
        /// </summary>
        private MarshalGridScheme _scheme;
        /// <summary>
        /// The scheme
        /// </summary>
        public MarshalGridScheme Scheme
        {
            get { return _scheme; }
            // Assigning a scheme also overwrites SchemeGuid with that scheme's Guid. Assigning
            // null leaves SchemeGuid as it was, so the grid still names the previous scheme.
            set
            {
                _scheme = value;
                if (_scheme != null)
                {
                    SchemeGuid = _scheme.Guid;
                }
            }
        }

        /// <summary>
        /// The scheme guid
        /// </summary>
        private Guid _schemeGuid;

        /// <summary>
        /// The scheme guid
        /// </summary>
        public Guid SchemeGuid
        {
            get { return _schemeGuid; }
            // Setting this does not change Scheme, so the two can disagree until Scheme is
            // assigned again.
            set { _schemeGuid = value; }
        }

        /// <summary>
        /// The grids name.
        /// </summary>
        private string _name;
        /// <summary>
        /// The grids name.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// A collection of each cell with survailance camera objects 
        /// </summary>
        private List<MarshalSurvCell> _cellCollection = new List<MarshalSurvCell>();

        /// <summary>
        /// A collection of each cell with survailance camera objects 
        /// </summary>
        public List<MarshalSurvCell> CellCollection
        {
            get { return _cellCollection; }
            // Any value is accepted, including null, which replaces the empty default list.
            set { _cellCollection = value; }
        }

        /// <summary>
        /// Inidcates whether the surveillance grid is one of the system grids
        /// </summary>
        private bool _isSystemGrid;

        /// <summary>
        /// Inidcates whether the surveillance grid is one of the system grids
        /// </summary>
        /// <value>
        ///   <c>true</c> if this grids is regarded as a system grid; otherwise, <c>false</c>.
        /// </value>
        public bool IsSystemGrid
        {
            get { return _isSystemGrid; }
            // This is false unless it is set explicitly.
            set { _isSystemGrid = value; }
        }

        #endregion

    }
}
