namespace Sofa.Commons
{
    /// <summary>
    /// One open component as the navigator lists it.
    /// </summary>
    public class SofaNavigatorWindowItem
    {
        private SofaComponent sofaComponent;

        public SofaNavigatorWindowItem(SofaComponent sofaComponent)
        {
            this.sofaComponent = sofaComponent;
        }

        public string Title
        {
            get { return sofaComponent.Label; }
        }

        public string PerspectiveName
        {
            get { return sofaComponent.PerspectiveName; }
        }

        public string GUID
        {
            get { return sofaComponent.GUID; }
        }

        public object ItemContent
        {
            get { return sofaComponent.DockableContent; }
        }
    }
}
