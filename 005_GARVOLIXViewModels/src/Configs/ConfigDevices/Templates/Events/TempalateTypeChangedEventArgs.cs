/*
 * Event data that carries a template type Guid, which is set once in the constructor and only
 * readable after.
 */
using System;

namespace GARVOLIX.ViewModels.Configs.ConfigDevices.Templates.Events
{
    public class TempalateTypeChangedEventArgs : EventArgs
    {
        public Guid TemplateTypeGuid { get; private set; }

        public TempalateTypeChangedEventArgs(Guid templateTypeGuid)
        {
            TemplateTypeGuid = templateTypeGuid;
        }
    }
}
