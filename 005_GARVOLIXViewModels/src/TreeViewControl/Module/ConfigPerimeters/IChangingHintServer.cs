/*
 * Checks a server by its Guid, returning a bool, and supplies a new hint string.
 */
using System;

namespace GARVOLIX.ViewModels.TreeViewControl.Module.ConfigPerimeters
{
    public interface IChangingHintServer
    {
        bool ChangingHint(Guid serverGuid);

        string GetNewHint();
    }
}
