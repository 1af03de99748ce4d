/*
 * Declares the generic settings shared by the server, retranslator and integration editors: edit
 * mode, validation flags, protocol choice and port with its pattern. Initialization loads an
 * entity of type T, and GetResult produces one.
 */
using System.Collections.ObjectModel;
using GARVOLIX.ViewModels.Configs.ConfigSystems.Interfaces;
using GARVOLIX.Client;
using GARVOLIX.Client.Configs;

namespace GARVOLIX.ViewModels.Configs.ConfigSystems.Interfaces.ServerSettings
{
    public interface ISettingsServerBaseVm<T> where T : clObject
    {
        bool IsEdit { get; }

        bool HasValidationError { get; }
        bool HasValidationErrorName { get; set; }
        
        ObservableCollection<string> Protocols { get; }
        string SelectedProtocol { get; set; }

        ushort Port { get; set; }
        string PatternPort { get; }


        void Initialization( T entity );
        T GetResult();
    }
}
