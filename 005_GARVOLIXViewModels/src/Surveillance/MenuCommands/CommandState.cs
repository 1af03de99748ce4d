using System;
using System.Drawing;

namespace GARVOLIX.ViewModels.Surveillance.MenuCommands
{
    /// <summary>
    /// Представляет состояние данных элемента главного меню
    /// </summary>
    public class MenuItemData
    {
    }

    /// <summary>
    /// Представляет состояние комманды основного меню
    /// </summary>
    public class CommandState : MenuItemData
    {
        /// <summary>
        /// Instances come only from subclasses or from the shared SimpleCommandState.
        /// </summary>
        protected CommandState()
        {
        }

        /// <summary>
        /// Предоставляет экземпляр общего (неспециализированного) состояния
        /// </summary>
        public static readonly CommandState SimpleCommandState = new CommandState();
    }

    /// <summary>
    /// Spin editor state with a value and a maximum.
    /// </summary>
    public class SpinEditCommandState : CommandState
    {
        private Guid _guid = Guid.NewGuid();

        /// <summary>
        /// The set callback is fixed at construction and never invoked by this class; callers read
        /// it through OnSetValueChangedAction.
        /// </summary>
        private readonly Action<int> _onSetValueChangedAction;
        private Action<int> _onGetValueChangedAction;

        private int _value;

        /// <summary>
        /// Текущее значение
        /// </summary>
        public int Value
        {
            get
            {
                return _value;
            }
            set
            {
                // The get callback fires only on a real change. In the constructor it is still
                // null, so no callback fires, and an initial value of 0 is a no-op.
                if (_value == value)
                    return;
                _value = value;

                if (_onGetValueChangedAction != null)
                    _onGetValueChangedAction(value);
            }
        }

        /// <summary>
        /// Максимальное значение
        /// </summary>
        public int MaxValue { get; set; }

        /// <summary>
        /// Действие, выполняемое при изменении значения
        /// </summary>
        public Action<int> OnSetValueChangedAction
        {
            get
            {
                return _onSetValueChangedAction;
            }
        }

        /// <summary>
        /// Действие, выполняемое при изменении значения
        /// </summary>
        public Action<int> OnGetValueChangedAction
        {
            get
            {
                return _onGetValueChangedAction;
            }
            set { _onGetValueChangedAction = value; }
        }

        public SpinEditCommandState(int value, int maxValue, Action<int> onSetValueChangedAction)
        {
            Value = value;
            MaxValue = maxValue;
            _onSetValueChangedAction = onSetValueChangedAction;
        }

        /// <summary>
        /// Equality and the hash depend only on _guid, not on Value or MaxValue.
        /// </summary>
        public override bool Equals(object obj)
        {
            var state = obj as SpinEditCommandState;
            if (state == null)
                return false;
            return _guid == state._guid;
        }

        public override int GetHashCode()
        {
            return GetType().GetHashCode() ^ _guid.GetHashCode();
        }
    }

    /// <summary>
    /// Представляет состояние комманды основного меню с именем, определенным свойством Name
    /// </summary>
    public class NameCommandState : CommandState
    {
        /// <summary>
        /// Menu state whose visible name, hint, glyph and colour push changes to one callback each.
        /// </summary>
        private string _name;
        private string _hint;
        private Image _glyph;
        private Color _foreColor;
        protected Action<string> _action;
        protected Action<string> ActionHint;
        protected Action<Color> ActionForeColor;
        protected Action<Image> ActionGlyph;

        /// <summary>
        /// Отображаемое имя
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                // Unlike SpinEditCommandState, this callback fires on every set, even when the
                // value is unchanged.
                _name = value;
                if (_action != null)
                    _action(value);
            }
        }

        /// <summary>
        /// Цвет текста
        /// </summary>
        public Color ForeColor
        {
            get
            {
                return _foreColor;
            }
            set
            {
                _foreColor = value;
                if (ActionForeColor != null)
                    ActionForeColor(value);
            }
        }

        /// <summary>
        /// Иконка элемента главного меню отображаемый на экране
        /// </summary>
        public Image Glyph
        {
            get
            {
                return _glyph;
            }
            set
            {
                _glyph = value;
                if (ActionGlyph != null)
                    ActionGlyph(value);
            }
        }

        /// <summary>
        /// Подсказка
        /// </summary>
        public string Hint
        {
            get
            {
                return _hint;
            }
            set
            {
                _hint = value;
                if (ActionHint != null)
                    ActionHint(value);
            }
        }

        public NameCommandState(string name)
        {
            // The field is set directly, so no name callback fires during construction.
            _name = name;
        }

        /// <summary>
        /// Устанавливает действие при изменения свойства Name
        /// </summary>
        /// <param name="action"></param>
        public void SetActionNameChanged(Action<string> action)
        {
            // Each property holds a single callback; setting a new one replaces the previous one.
            _action = action;
        }

        /// <summary>
        /// Устанавливает действие при изменения свойства Hint
        /// </summary>
        /// <param name="action"></param>
        public void SetActionHintChanged(Action<string> action)
        {
            ActionHint = action;
        }

        /// <summary>
        /// Устанавливает действие при изменения свойства Glyph
        /// </summary>
        /// <param name="action"></param>
        public void SetActionGlyphChanged(Action<Image> action)
        {
            ActionGlyph = action;
        }

        /// <summary>
        /// Устанавливает действие при изменения свойства ForeColor
        /// </summary>
        /// <param name="action"></param>
        public void SetActionForeColorChanged(Action<Color> action)
        {
            ActionForeColor = action;
        }

        /// <summary>
        /// States are equal by Name alone; hint, glyph and colour are ignored.
        /// </summary>
        public override bool Equals(object obj)
        {
            var state = obj as NameCommandState;
            if (state == null)
                return false;
            return Name == state.Name;
        }

        public override int GetHashCode()
        {
            // Name must be non-null when the hash is taken.
            return GetType().GetHashCode() ^ Name.GetHashCode();
        }
    }
}
