/*
 * Open-window trigger. It starts with a surveillance-grid source, window parameters and the
 * OpenWindow kind, and its marshal is a MarshalTriggerOpenWindow.
 */
using GARVOLIX.Client.Alarm.Templates.Base;
using GARVOLIX.Client.Alarm.Templates.TriggerParameters;
using GARVOLIX.Client.Alarm.Templates.TriggerSource;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Base;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.OpenWindows;

namespace GARVOLIX.Client.Alarm.Templates.OpenWindows
{
    /// <summary>
    /// A trigger opening a surveillance grid in a window (MarshalTriggerOpenWindow).
    /// </summary>
    public class clTriggerOpenWindow : clTriggerBase
    {
        /// <summary>
        /// Each new trigger gets its own fresh source and parameter objects.
        /// </summary>
        public clTriggerOpenWindow()
            : base(new clTriggerSurvSource(), new clTriggerWindowParameters(), TemplateTriggerType.OpenWindow)
        {
        }

        protected override MarshalTriggerBase CreateMarshalTrigger()
        {
            // Returns a new, empty marshal of this trigger's type on every call.
            return new MarshalTriggerOpenWindow();
        }
    }
}
