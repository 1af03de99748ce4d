namespace GARVOLIX.ViewModels.TreeViewControl.EventArgs
{
    /// <summary>
    /// Обработчик событий дерева
    /// </summary>
    public delegate void TreeViewEventHandler(TreeViewEventArgs e);
}
