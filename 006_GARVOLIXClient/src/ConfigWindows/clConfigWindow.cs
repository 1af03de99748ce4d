/*
 * Client-side model of a named configuration window and its list of monitors. It converts both
 * ways between this object and MarshalConfigWindow, and reaches the facade returned by
 * ProcessManager.GetConfigWindowFacade for loading and saving. Loading goes from the facade to the
 * marshal constructor, which also wraps each marshal monitor as a clConfigWindowMonitor. Saving
 * goes through CreateMarshal, which rebuilds the marshal monitors from Monitors, and then to the
 * facade. Equality and hashing depend on Guid alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.Client.Wcf;
using GARVOLIX.MarshalObjects.Marshal.ConfigWindows;

namespace GARVOLIX.Client.ConfigWindows
{
    public class clConfigWindow : clObject, ICloneable
    {
        #region Private properties and methods

        /// <summary>
        /// Initialised here so the marshal constructor can Add to it at once and CreateMarshal can
        /// loop over it on a new object; both need a non-null list.
        /// </summary>
        private List<clConfigWindowMonitor> _monitors = new List<clConfigWindowMonitor>();

        #endregion

        #region Public properties and methods

        private string _name;
          public string Name
          {
              get { return _name; }
              set { _name = value; }
          }

        public List<clConfigWindowMonitor> Monitors { get { return _monitors; } set { _monitors = value; } }

        #endregion

        #region Constructors

        public clConfigWindow(MarshalConfigWindow mConfigWindow)
            : base()
        {
            Guid = mConfigWindow.Guid;
            IsCreated = mConfigWindow.IsCreated;
            IsEdited = mConfigWindow.IsEdited;
            IsDeleted = mConfigWindow.IsDeleted;
            Name = mConfigWindow.Name;

            //---------------------------------------------------
            // Config window monitors

            if (mConfigWindow.Monitors != null)
            {
                // A null marshal monitor list leaves Monitors empty, not null.
                foreach (MarshalConfigWindowMonitor mMonitor in mConfigWindow.Monitors)
                {
                    Monitors.Add(new clConfigWindowMonitor(mMonitor));
                }
            }
        }

        public clConfigWindow()
        {
        }

        #endregion

        #region IDatabaseConvert Members

        public static List<clConfigWindow> GetAll()
        {
            // ToList converts every returned marshal now, so the caller gets a finished list of
            // client objects.
            return ProcessManager.GetConfigWindowFacade().GetAll().Select(mConfigWindow => new clConfigWindow(mConfigWindow)).ToList();
        }

        public static clConfigWindow GetByGuid(Guid guid)
        {
            var p = ProcessManager.GetConfigWindowFacade().GetByGuid(guid);
            // A null from the facade, meaning no match, is returned as null instead of being
            // wrapped.
            return p == null ? null : new clConfigWindow(p);
        }

        public static clConfigWindow GetByName(string name)
        {
            var p = ProcessManager.GetConfigWindowFacade().GetByName(name);
            return p == null ? null : new clConfigWindow(p);
        }

        public void Save()
        {
            // The Guid returned by the facade replaces the local one before SetSavedOK runs, so
            // the object keeps the identity the save reports.
            Guid = ProcessManager.GetConfigWindowFacade().Save(this.CreateMarshal());
            SetSavedOK();
        }

        public static void Save(List<clConfigWindow> list)
        {
            // Each window is marshalled, monitors included, for one batch call; unlike the
            // instance Save, no Guid is written back and SetSavedOK is not called on the items.
            var mList = list.Select(cw => cw.CreateMarshal()).ToList();
            ProcessManager.GetConfigWindowFacade().Save(mList);
        }

        public MarshalConfigWindow CreateMarshal()
        {
            MarshalConfigWindow mConfigWindow;
            mConfigWindow = new MarshalConfigWindow{IsCreated = IsCreated,IsEdited = IsEdited,IsDeleted = IsDeleted,Guid = Guid,Name = Name};

            foreach (clConfigWindowMonitor monitor in Monitors)
            {
                // Adds to the marshal's own Monitors collection, so that collection must already
                // exist once the marshal is built.
                mConfigWindow.Monitors.Add(monitor.CreateMarshal());
            }

            return mConfigWindow;
        }

        #endregion

        #region Overrides

        public override bool Equals(object obj)
        {
            //Check for null.
            clConfigWindow cp = obj as clConfigWindow;
            if (cp == null)
            {
                return false;
            }
            // Only Guid is compared; Name and Monitors play no part.
            return Guid == cp.Guid;
        }

        public override int GetHashCode()
        {
            return Guid.GetHashCode() ^ this.GetType().GetHashCode();
        }

        #endregion

        #region ICloneable Members

        public object Clone()
        {
            // Shallow copy: the clone shares the same Monitors list and monitor objects, so a
            // change made through one shows in the other.
            return this.MemberwiseClone();
        }

        #endregion
    }
}
