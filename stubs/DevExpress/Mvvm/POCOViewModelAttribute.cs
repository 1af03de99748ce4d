// Stand-in for DevExpress.Xpf.Mvvm.POCO.POCOViewModelAttribute, which marks WinFormLayoutController
// (part 005) as a plain-object view model. It carries no settings: the callers set none.
using System;

namespace DevExpress.Xpf.Mvvm.POCO
{
    /// <summary>
    /// Marks a class as a plain-object view model.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class POCOViewModelAttribute : Attribute
    {
    }
}
