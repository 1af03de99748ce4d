// Stand-in for DevExpress.Xpf.Core.DXDialog, the window GARVOLIX's MessageBoxWindow (part 003)
// derives from and sets Buttons="Ok" on. A plain WPF window that lays its content above a row of
// dialog buttons; a button closes the dialog with its result.
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Xpf.Core
{
    /// <summary>
    /// The buttons a dialog shows.
    /// </summary>
    public enum DialogButtons
    {
        Ok
    }

    /// <summary>
    /// A window with a dialog button row under its content.
    /// </summary>
    public class DXDialog : Window
    {
        public static readonly DependencyProperty ButtonsProperty =
            DependencyProperty.Register("Buttons", typeof(DialogButtons), typeof(DXDialog),
                                        new PropertyMetadata(DialogButtons.Ok));

        public DXDialog()
        {
            Template = CreateTemplate();
        }

        public DialogButtons Buttons
        {
            get { return (DialogButtons)GetValue(ButtonsProperty); }
            set { SetValue(ButtonsProperty, value); }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            var buttonsHost = GetTemplateChild("PART_Buttons") as Panel;
            if (buttonsHost == null)
                return;

            buttonsHost.Children.Clear();
            switch (Buttons)
            {
                case DialogButtons.Ok:
                    buttonsHost.Children.Add(CreateButton("OK", true));
                    break;
            }
        }

        private Button CreateButton(string caption, bool result)
        {
            // The only button of an Ok dialog answers both Enter and Escape.
            var button = new Button { Content = caption, MinWidth = 75, Margin = new Thickness(4), IsDefault = true, IsCancel = true };
            button.Click += (sender, e) =>
            {
                // DialogResult closes a window shown with ShowDialog; one shown with Show is closed here.
                if (ComponentDispatcherIsModal())
                    DialogResult = result;
                else
                    Close();
            };
            return button;
        }

        private bool ComponentDispatcherIsModal()
        {
            return System.Windows.Interop.ComponentDispatcher.IsThreadModal;
        }

        private static ControlTemplate CreateTemplate()
        {
            var template = new ControlTemplate(typeof(DXDialog));
            var root = new FrameworkElementFactory(typeof(DockPanel));
            root.SetValue(Panel.BackgroundProperty, SystemColors.ControlBrush);

            var buttons = new FrameworkElementFactory(typeof(StackPanel), "PART_Buttons");
            buttons.SetValue(DockPanel.DockProperty, Dock.Bottom);
            buttons.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            buttons.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Right);
            root.AppendChild(buttons);

            var content = new FrameworkElementFactory(typeof(ContentPresenter));
            root.AppendChild(content);

            template.VisualTree = root;
            return template;
        }
    }
}
