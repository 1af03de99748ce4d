/*
 * Wraps an IConfigWindowEditVm for the edit window and relays its OnApply to this object's own
 * subscribers.
 */
using System;

namespace GARVOLIX.ViewModels.Configs.ConfigWindows
{
    public class ConfigWindowEditWindowVm : IConfigWindowEditWindowVm
    {
        private EventHandler _onApply;
        private IConfigWindowEditVm _configWindowEditVm;

        public ConfigWindowEditWindowVm(IConfigWindowEditVm configWindowEditVm)
        {
            ConfigWindowEditVm = configWindowEditVm;

            ConfigWindowEditVm.OnApply += ConfigWindowEditVm_OnApply;
        }

        /// <summary>
        /// The sender is passed on unchanged, so handlers see the inner view model rather than this
        /// wrapper; with no subscribers nothing happens.
        /// </summary>
        private void ConfigWindowEditVm_OnApply(object sender, EventArgs e)
        {
            if (_onApply != null)
            {
                _onApply(sender, e);
            }
        }

        public IConfigWindowEditVm ConfigWindowEditVm
        {
            get { return _configWindowEditVm; }
            private set { _configWindowEditVm = value; }
        }

        public event EventHandler OnApply
        {
            add { _onApply += value; }
            remove { _onApply -= value; }
        }
    }
}
