/*
 * Player view model whose only member is a close command.
 */
using DevExpress.Xpf.Mvvm;

namespace GARVOLIX.ViewModels.ArchivePlayer
{
    public interface IPlayerVm
    {
        DelegateCommand CloseCommand { get;}
    }
}
