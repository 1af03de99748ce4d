/*
 * Holds the trigger list shown in a grid: the constructor defines four columns, Initialization
 * refills Source from a template's triggers, and MoveSelectedRow shifts one trigger up or down by
 * one place. After each refill or move, SetNumberRow rewrites every trigger's Number from 1 in
 * Source order, so the Number column always matches the row position. IsEdited is reset on each
 * refill and set only by a move that actually happens.
 */
namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Common
{
    using System.Collections.ObjectModel;
    using GARVOLIX.ViewModels.Configs.ConfigAlarms.Common.Interfaces;
    using GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.Interfaces;
    using GARVOLIX.ViewModels.Utilities;

    /// <summary>
    ///     Модель представления для таблицы модульных триггеров.
    /// </summary>
    public class TriggerGridViewVm : GridViewModelBase<ITriggerVm>, ITriggerGridViewVm
    {
        /// <summary>
        /// Возвращает или задает признак редактирования списка триггеров.
        /// </summary>
        public bool IsEdited { get; set; }

        public TriggerGridViewVm()
        {
            // Only the Number column has a fixed width of 27; the Number and Source columns use
            // ColumnType.Custom, with setting names "Custom" and "Source".
            Columns =
                new ObservableCollection<Column>
                    {
                        new Column
                            {
                                FieldName = "Number",
                                Header = Resources.TriggerGridViewVm_Number,
                                Width = 27,
                                MinWidth = 27,
                                FixedWidth = true,
                                SettingName = "Custom",
                                Settings = ColumnType.Custom
                            },
                        new Column
                            {
                                FieldName = "TriggerTypeDescription",
                                Header = Resources.TriggerGridViewVm_TriggerType,
                                MinWidth = 150,
                                FixedWidth = true
                            },
                        new Column
                            {
                                FieldName = "SourceDescription",
                                Header = Resources.TriggerGridViewVm_Source,
                                Settings = ColumnType.Custom,
                                SettingName = "Source",
                                MinWidth = 160
                            },
                        new Column
                            {
                                FieldName = "ParameterDescription",
                                Header = Resources.TriggerGridViewVm_Parameter,
                                MinWidth = 160
                            }
                    };
        }

        /// <summary>
        /// Инициализация списка триггеров.
        /// </summary>
        /// <param name="templateVm"> Модель представления шаблона тревоги. </param>
        public void Initialization(ITemplateVm templateVm)
        {
            // Source and IsEdited are reset before the null check, so a null template leaves an
            // empty, unedited grid.
            Source.Clear();
            IsEdited = false;
                   
            if (templateVm == null)
            {
                return;
            }

            // Triggers keep the template's order, and that order sets the numbers given below.
            foreach (var trigger in templateVm.TriggersVm)
            {
                Source.Add(trigger);
            }

            // Расставим номера
            SetNumberRow();
        }

        /// <summary>
        /// Перемещает указанную запись в гриде триггеров вверх или вниз.
        /// </summary>
        /// <param name="record"> Выбранная запись. </param>
        /// <param name="direction"> Направление перемещения записи: false - вверх, true - вниз. </param>
        public void MoveSelectedRow(ITriggerVm record, bool direction)
        {
            if (record == null)
            {
                return;
            }

            int currentPosition = Source.IndexOf(record);
            // A false direction means up, so the target is one index lower; at the top (index 0)
            // the target is -1 and the method returns.
            if (!direction)
            {
                currentPosition -= 1;
                if (currentPosition < 0)
                {
                    return;
                }
            }
            else
            {
                // Moving down from the last row is refused: with three rows, index 2 gives a
                // target of 3, which is not less than Count.
                currentPosition += 1;
                if (currentPosition >= Source.Count)
                {
                    return;
                }
            }

            // Removing the record first and then inserting it at the target swaps it with its
            // neighbour: a record at index 1 moved down is removed from three rows and inserted at
            // 2, becoming the last row.
            Source.Remove(record);
            Source.Insert(currentPosition, record); // Вставляем на указанную позицию запись
            // Reselecting the record keeps the selection on the row that moved.
            SelectedItem = record; // Выделяем переставленную запись

            // Расставим номера записей
            SetNumberRow();

            // Reached only after a real move; moves refused at either end leave IsEdited
            // unchanged.
            IsEdited = true;
        }

        /// <summary>
        /// Устанавливает по-порядку номера записей в гриде триггеров.
        /// </summary>
        private void SetNumberRow()
        {
            // Numbers start at 1, so three triggers get 1, 2 and 3 in Source order.
            int currentPosition = 1;
            foreach (ITriggerVm record in Source)
            {
                record.Number = currentPosition;
                currentPosition += 1;
            }
        }
    }
}
