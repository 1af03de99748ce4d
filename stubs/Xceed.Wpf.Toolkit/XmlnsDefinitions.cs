// Part of the Xceed.Wpf.Toolkit stand-in: maps the toolkit XAML namespace that MainWindow.xaml
// (part 003) declares as xmlns:xctk to the stand-in's CLR namespace.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]
