/*
 * Open-window trigger: the constructor gives the base a new MarshalTriggerSurvSource and new
 * window parameters, so each instance starts with its own objects, then sets Type to
 * TemplateTriggerType.OpenWindow.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Base;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.TriggerParameters;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.TriggerSource;
using GARVOLIX.MarshalObjects.Utils;

namespace GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.OpenWindows
{
    [Serializable]
    public class MarshalTriggerOpenWindow : MarshalTriggerBase
    {
        public MarshalTriggerOpenWindow()
            : base(new MarshalTriggerSurvSource(), new MarshalTriggerWindowParameters())
        {
            Type = TemplateTriggerType.OpenWindow;
        }
    }
}
