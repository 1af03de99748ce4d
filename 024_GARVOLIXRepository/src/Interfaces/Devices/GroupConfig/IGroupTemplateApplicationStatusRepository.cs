/*
 * Repository for template application statuses, with status reads per template type, and clearing
 * or removal per template, per template and target, or per set of targets.
 */
namespace GARVOLIX.Repository.Interfaces.Devices.GroupConfig
{
    using System;
    using System.Collections.Generic;

    using GARVOLIX.MarshalObjects.Marshal.Device.GroupConfig;
    using GARVOLIX.Repository.Interfaces.Utils;

    public interface IGroupTemplateApplicationStatusRepository : IRepository<MarshalTemplateApplicationStatus>
    {
        /// <summary>
        /// Returns MarshalTemplateApplyStatusInfo items, not the repository's own entity type, for
        /// one template type Guid and a set of target Guids.
        /// </summary>
        IEnumerable<MarshalTemplateApplyStatusInfo> GetStatuses(Guid templateTypeGuid, IEnumerable<Guid> targets);

        void ClearOldStatuses(Guid templateGuid, Guid targetGuid);

        void DeleteTemplate(Guid templateGuid);

        void RemoveStatusByTargets(IEnumerable<Guid> targets);
    }
}
