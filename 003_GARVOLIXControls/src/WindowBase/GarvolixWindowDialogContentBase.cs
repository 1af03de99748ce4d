using System.Windows;
using System.Windows.Controls;

namespace GARVOLIX.Controls.WindowBase
{
  /// <summary>
  /// Базовый класс для описания содержимого диалогового окна с дополнительными свойствами
  /// диалогового окна, как Title и размерности.
  /// 
  /// Данный класс не может использоваться как есть - он должен быть унаследован, и в наследнике можно описывать
  /// дополнительные свойства для индивидуальной настройки окна, либо переустанавливать значения основных свойств класса.
  /// </summary>
  public abstract class GarvolixWindowDialogContentBase : UserControl
  {
    /// <summary>
    /// Заголовок окна определяемый вызывающей стороной.
    /// </summary>
    public string Title
    {
      // XAML and bindings set the value through SetValue directly, so logic added to these CLR
      // wrappers would be skipped.
      get { return (string)GetValue(TitleProperty); }
      set { SetValue(TitleProperty, value); }
    }

    /// <summary>
    /// Ширина содержимого окна определяемая вызывающей стороной.
    /// </summary>
    public double WindowWidth
    {
      get { return (double)GetValue(WindowWidthProperty); }
      set { SetValue(WindowWidthProperty, value); }
    }
    
    /// <summary>
    /// Высота содержимого окна определяемая вызывающей стороной.
    /// </summary>
    public double WindowHeight
    {
      get { return (double)GetValue(WindowHeightProperty); }
      set { SetValue(WindowHeightProperty, value); }
    }

    /// <summary>
    /// These are registered without metadata, so the defaults are null for Title and 0.0 for the
    /// width and height. A host reads 0 unless a derived class or the caller sets a value. Because
    /// the fields are public and not readonly, they must not be reassigned after registration.
    /// </summary>
    public static DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(GarvolixWindowDialogContentBase));
    public static DependencyProperty WindowWidthProperty = DependencyProperty.Register("WindowWidth", typeof(double), typeof(GarvolixWindowDialogContentBase));
    public static DependencyProperty WindowHeightProperty = DependencyProperty.Register("WindowHeight", typeof(double), typeof(GarvolixWindowDialogContentBase));

    /// <summary>
    /// Инициализирует экземпляр класса <see cref="GarvolixWindowDialogContentBase"/>.
    /// </summary>
    protected GarvolixWindowDialogContentBase()
    {
    }
  }
}
