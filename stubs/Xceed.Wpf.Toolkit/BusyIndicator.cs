// Stand-in for Xceed.Wpf.Toolkit.BusyIndicator, the control the web settings window (part 038)
// looks up as the "BusyIndicator" resource and puts over its content: its content, with a
// "busy" overlay shown over it while IsBusy is set.
using System.Windows;
using System.Windows.Controls;

namespace Xceed.Wpf.Toolkit
{
    public class BusyIndicator : ContentControl
    {
        public static readonly DependencyProperty IsBusyProperty =
            DependencyProperty.Register("IsBusy", typeof(bool), typeof(BusyIndicator), new PropertyMetadata(false));

        public BusyIndicator()
        {
            Template = CreateTemplate();
        }

        public bool IsBusy
        {
            get { return (bool)GetValue(IsBusyProperty); }
            set { SetValue(IsBusyProperty, value); }
        }

        private static ControlTemplate CreateTemplate()
        {
            var template = new ControlTemplate(typeof(BusyIndicator));
            var root = new FrameworkElementFactory(typeof(Grid));
            root.AppendChild(new FrameworkElementFactory(typeof(ContentPresenter)));

            var overlay = new FrameworkElementFactory(typeof(ProgressBar), "PART_Busy");
            overlay.SetValue(ProgressBar.IsIndeterminateProperty, true);
            overlay.SetValue(FrameworkElement.HeightProperty, 16.0);
            overlay.SetValue(FrameworkElement.MinWidthProperty, 120.0);
            overlay.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Center);
            overlay.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
            overlay.SetValue(UIElement.VisibilityProperty, Visibility.Collapsed);
            root.AppendChild(overlay);
            template.VisualTree = root;

            // The bar shows as soon as IsBusy turns true, with no message text and no shaded
            // overlay. The Xceed control also has BusyContent, DisplayAfter and OverlayStyle,
            // which this stub lacks.
            var busy = new Trigger { Property = IsBusyProperty, Value = true };
            busy.Setters.Add(new Setter(UIElement.VisibilityProperty, Visibility.Visible, "PART_Busy"));
            template.Triggers.Add(busy);
            return template;
        }
    }
}
