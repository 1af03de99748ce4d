/*
 * Lays out a header, content area and footer in the rows of the internal MainGrid, where each
 * dependency property's change callback places the assigned element in its row. Assigning a new
 * element removes the previous one from the grid before adding the new one, so each slot holds one
 * element at a time.
 */
using System.Windows;
using System.Windows.Controls;

namespace GARVOLIX.Controls.WindowStructureControls
{
  /// <summary>
  /// Interaction logic for BaseControl.xaml
  /// </summary>
  public partial class BaseControl : ContentControl
    {
      #region  // Constructors //

      /// <summary>
      /// Default constructor.
      /// </summary>
      public BaseControl()
      {
          InitializeComponent();
      }

      #endregion

      #region  // Header //

      /// <summary>
      /// Registered as UIElement with no default, so the initial value is null and the callback
      /// first runs when an element is assigned.
      /// </summary>
      public static readonly DependencyProperty HeaderProperty =
        DependencyProperty.Register(
          "Header",
          typeof(UIElement),
          typeof(BaseControl),
          new PropertyMetadata(new PropertyChangedCallback(HeaderChanged)));

      /// <summary>
      /// The old header leaves the grid first; a null new value just empties the slot, otherwise
      /// the new element goes into row 0 and is added.
      /// </summary>
      private static void HeaderChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
      {
        var control = dependencyObject as BaseControl;
        if (control == null) return;

        if (e.OldValue != null) control.MainGrid.Children.Remove((UIElement)e.OldValue);
        if (e.NewValue == null) return;
        // The callback runs after the property is stored, so Header already returns the new
        // element here.
        Grid.SetRow(control.Header, 0);
        control.MainGrid.Children.Add((UIElement)e.NewValue);
      }
      
      /// <summary>
      /// UIElement - Gets or sets the Header
      /// </summary>
      public UIElement Header
      {
        get { return (UIElement)GetValue(HeaderProperty); }
        set { SetValue(HeaderProperty, value); }
      }
      
      #endregion

      #region  // Footer //

      /// <summary>
      /// Registered under the name "Footer" with type UIElement, so XAML and bindings address it as
      /// Footer.
      /// </summary>
      public static readonly DependencyProperty FotterControlProperty =
        DependencyProperty.Register(
          "Footer",
          typeof(UIElement),
          typeof(BaseControl),
          new PropertyMetadata(new PropertyChangedCallback(FooterChanged)));

      private static void FooterChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
      {
        var control = dependencyObject as BaseControl;
        if (control == null) return;

        if (e.OldValue != null) control.MainGrid.Children.Remove((UIElement)e.OldValue);
        // Row 2 puts the footer below the content area in row 1 and the header in row 0.
        Grid.SetRow(control.Footer, 2);
        control.MainGrid.Children.Add((UIElement)e.NewValue);
      }

      /// <summary>
      /// UIElement - Gets or sets the FotterControlProperty
      /// </summary>
      public FooterControl Footer
      {
          get { return (FooterControl)GetValue(FotterControlProperty); }
          set { SetValue(FotterControlProperty, value); }
      }

      #endregion

      #region  // ContentArea //

      public static readonly DependencyProperty ContentAreaProperty =
        DependencyProperty.Register(
          "ContentArea",
          typeof(UIElement),
          typeof(BaseControl),
          new PropertyMetadata(new PropertyChangedCallback(ContentAreaChanged)));

      /// <summary>
      /// The content area goes in row 1, between the header and the footer.
      /// </summary>
      private static void ContentAreaChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
      {
        var control = dependencyObject as BaseControl;
        if (control == null) return;

        Grid.SetRow(control.ContentArea, 1);
        // A replaced content area leaves the grid (CommonControl starts with an empty Grid).
        control.MainGrid.Children.Remove((UIElement)e.OldValue);
        control.MainGrid.Children.Add((UIElement)e.NewValue);
      }

      /// <summary>
      /// UIElement - Gets or sets the ContentAreaProperty
      /// </summary>
      public UIElement ContentArea
      {
          get { return (UIElement)GetValue(ContentAreaProperty); }
          set { SetValue(ContentAreaProperty, value); }
      }

      #endregion
    }
}
