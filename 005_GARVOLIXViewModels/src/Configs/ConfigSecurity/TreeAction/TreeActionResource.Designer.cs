namespace GARVOLIX.ViewModels.Configs.ConfigSecurity.TreeAction
{
    [System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCode]
    internal class TreeActionResource
    {
        private static System.Resources.ResourceManager resourceMan;

        private static System.Globalization.CultureInfo resourceCulture;

        internal TreeActionResource()
        {
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (ReferenceEquals(resourceMan, null))
                {
                    var temp = new System.Resources.ResourceManager(
                        "GARVOLIX.ViewModels.Configs.ConfigSecurity.TreeAction.TreeActionResource",
                        typeof(TreeActionResource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string ActionAdmin
        {
            get { return ResourceManager.GetString("ActionAdmin", resourceCulture); }
        }

        internal static string ActionChannel
        {
            get { return ResourceManager.GetString("ActionChannel", resourceCulture); }
        }

        internal static string ChannelExport
        {
            get { return ResourceManager.GetString("ChannelExport", resourceCulture); }
        }

        internal static string ChannelExport_ToolTip
        {
            get { return ResourceManager.GetString("ChannelExport_ToolTip", resourceCulture); }
        }

        internal static string ChannelOnline
        {
            get { return ResourceManager.GetString("ChannelOnline", resourceCulture); }
        }

        internal static string ChannelOnline_ToolTip
        {
            get { return ResourceManager.GetString("ChannelOnline_ToolTip", resourceCulture); }
        }

        internal static string ChannelPtz
        {
            get { return ResourceManager.GetString("ChannelPtz", resourceCulture); }
        }

        internal static string ChannelPtz_ToolTip
        {
            get { return ResourceManager.GetString("ChannelPtz_ToolTip", resourceCulture); }
        }

        internal static string Settings
        {
            get { return ResourceManager.GetString("Settings", resourceCulture); }
        }

        internal static string Settings_ToolTip
        {
            get { return ResourceManager.GetString("Settings_ToolTip", resourceCulture); }
        }

        internal static string SurveillanceEdit
        {
            get { return ResourceManager.GetString("SurveillanceEdit", resourceCulture); }
        }

        internal static string SurveillanceEdit_ToolTip
        {
            get { return ResourceManager.GetString("SurveillanceEdit_ToolTip", resourceCulture); }
        }

        internal static string WindowControl
        {
            get { return ResourceManager.GetString("WindowControl", resourceCulture); }
        }

        internal static string WindowControl_ToolTip
        {
            get { return ResourceManager.GetString("WindowControl_ToolTip", resourceCulture); }
        }
    }
}
