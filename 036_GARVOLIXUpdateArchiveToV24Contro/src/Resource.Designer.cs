using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace GARVOLIX.UpdateArchiveToV2._4.Controls
{
    [DebuggerNonUserCode]
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    internal class Resource
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal Resource()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (ReferenceEquals(resourceMan, null))
                {
                    var manager = new ResourceManager("GARVOLIX.UpdateArchiveToV2._4.Controls.Resource", typeof(Resource).Assembly);
                    resourceMan = manager;
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string StartSync
        {
            get { return ResourceManager.GetString("StartSync", resourceCulture); }
        }

        internal static string StopSync
        {
            get { return ResourceManager.GetString("StopSync", resourceCulture); }
        }

        internal static string SyncCommandText
        {
            get { return ResourceManager.GetString("SyncCommandText", resourceCulture); }
        }

        internal static string SyncError
        {
            get { return ResourceManager.GetString("SyncError", resourceCulture); }
        }

        internal static string SyncSuccess
        {
            get { return ResourceManager.GetString("SyncSuccess", resourceCulture); }
        }
    }
}
