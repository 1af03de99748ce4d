/*
 * Wraps one surveillance grid on the client and converts it to and from the MarshalSurvGrid
 * transport object, reaching the server through the facade from ProcessManager.GetSurvGridFacade.
 * Loading, whether by the static getters, the constructor or LoadProperties, passes a marshal
 * object through the private Update, which copies the fields, rebuilds the cell list and loads
 * each cell's channel. Save goes the other way through CreateMarshal and keeps the Guid the facade
 * returns. Equals looks only at Name and Guid, while IsCellsEquals compares cell contents by grid
 * position, and Clone deep-copies cells but shares the scheme.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.MarshalObjects.Marshal.SurveillanceGrid;
using GARVOLIX.Client.Wcf;

namespace GARVOLIX.Client.SurvGrid
{
    public class clSurvGrid : clObject, ICloneable
    {
        #region Constructors
        public clSurvGrid()
        {
        }
        /// <summary>
        /// Update returns at once on null, so a null marshal leaves a grid with default values, no
        /// Scheme and an empty cell list.
        /// </summary>
        public clSurvGrid(MarshalSurvGrid msg)
        {
            Update(this, msg);
        }
        #endregion
        #region Properties

        private List<clSurvCell> _cellCollection = new List<clSurvCell>();

        public List<clSurvCell> CellCollection
        {
            get
            {
                return _cellCollection;
            }
            set
            {
                _cellCollection = value;
            }
        }
        private clGridScheme _scheme;
        public clGridScheme Scheme
        {
            get
            {
                return _scheme;
            }
            set
            {
                // SchemeGuid follows the scheme only when it is non-null; assigning null keeps the
                // previous SchemeGuid.
                _scheme = value;
                if (_scheme != null)
                {
                    this.SchemeGuid = _scheme.Guid;
                }
            }
        }
        public Guid SchemeGuid
        {
            get;
            // Only code in this class can set it: the Scheme setter, Update and Clone.
            private set;
        }
        private string _name;
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
                RaisePropertyChanged("Name");
            }
        }
        public bool IsSystemGrid
        {
            get;
            set;
        }
        #endregion
        #region Methods

        public override void LoadProperties()
        {
            // Reloads by the current Guid; if the facade returns null the object is left as it
            // was.
            var mSurvGrid = ProcessManager.GetSurvGridFacade().GetByGuid(this.Guid);
            if(mSurvGrid != null)
            {
                Update(this, mSurvGrid);
                mSurvGrid.SetSavedOk();
            }
        }

        public static IEnumerable<clSurvGrid> GetGrids()
        {
            var mSurvGridCollection = ProcessManager.GetSurvGridFacade().GetAll();
            // ToList builds every grid, and runs each cell's channel load, now and once rather
            // than on every enumeration.
            return mSurvGridCollection.Select((sg) => new clSurvGrid(sg)).ToList();
        }

        public static clSurvGrid GetDefaultSurvGrid()
        {
            var mSurvGrid = ProcessManager.GetSurvGridFacade().GetDefaultSurvGrid();
            return new clSurvGrid(mSurvGrid);
        }

        public void Save()
        {
            // For a newly created grid the edit state is reset first, so CreateMarshal captures
            // the flags after that reset.
            if(this.IsCreated == true)
            {
                this.ResetEdited();
            }

            MarshalSurvGrid mSurvGrid = this.CreateMarshal();
            // The returned Guid replaces the local one, so a grid saved for the first time takes
            // the Guid the facade hands back.
            this.Guid = ProcessManager.GetSurvGridFacade().Save(mSurvGrid);
            this.SetSavedOK();
        }

        public bool IsCellsEquals(List<clSurvCell> cells)
        {
            // Checking counts first keeps the index below in range for both sorted lists.
            if(this.CellCollection.Count != cells.Count)
            {
                return false;
            }
            // Sorting both sides by GridPosition makes list order irrelevant: cells at positions
            // 2,0 against 0,2 with equal fields compare equal. OrderBy is stable, so cells sharing
            // a position stay in their original order and can mismatch if the two lists order them
            // differently.
            List<clSurvCell> thisCellsSorted = this.CellCollection.OrderBy((cell) => cell.GridPosition).ToList();
            List<clSurvCell> argCellsSorted = cells.OrderBy((cell) => cell.GridPosition).ToList();
            for(int i = 0; i < this.CellCollection.Count; i++)
            {
                clSurvCell thisCell = thisCellsSorted[i];
                clSurvCell argCell = argCellsSorted[i];

                if(thisCell.GridPosition != argCell.GridPosition || thisCell.ChannelGuid != argCell.ChannelGuid || thisCell.IsSoundSwitchOn != argCell.IsSoundSwitchOn ||
                    thisCell.KeepAspectRatio != argCell.KeepAspectRatio ||
                    thisCell.SelectedStreamTypeId != argCell.SelectedStreamTypeId)
                {
                    return false;
                }
            }
            return true;
        }

        public MarshalSurvGrid CreateMarshal()
        {
            // Scheme.CreateMarshal is called unconditionally, so Scheme must be set; Update always
            // sets one, but a grid from the parameterless constructor has none.
            var mSurvGrid = new MarshalSurvGrid(this.Guid, this.SchemeGuid)
            {
                IsCreated = this.IsCreated,
                IsEdited = this.IsEdited,
                IsDeleted = this.IsDeleted,
                Name = this.Name,
                IsSystemGrid = this.IsSystemGrid,
                Scheme = this.Scheme.CreateMarshal()
            };

            foreach(clSurvCell cell in this.CellCollection)
            {
                mSurvGrid.CellCollection.Add(cell.CreateMarshal());
            }
            return mSurvGrid;
        }

        public static clSurvGrid GetDefaultForMonitor()
        {
            var mSurvGrid = ProcessManager.GetSurvGridFacade().GetDefaultForMonitor();
            return new clSurvGrid(mSurvGrid);
        }

        private void Update(clSurvGrid survGrid, MarshalSurvGrid mSurvGrid)
        {
            if(mSurvGrid == null)
            {
                return;
            }

            survGrid.Guid = mSurvGrid.Guid;
            survGrid.IsCreated = mSurvGrid.IsCreated;
            survGrid.IsEdited = mSurvGrid.IsEdited;
            survGrid.IsDeleted = mSurvGrid.IsDeleted;
            // The Scheme assignment below runs the Scheme setter, which overwrites SchemeGuid with
            // the new clGridScheme's Guid.
            survGrid.SchemeGuid = mSurvGrid.SchemeGuid;
            survGrid.Scheme = new clGridScheme(mSurvGrid.Scheme ?? new MarshalGridScheme());
            survGrid.Name = mSurvGrid.Name;
            survGrid.IsSystemGrid = mSurvGrid.IsSystemGrid;

            // A new list replaces the old one, so code still holding the previous list keeps the
            // old cells.
            survGrid.CellCollection = new List<clSurvCell>();
            foreach(MarshalSurvCell mSurvCell in mSurvGrid.CellCollection)
            {
                clSurvCell cell = new clSurvCell(mSurvCell);
                survGrid.CellCollection.Add(cell);
                // Each cell loads its channel as it is added, so loading a grid costs one extra
                // load per cell.
                cell.Channel.LoadProperties();
            }
        }
        #endregion

        public override bool Equals(Object obj)
        {
            clSurvGrid otherGrid = obj as clSurvGrid;

            if(otherGrid == null)
            {
                return false;
            }

            // Two grids with the same Name and Guid are equal whatever their cells or scheme.
            return this.Name == otherGrid.Name && this.Guid == otherGrid.Guid;
        }

        public override int GetHashCode()
        {
            // XORs the hashes of the fields Equals compares, with a null Name contributing 0.
            return (this.Name == null ? 0 : this.Name.GetHashCode()) ^ this.Guid.GetHashCode() ^ this.GetType().GetHashCode();
        }

        public object Clone()
        {
            // IsCreated, IsEdited and IsDeleted are not copied, so the clone starts with the base
            // class defaults. Scheme is shared by reference, and its setter again sets SchemeGuid
            // from it.
            var survGrid = new clSurvGrid()
            {
                Guid = this.Guid,
                SchemeGuid = this.SchemeGuid,
                IsSystemGrid = this.IsSystemGrid,
                Name = this.Name,
                Scheme = this.Scheme,
                
                CellCollection = new List<clSurvCell>()
            };
            // Each cell is cloned from a snapshot of the list, so the clone's cells are separate
            // objects.
            foreach(clSurvCell cell in this.CellCollection.ToList())
            {
                survGrid.CellCollection.Add((clSurvCell)cell.Clone());
            }
            return survGrid;
        }

        
    }
}
