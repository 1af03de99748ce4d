// Stand-in for Xceed.Wpf.Toolkit.DropDownButton, the "open windows" button of the operator main
// window (part 003 MainWindow.xaml and MainWindow.xaml.cs): a button that opens its
// DropDownContent in a popup below it; IsOpen tells and sets whether the popup is open.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace Xceed.Wpf.Toolkit
{
    public class DropDownButton : ContentControl
    {
        public static readonly DependencyProperty DropDownContentProperty =
            DependencyProperty.Register("DropDownContent", typeof(object), typeof(DropDownButton), new PropertyMetadata(null));

        public static readonly DependencyProperty IsOpenProperty =
            DependencyProperty.Register("IsOpen", typeof(bool), typeof(DropDownButton),
                                        new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public DropDownButton()
        {
            Template = CreateTemplate();
        }

        /// <summary>
        /// What the popup shows.
        /// </summary>
        public object DropDownContent
        {
            get { return GetValue(DropDownContentProperty); }
            set { SetValue(DropDownContentProperty, value); }
        }

        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        /// <summary>
        /// A toggle button showing the content, whose checked state is IsOpen, over a popup that
        /// shows DropDownContent while IsOpen and closes when the user clicks elsewhere.
        /// </summary>
        private static ControlTemplate CreateTemplate()
        {
            var template = new ControlTemplate(typeof(DropDownButton));
            var root = new FrameworkElementFactory(typeof(Grid));

            var toggle = new FrameworkElementFactory(typeof(ToggleButton), "PART_DropDownButton");
            toggle.SetBinding(ToggleButton.IsCheckedProperty,
                              new Binding("IsOpen") { RelativeSource = RelativeSource.TemplatedParent, Mode = BindingMode.TwoWay });
            toggle.SetValue(ContentControl.ContentProperty, new TemplateBindingExtension(ContentProperty));
            toggle.SetValue(ContentControl.ContentTemplateProperty, new TemplateBindingExtension(ContentTemplateProperty));
            root.AppendChild(toggle);

            var popup = new FrameworkElementFactory(typeof(Popup), "PART_Popup");
            popup.SetBinding(Popup.IsOpenProperty,
                             new Binding("IsOpen") { RelativeSource = RelativeSource.TemplatedParent, Mode = BindingMode.TwoWay });
            popup.SetValue(Popup.PlacementProperty, PlacementMode.Bottom);
            popup.SetValue(Popup.StaysOpenProperty, false);

            var border = new FrameworkElementFactory(typeof(Border));
            border.SetValue(Border.BackgroundProperty, SystemColors.WindowBrush);
            border.SetValue(Border.BorderBrushProperty, SystemColors.ActiveBorderBrush);
            border.SetValue(Border.BorderThicknessProperty, new Thickness(1));
            var content = new FrameworkElementFactory(typeof(ContentPresenter));
            content.SetValue(ContentPresenter.ContentProperty, new TemplateBindingExtension(DropDownContentProperty));
            border.AppendChild(content);
            popup.AppendChild(border);
            root.AppendChild(popup);

            template.VisualTree = root;
            return template;
        }
    }
}
