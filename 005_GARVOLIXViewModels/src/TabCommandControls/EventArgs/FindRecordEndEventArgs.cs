namespace GARVOLIX.ViewModels.TabCommandControls.EventArgs
{
    using System;
    using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

    /// <summary>
    ///     <para>
    ///         Содержит информацию о результате обработки запроса на  поиск записи.
    ///     </para>
    /// </summary>
    public class FindRecordEndEventArgs : System.EventArgs
    {
        #region Поля

        /// <summary>
        /// Желаемый результат поиска.
        /// </summary>
        private bool _shouldTryToStartPlay;

        /// <summary>
        /// Данные узла, по которому нужно выбрать запись.
        /// </summary>
        private NodeViewData _nodeToPlay;

        #endregion

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="FindRecordEndEventArgs"/>.
        /// </summary>
        /// <param name="shouldStartPlay"> Результат поиска записи. </param>
        /// <param name="nodeToPlay"> Данные узла, по которому нужно воспроизводить видеопоток. </param>
        public FindRecordEndEventArgs(bool shouldStartPlay, NodeViewData nodeToPlay = null)
        {
            // Both values are stored as given; a null node is allowed and is the default when only
            // the search result is known.
            ShouldTryToStartPlay = shouldStartPlay;
            NodeToPlay = nodeToPlay;
        }

        /// <summary>
        /// Желаемый результат поиска.
        /// </summary>
        public bool ShouldTryToStartPlay
        {
            // Read-only to callers: the result is fixed at construction so every subscriber sees
            // the same values.
            get { return _shouldTryToStartPlay; }
            private set { _shouldTryToStartPlay = value; }
        }

        /// <summary>
        /// Данные узла, по которому нужно воспроизводить видеопоток. 
        /// </summary>
        public NodeViewData NodeToPlay
        {
            get { return _nodeToPlay; }
            private set { _nodeToPlay = value; }
        }
    }
}
