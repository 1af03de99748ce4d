/*
 * Serializable record of one attempt to apply a template to a channel or device target: its date,
 * status, description and the template, by Guid and by object.
 */
using System;

namespace GARVOLIX.MarshalObjects.Marshal.Device.GroupConfig
{
    [Serializable]
    public class MarshalTemplateApplicationStatus : MarshalObject
    {
        public Guid TargetGuid { get; set; } // Channel/Device
        public DateTime Date { get; set; }
        public ApplicationStatus Status { get; set; }
        public String Description { get; set; }

        public Guid ApplyedTemplateGuid { get; set; }
        public MarshalGroupTemplate ApplyedTemplate { get; set; }
    }
}
