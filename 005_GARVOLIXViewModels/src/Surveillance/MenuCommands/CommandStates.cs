using System;

namespace GARVOLIX.ViewModels.Surveillance.MenuCommands
{
    /// <summary>
    /// Состояние команды-флажка: отметка и действие, вызываемое при её изменении.
    /// </summary>
    public class CheckboxCommandState : CommandState
    {
        private bool _isChecked;
        private Action<bool> _actionCheckedChanged;

        public CheckboxCommandState(bool isChecked)
        {
            _isChecked = isChecked;
        }

        /// <summary>
        /// Отмечен ли флажок. The callback fires only on a real change.
        /// </summary>
        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                if (_isChecked == value)
                    return;
                _isChecked = value;
                if (_actionCheckedChanged != null)
                    _actionCheckedChanged(value);
            }
        }

        /// <summary>
        /// Устанавливает действие при изменении свойства IsChecked (one callback; a new one replaces it).
        /// </summary>
        public void SetActionCheckedChanged(Action<bool> action)
        {
            _actionCheckedChanged = action;
        }
    }

    /// <summary>
    /// Состояние надписи в меню: имя и подсказка показываются как есть, без метаданных.
    /// </summary>
    public class LabelCommandState : NameCommandState
    {
        public LabelCommandState(string name) : base(name)
        {
        }
    }

    /// <summary>
    /// Состояние команды с именем и описанием (например, сочетанием горячих клавиш).
    /// </summary>
    public class NameAndDescriptionCommandState : NameCommandState
    {
        private string _description;
        private Action<string> _actionDescription;

        public NameAndDescriptionCommandState(string name, string description) : base(name)
        {
            _description = description;
        }

        /// <summary>
        /// Описание. The callback fires on every set, like the other NameCommandState properties.
        /// </summary>
        public string Description
        {
            get { return _description; }
            set
            {
                _description = value;
                if (_actionDescription != null)
                    _actionDescription(value);
            }
        }

        /// <summary>
        /// Устанавливает действие при изменении свойства Description.
        /// </summary>
        public void SetActionDescriptionChanged(Action<string> action)
        {
            _actionDescription = action;
        }
    }
}
