namespace GARVOLIX.ViewModels.Utilities
{
    /// <summary>
    /// Описание колонки таблицы: поле строки, заголовок, вид редактора и ширина.
    /// </summary>
    public class Column
    {
        /// <summary>
        /// Имя свойства строки, которое показывает колонка.
        /// </summary>
        public string FieldName { get; set; }

        public string Header { get; set; }

        /// <summary>
        /// Вид редактора; ColumnTemplateSelector выбирает по нему шаблон "{Settings}ColumnTemplate".
        /// </summary>
        public ColumnType Settings { get; set; }

        /// <summary>
        /// Имя шаблона для колонок с Settings == ColumnType.Custom.
        /// </summary>
        public string SettingName { get; set; }

        public double Width { get; set; }

        public double MinWidth { get; set; }

        /// <summary>
        /// Ширина колонки не меняется пользователем.
        /// </summary>
        public bool FixedWidth { get; set; }

        public bool IsReadOnly { get; set; }
    }
}
