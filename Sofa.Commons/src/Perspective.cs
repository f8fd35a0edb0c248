namespace Sofa.Commons
{
    /// <summary>
    /// A named layout of a container; its file is PerspectiveManager's
    /// GetFullPathAndFileName(Name).
    /// </summary>
    public class Perspective
    {
        private string name;

        public Perspective(string name, ContainerPresenter containerPresenter)
        {
            this.name = name;
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }
    }
}
