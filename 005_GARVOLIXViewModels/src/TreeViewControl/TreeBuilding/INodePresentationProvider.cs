namespace GARVOLIX.ViewModels.TreeViewControl.TreeBuilding
{
    /// <summary>
    /// What the tree displays for a node. The image keys name icons rather than holding images.
    /// ExpandNodeImageKey is the icon for the node while it is expanded. IsEnabled controls whether
    /// the node is active.
    /// </summary>
    public interface INodePresentationProvider
    {
        /// <summary>
        /// Текст, который отображается в дереве
        /// </summary>
        string NodeText { get; }
        /// <summary>
        /// ImageKey для изображения
        /// </summary>
        string NodeImageKey { get; }
        /// <summary>
        /// ImageKey для изображения | Дополнительное изображение
        /// </summary>
        string NodeImageKey2 { get; }
        /// <summary>
        /// ImageKey для изображения | Дополнительное изображение
        /// </summary>
        string ExpandNodeImageKey { get; }

        /// <summary>
        /// Подпись
        /// </summary>
        string NodeCaption { get; }
        /// <summary>
        /// Всплывающая подсказка
        /// </summary>
        string NodeHint { get; }
        /// <summary>
        /// Активность НОД
        /// </summary>
        bool IsEnabled { get; }
    }
}
