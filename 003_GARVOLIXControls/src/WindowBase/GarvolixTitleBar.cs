using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace GARVOLIX.Controls.WindowBase
{
    /// <summary>
    /// Title bar of the borderless GARVOLIX windows: icon, title, custom buttons, then minimize,
    /// maximize/restore and close. Dragging it moves the window, a double click maximizes or
    /// restores it (unless the window is of fixed size). The buttons only raise the events; the
    /// window does the action.
    /// </summary>
    public class GarvolixTitleBar : IGarvolixTitleBar
    {
        private readonly Window _window;
        private readonly bool _isHidden;
        private readonly bool _withTitle;
        private readonly bool _onlyClose;
        private readonly bool _unresize;

        private Border _border;
        private Button _minimizeButton;
        private Button _maximizeButton;
        private Button _restoreButton;
        private Button _closeButton;

        public event EventHandler OnMinimize;
        public event EventHandler OnRestore;
        public event EventHandler OnMaximize;
        public event EventHandler OnClose;

        public ContentControl CustomButtonContent { get; private set; }

        public ContentControl IconContent { get; private set; }

        public Style StyleTitleBar
        {
            get { return _border != null ? _border.Style : null; }
            set
            {
                if (_border != null)
                {
                    _border.Style = value;
                }
            }
        }

        /// <summary>
        /// Title bar with all buttons; isHidden creates it collapsed (the window shows it on user
        /// activity).
        /// </summary>
        public GarvolixTitleBar(Window window, bool isHidden)
            : this(window, true, false, false)
        {
            _isHidden = isHidden;
        }

        /// <param name="window">The window the bar belongs to.</param>
        /// <param name="withTitle">Whether the window's title is shown.</param>
        /// <param name="onlyClose">Only the close button (no minimize, maximize, restore).</param>
        /// <param name="unresize">The window keeps its size: no maximize by double click.</param>
        public GarvolixTitleBar(Window window, bool withTitle, bool onlyClose, bool unresize)
        {
            _window = window;
            _withTitle = withTitle;
            _onlyClose = onlyClose;
            _unresize = unresize;
            CustomButtonContent = new ContentControl();
            IconContent = new ContentControl();
        }

        public Border Create()
        {
            var panel = new DockPanel { LastChildFill = true };

            _closeButton = CreateButton("r", (s, e) => Raise(OnClose));
            AddRight(panel, _closeButton);
            if (!_onlyClose)
            {
                _maximizeButton = CreateButton("1", (s, e) => Raise(OnMaximize));
                _restoreButton = CreateButton("2", (s, e) => Raise(OnRestore));
                _minimizeButton = CreateButton("0", (s, e) => Raise(OnMinimize));
                AddRight(panel, _maximizeButton);
                AddRight(panel, _restoreButton);
                AddRight(panel, _minimizeButton);
                _window.StateChanged += (s, e) => UpdateMaximizeButtons();
                UpdateMaximizeButtons();
            }
            AddRight(panel, CustomButtonContent);

            DockPanel.SetDock(IconContent, Dock.Left);
            panel.Children.Add(IconContent);

            var title = new TextBlock { VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(4, 0, 4, 0) };
            if (_withTitle)
            {
                title.SetBinding(TextBlock.TextProperty, new Binding("Title") { Source = _window });
            }
            panel.Children.Add(title);

            _border = new Border { Child = panel, Visibility = _isHidden ? Visibility.Collapsed : Visibility.Visible };
            _border.MouseLeftButtonDown += Border_MouseLeftButtonDown;
            return _border;
        }

        public void EnableButtons(bool enabled, bool canAlwaysEnabled = false)
        {
            foreach (var button in new[] { _minimizeButton, _maximizeButton, _restoreButton })
            {
                if (button != null)
                {
                    button.IsEnabled = enabled;
                }
            }
            if (_closeButton != null)
            {
                _closeButton.IsEnabled = enabled || canAlwaysEnabled;
            }
        }

        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 2)
            {
                if (!_unresize && !_onlyClose)
                {
                    Raise(_window.WindowState == WindowState.Maximized ? OnRestore : OnMaximize);
                }
                return;
            }
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                _window.DragMove();
            }
        }

        /// <summary>
        /// Maximize shows while the window is normal, restore while it is maximized.
        /// </summary>
        private void UpdateMaximizeButtons()
        {
            var maximized = _window.WindowState == WindowState.Maximized;
            _maximizeButton.Visibility = maximized ? Visibility.Collapsed : Visibility.Visible;
            _restoreButton.Visibility = maximized ? Visibility.Visible : Visibility.Collapsed;
            if (_unresize)
            {
                _maximizeButton.Visibility = Visibility.Collapsed;
                _restoreButton.Visibility = Visibility.Collapsed;
            }
        }

        private static Button CreateButton(string glyph, RoutedEventHandler click)
        {
            // The Marlett font draws the window button glyphs: 0 minimize, 1 maximize, 2 restore,
            // r close.
            var button = new Button
            {
                Content = glyph,
                FontFamily = new System.Windows.Media.FontFamily("Marlett"),
                Focusable = false,
                MinWidth = 24
            };
            button.Click += click;
            return button;
        }

        private static void AddRight(DockPanel panel, UIElement element)
        {
            DockPanel.SetDock(element, Dock.Right);
            panel.Children.Add(element);
        }

        private void Raise(EventHandler handler)
        {
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
