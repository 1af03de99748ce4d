/*
 * Serializable summary of template application for one target and template type: last successful
 * template, last applied template and date, and last status with description; it does not derive
 * from MarshalObject.
 */
using System;

namespace GARVOLIX.MarshalObjects.Marshal.Device.GroupConfig
{
    [Serializable]
    public class MarshalTemplateApplyStatusInfo
    {
        public Guid TargetGuid { get; set; }
        public Guid TemplateTypeGuid { get; set; }

        public Guid LastSuccessfulTemplateGuid { get; set; }
        public DateTime LastApplicationDate { get; set; }
        public Guid LastApplyedTempalteGuid { get; set; }

        public ApplicationStatus LastStatus { get; set; }
        public String LastStatusDescription { get; set; }
    }
}
