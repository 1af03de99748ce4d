using System;

namespace GARVOLIX.ViewModels.ChannelsDialog
{
    /// <summary>
    /// Окно, которое содержит в себе дерево
    /// </summary>
    public interface IChannelsDialogWindowVm
    {
        /// <summary>
        /// ВМ Дерева
        /// </summary>
        IChannelsDialogVm ChannelsDialogVm { get; }

        /// <summary>
        /// Passes on the apply event of the inner dialog.
        /// </summary>
        event EventHandler OnApply;

        /// <summary>
        /// With clearTree left at false, the tree is initialized without being cleared first.
        /// </summary>
        void Initialization(bool clearTree = false);
        /// <summary>
        /// Window caption.
        /// </summary>
        string Title { get; }
    }
}
