/*
 * Exposes the MarshalSecurityOperation held by a node.
 */
using GARVOLIX.MarshalObjects.Marshal.Security;

namespace GARVOLIX.ViewModels.TreeViewControl.Module.SecurityOperations.Role.Data
{
    public interface IActionData
    {
        MarshalSecurityOperation Operation { get; }
    }
}
