/*
 * Loads and saves the system log settings as a single object.
 */
using GARVOLIX.MarshalObjects.Marshal.SystemLogs;

namespace GARVOLIX.TaskServer.BusinessLogic.SystemLogs.Interfaces
{
    public interface ISystemLogSettingImp
    {
        MarshalSystemLogSettings Load();

        void Save(MarshalSystemLogSettings data);
    }
}
