/*
 * View model of the dialog that adds a server by protocol, address and port. ApplyCommand becomes
 * available once the port is positive and there is no validation error. It then checks the server
 * through clConfigSystem.CheckManualAddServer and, on success, stores a clConfigServer and invokes
 * CloseAction; the caller reads the result with GetResult. Failures go to MessageBoxShow when it
 * is set and are otherwise thrown as BusinessLogicException.
 */
namespace GARVOLIX.ViewModels.Configs.ConfigSystems
{
    using GARVOLIX.Client.Configs;
    using GARVOLIX.Exceptions;
    using GARVOLIX.MarshalObjects.Marshal.Configs;
    using GARVOLIX.ViewModels.Configs.ConfigSystems.Interfaces;
    using GARVOLIX.ViewModels.Configs.ConfigSystems.Interfaces.ServerSettings;
    using GARVOLIX.ViewModels.Configs.ConfigSystems.ServerSettings;
    using GARVOLIX.ViewModels.ProgressCommands;
    using System;
    using System.Windows;

    public class ManualAddServerToSystemWindowVm : IManualAddServerToSystemWindowVm
    {
        private AsyncProgressCommand _applyCommand;

        private clConfigServer _currentServer;

        public ManualAddServerToSystemWindowVm()
        {
            // The name field is hidden, so only connection details are entered here.
            this.SettingsServerVm = new SettingsServerVm() { NameVisibility = Visibility.Collapsed };
        }

        public ISettingsServerVm SettingsServerVm { get; set; }

        public AsyncProgressCommand ApplyCommand
        {
            get
            {
                return this._applyCommand
                       ?? (this._applyCommand = new AsyncProgressCommand(this.ApplyInternal, this.CanApplyInternal));
            }
        }

        public Action<string> MessageBoxShow { get; set; }

        public Action CloseAction { get; set; }

        /// <summary>
        /// Clears address and port; a port of 0 keeps Apply disabled until the user enters one.
        /// </summary>
        public void Initialization()
        {
            this.SettingsServerVm.IP = string.Empty;
            this.SettingsServerVm.Port = 0;
        }

        public clConfigServer GetResult()
        {
            return this._currentServer;
        }

        private bool CanApplyInternal()
        {
            return this.SettingsServerVm.Port > 0 && !this.SettingsServerVm.HasValidationError;
        }

        private void ApplyInternal()
        {
            // Cleared first, so GetResult returns null after any failed or cancelled attempt.
            this._currentServer = null;
                var protocol = this.SettingsServerVm.SelectedProtocol;
                var ip = this.SettingsServerVm.IP;
                var port = this.SettingsServerVm.Port;
                var res = clConfigSystem.CheckManualAddServer(protocol, ip, port, null);
            // Cancellation is checked only after the check returns; the result is then discarded
            // and the dialog stays open.
            if (this.ApplyCommand.IsCancellationRequested)
            {
                return;
            }

            if (!res.IsSuccess)
            {
                if (this.MessageBoxShow != null)
                {
                this.MessageBoxShow(res.Message);
                    return;
            }

                // With no message box handler, the failure reaches the command's caller as an
                // exception.
                throw new BusinessLogicException(res.Message);
            }

                // Wraps the server description returned by the successful check.
                this._currentServer = new clConfigServer(res.Server);

            if (this.CloseAction != null)
            {
                this.CloseAction();
            }
            }
        }
    }
