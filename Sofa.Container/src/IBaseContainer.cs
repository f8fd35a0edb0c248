using System.ComponentModel.Composition;
using System.Dynamic;
using System.Windows;
using System.Windows.Controls;
using AvalonDock;
using Sofa.Commons;


namespace Sofa.Container
{
    /// <summary>
    /// This interface describe the notion of a SOFA Suite container. It's the root component of a SOFA suite application.
    /// </summary>
    public interface IBaseContainer
    {
        /// <summary>
        /// Both are settable, so the container and menu can be assigned after the root is
        /// constructed.
        /// </summary>
        SofaContainer SofaContainer { get; set; }
        SofaMenu SofaMenu { get; set; }
    }
}
