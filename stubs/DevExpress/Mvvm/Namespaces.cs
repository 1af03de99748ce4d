// Part of the DevExpress stand-in. Some GARVOLIX files import namespaces of the DevExpress libraries
// without using a type from them (FrequencyType.cs and TreeWizardVm.cs import DevExpress.Mvvm;
// DownloadFastControl imports DevExpress.Xpf.Editors.Validation; several views and view models
// import DevExpress.Xpf.Editors.Helpers). A using directive needs its namespace to exist, so each
// of these holds one internal marker class and nothing else.
namespace DevExpress.Mvvm
{
    internal static class NamespaceMarker
    {
    }
}

namespace DevExpress.Xpf.Editors.Validation
{
    internal static class NamespaceMarker
    {
    }
}

namespace DevExpress.Xpf.Editors.Helpers
{
    internal static class NamespaceMarker
    {
    }
}
