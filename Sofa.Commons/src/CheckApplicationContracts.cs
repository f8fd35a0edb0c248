namespace Sofa.Commons
{
    /// <summary>
    /// The view in which CheckComponentPresenter and PipeServer show an update check.
    /// </summary>
    public interface ICheckApplicationView
    {
        IOKCancelUpdate NewOKCancelUpdate();
        IOKModalWindow NewOKModalWindow(string text);
        void SetDataContext(object o);
        void RefreshView();
    }

    /// <summary>
    /// Modal question whether to update; DoModal gives 1 for OK.
    /// </summary>
    public interface IOKCancelUpdate
    {
        int DoModal();
    }

    /// <summary>
    /// Modal message that the user acknowledges.
    /// </summary>
    public interface IOKModalWindow
    {
        void DoModal();
    }
}
