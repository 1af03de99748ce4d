/*
 * Parses a XAML string into a WPF FlowDocument and can set its base font size and family.
 */
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;

namespace GARVOLIX.ViewModels.Helpers
{
    public static class FlowDocumentHelper
    {
        /// <summary>
        /// XamlReader.Parse throws on malformed markup, and the cast throws when the root element
        /// is not a FlowDocument.
        /// </summary>
        public static FlowDocument GetFlowDocument(string document)
        {
            return (FlowDocument)XamlReader.Parse(document);
        }

        public static FlowDocument GetFlowDocumentParams(string document,
            double fontSize = 12d,
            string fontFamily = "Helvetica")
        {
            var flowDocumentReportDefect = GetFlowDocument(document);
            flowDocumentReportDefect.FontSize = fontSize;
            flowDocumentReportDefect.FontFamily = new FontFamily(fontFamily);
            return flowDocumentReportDefect;
        }
    }
}
