/*
 * Exposes the role identifier of a node as a Guid.
 */
using System;

namespace GARVOLIX.ViewModels.TreeViewControl.Module.SecurityOperations.User.Data
{
    public interface IRoleNode
    {
         Guid GuidRole { get; }
    }
}
