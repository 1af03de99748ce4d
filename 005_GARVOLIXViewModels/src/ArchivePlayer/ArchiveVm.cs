/*
 * Exposes the injected player control view model and re-raises that player's OpenWindow event as
 * its own, with the player still passed as sender. A view bound to the archive can therefore open
 * the player window without subscribing to the player directly.
 */
using System;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.ViewModels.ArchivePlayer.MementoPlayer;

namespace GARVOLIX.ViewModels.ArchivePlayer
{
    /// <summary>
    /// Вью-модель архива.
    /// </summary>
    public class ArchiveVm : ViewModelBase, IArchiveVm
    {
        private readonly IPlayerControlVm  _playerVm;
        public ArchiveVm(IPlayerControlVm playerVm)
        {
            _playerVm = playerVm;
            _playerVm.OpenWindow += _playerVm_OpenWindow;
        }

        private void _playerVm_OpenWindow(object sender, EventArgs e)
        {
            // With no subscribers, the player's event is dropped here.
            if (OpenWindow != null)
                OpenWindow(sender, e);
        }

        public event EventHandler OpenWindow;

        /// <summary>
        /// Вью-модель плеера.
        /// </summary>
        public IPlayerControlVm PlayerVm
        {
            get { return _playerVm; }
        }
    }
}
