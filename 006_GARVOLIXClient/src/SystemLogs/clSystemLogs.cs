/*
 * Holds client-side types for the system event log: a three-level filter tree of general types,
 * subtypes and concrete types; log entry views; and log retention settings. clSystemLogs runs
 * static queries against the facade for a chosen clConfigServer. GetFilter gets the whole tree in
 * one call, because each constructor wraps its children, and GetSystemLogs wraps each returned
 * entry in clSystemLogView. clSystemLogSettings loads and saves through a facade obtained without
 * a server argument. Every wrapper copies the base Guid and state flags from its marshal object,
 * and those tied to a server wrap it in a new clConfigServer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.MarshalObjects.Marshal.SystemLogs;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Wcf;

namespace GARVOLIX.Client.SystemLogs
{
    /// <summary>
    /// The leaf of the filter tree; EventSubtypeGuid holds the Guid of the subtype it belongs to.
    /// </summary>
    public class clEventConcreteType : clConfigServerObject
    {
        #region Properties

        public Guid EventSubtypeGuid
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }

        public string MessageStringFormat
        {
            get;
            set;
        }
        #endregion
        public clEventConcreteType(MarshalEventConcreteType mConcreteType)
        {
            this.Guid = mConcreteType.Guid;
            this.IsCreated = mConcreteType.IsCreated;
            this.IsEdited = mConcreteType.IsEdited;
            this.IsDeleted = mConcreteType.IsDeleted;
            // A new clConfigServer is built for each object, so objects from the same server never
            // share one server instance.
            this.Server = new clConfigServer(mConcreteType.Server);

            this.EventSubtypeGuid = mConcreteType.EventSubtypeGuid;
            this.Name = mConcreteType.Name;
            this.MessageStringFormat = mConcreteType.MessageStringFormat;
        }
    }

    /// <summary>
    /// The top of the filter tree; its constructor builds the subtypes, which in turn build their
    /// concrete types.
    /// </summary>
    public class clEventGeneralType : clConfigServerObject
    {
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }
        public List<clEventSubtype> SubTypes
        {
            get
            {
                return _subTypes;
            }
            set
            {
                _subTypes = value;
            }
        }

        /// <summary>
        /// The field initializer runs before the constructor body, so the list already exists when
        /// the constructor adds subtypes to it.
        /// </summary>
        private List<clEventSubtype> _subTypes = new List<clEventSubtype>();
        private string _name;

        public clEventGeneralType(MarshalEventGeneralType mGeneralType)
        {
            this.Guid = mGeneralType.Guid;
            this.IsCreated = mGeneralType.IsCreated;
            this.IsEdited = mGeneralType.IsEdited;
            this.IsDeleted = mGeneralType.IsDeleted;
            this.Server = new clConfigServer(mGeneralType.Server);

            this.Name = mGeneralType.Name;

            // A null SubTypes from the marshal leaves the list empty instead of throwing.
            if (mGeneralType.SubTypes != null)
            {
                foreach (MarshalEventSubtype mSubType in mGeneralType.SubTypes)
                {
                    this.SubTypes.Add(new clEventSubtype(mSubType));
                }
            }
        }
    }

    public class clEventSubtype : clConfigServerObject
    {
        #region Properties

        /// <summary>
        /// Holds the Guid of the general type this subtype belongs to.
        /// </summary>
        public Guid EventGeneralTypeGuid
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }

        public List<clEventConcreteType> ConcreteTypes
        {
            get
            {
                return _concreteTypes;
            }
            set
            {
                _concreteTypes = value;
            }
        }

        /// <summary>
        /// Created by the field initializer so the constructor can add to it straight away.
        /// </summary>
        private List<clEventConcreteType> _concreteTypes = new List<clEventConcreteType>();
        #endregion
        public clEventSubtype(MarshalEventSubtype mEventSubtype)
        {
            this.Guid = mEventSubtype.Guid;
            this.IsCreated = mEventSubtype.IsCreated;
            this.IsEdited = mEventSubtype.IsEdited;
            this.IsDeleted = mEventSubtype.IsDeleted;
            this.Server = new clConfigServer(mEventSubtype.Server);

            this.EventGeneralTypeGuid = mEventSubtype.EventGeneralTypeGuid;
            this.Name = mEventSubtype.Name;

            // A null ConcreteTypes from the marshal leaves the list empty instead of throwing.
            if (mEventSubtype.ConcreteTypes != null)
            {
                foreach (MarshalEventConcreteType mConcreteType in mEventSubtype.ConcreteTypes)
                {
                    this.ConcreteTypes.Add(new clEventConcreteType(mConcreteType));
                }
            }
        }
    }

    /// <summary>
    /// Holds no instance state of its own and is used only for its static queries.
    /// </summary>
    public class clSystemLogs : clConfigServerObject
    {
        #region Static

        /// <summary>
        /// The date range, type Guids and count go to the facade unchanged, and the result keeps
        /// the order the facade returns. A null result list would throw in Select.
        /// </summary>
        public static List<clSystemLogView> GetSystemLogs(clConfigServer server, DateTime start, DateTime end, List<Guid> types, int count)
        {
            List<MarshalSystemLogView> mLogViews = ProcessManager.GetSystemLogsFacade(server).GetAll(start, end, types, count);
            return mLogViews.Select((logView) => new clSystemLogView(logView)).ToList();
        }

        public static List<clEventGeneralType> GetFilter(clConfigServer server)
        {
            // Each marshal general type becomes a clEventGeneralType, whose constructor builds its
            // subtypes and their concrete types, so the full tree exists when this returns.
            List<MarshalEventGeneralType> mGeneralType = ProcessManager.GetSystemLogsFacade(server).GetFilter();

            return mGeneralType.Select((generalType) => new clEventGeneralType(generalType)).ToList();
        }
        #endregion
    }

    /// <summary>
    /// Holds the single log retention settings record, KeepingDay and NumberRecords, loaded and
    /// saved as a whole.
    /// </summary>
    public class clSystemLogSettings : clObject
    {
        #region Constructors

        public clSystemLogSettings(MarshalSystemLogSettings mSystemLogSettings)
        {
            this.Guid = mSystemLogSettings.Guid;
            this.IsCreated = mSystemLogSettings.IsCreated;
            this.IsEdited = mSystemLogSettings.IsEdited;
            this.IsDeleted = mSystemLogSettings.IsDeleted;

            this.KeepingDay = mSystemLogSettings.KeepingDay;
            this.NumberRecords = mSystemLogSettings.NumberRecords;
        }
        #endregion

        #region Properties
        public int KeepingDay
        {
            get;
            set;
        }

        public int NumberRecords
        {
            get;
            set;
        }
        #endregion
        #region Methods

        #region Static

        public static clSystemLogSettings Load()
        {
            // Unlike the log queries this uses the facade without a server argument.
            MarshalSystemLogSettings mSystemLogSettings = ProcessManager.GetSystemLogsFacade().LoadSettings();
            return new clSystemLogSettings(mSystemLogSettings);
        }
        #endregion

        public void Save()
        {
            MarshalSystemLogSettings mSettings = this.CreateMarshal();
            // The Guid from the facade replaces the local one before the object is marked saved;
            // unlike clSurvGrid.Save, no edit reset happens first.
            this.Guid = ProcessManager.GetSystemLogsFacade().SaveSettings(mSettings);
            this.SetSavedOK();
        }

        /// <summary>
        /// Copies the fields one to one, including the state flags, so the facade receives the
        /// object's current created, edited and deleted state.
        /// </summary>
        public MarshalSystemLogSettings CreateMarshal()
        {
            MarshalSystemLogSettings mSystemLogSettings = new MarshalSystemLogSettings()
            {
                Guid = this.Guid,
                IsCreated = this.IsCreated,
                IsEdited = this.IsEdited,
                IsDeleted = this.IsDeleted,
                KeepingDay = this.KeepingDay,
                NumberRecords = this.NumberRecords
            };
            return mSystemLogSettings;
        }
        #endregion
    }

    /// <summary>
    /// One log entry for display, built from either of the two marshal shapes by the constructors
    /// below.
    /// </summary>
    public class clSystemLogView : clConfigServerObject
    {
        #region Properties
        private Guid _eventConcreteTypeGuid;
        public Guid EventConcreteTypeGuid
        {
            get
            {

                return _eventConcreteTypeGuid;
            }
            set
            {

                _eventConcreteTypeGuid = value;
            }
        }
        private DateTime _datetime;
        public DateTime Date
        {
            get
            {
                return _datetime;
            }
            set
            {
                _datetime = value;
            }
        }
        private string _username;
        public string Username
        {
            get
            {
                return _username;
            }
            set
            {
                _username = value;
            }
        }
        private string _device;
        public string Device
        {
            get
            {
                return _device;
            }
            set
            {
                _device = value;
            }
        }
        private string _channel;
        public string Channel
        {
            get
            {
                return _channel;
            }
            set
            {
                _channel = value;
            }
        }
        private string _message;
        public string Message
        {
            get
            {
                return _message;
            }
            set
            {
                _message = value;
            }
        }

        private string _concreteName;
        public string ConcreteName
        {
            get
            {
                return _concreteName;
            }
            set
            {
                _concreteName = value;
            }
        }
        private string _subtypeName;
        public string SubtypeName
        {
            get
            {
                return _subtypeName;
            }
            set
            {
                _subtypeName = value;
            }
        }
        private string _generalName;
        public string GeneralName
        {
            get
            {
                return _generalName;
            }
            set
            {
                _generalName = value;
            }
        }
        #endregion
        /// <summary>
        /// The view marshal also carries the concrete, subtype and general type names, so every
        /// display field is filled.
        /// </summary>
        public clSystemLogView(MarshalSystemLogView mSystemLogView)
        {
            this.Guid = mSystemLogView.Guid;
            this.IsCreated = mSystemLogView.IsCreated;
            this.IsEdited = mSystemLogView.IsEdited;
            this.IsDeleted = mSystemLogView.IsDeleted;
            this.Server = new clConfigServer(mSystemLogView.Server);

            this.Channel = mSystemLogView.Channel;
            this.ConcreteName = mSystemLogView.ConcreteName;
            this.Date = mSystemLogView.Date;
            this.Device = mSystemLogView.Device;
            this.EventConcreteTypeGuid = mSystemLogView.EventConcreteTypeGuid;
            this.GeneralName = mSystemLogView.GeneralName;
            this.Message = mSystemLogView.Message;
            this.SubtypeName = mSystemLogView.SubtypeName;
            this.Username = mSystemLogView.Username;
        }

        /// <summary>
        /// A raw MarshalSystemLog has no type names, so ConcreteName, SubtypeName and GeneralName
        /// stay null and display code must allow for that.
        /// </summary>
        public clSystemLogView(MarshalSystemLog mSystemLog)
        {
            this.Guid = mSystemLog.Guid;
            this.IsCreated = mSystemLog.IsCreated;
            this.IsEdited = mSystemLog.IsEdited;
            this.IsDeleted = mSystemLog.IsDeleted;
            this.Server = new clConfigServer(mSystemLog.Server);

            this.Channel = mSystemLog.Channel;
            this.Date = mSystemLog.Date;
            this.Device = mSystemLog.Device;
            this.EventConcreteTypeGuid = mSystemLog.EventConcreteTypeGuid;
            this.Message = mSystemLog.Message;
            this.Username = mSystemLog.Username;
        }
    }
}
