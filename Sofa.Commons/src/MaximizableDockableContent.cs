namespace Sofa.Commons
{
    /// <summary>
    /// The pane content of one SofaComponent.
    /// </summary>
    public class MaximizableDockableContent : AvalonDock.DockableContent
    {
    }
}
