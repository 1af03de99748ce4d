namespace GARVOLIX.ViewModels.Surveillance
{
    /// <summary>
    /// Something channels can be dragged from or dropped onto (the device tree, a surveillance
    /// panel); drop targets compare it with themselves to tell a move inside one source from a drop
    /// coming from another.
    /// </summary>
    public interface IDragSource
    {
    }
}
