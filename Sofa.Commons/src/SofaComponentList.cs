/*
 * An observable collection of components that finds the one whose DockableContent is the given
 * object, compared by reference, returning the first match or null.
 */
using System.Collections.ObjectModel;
using System.Windows;

namespace Sofa.Commons
{
	class SofaComponentList<T>:ObservableCollection<SofaComponent>
	{
		public SofaComponent FindFromVisualControl(object instance)
		{
			foreach(SofaComponent component in this)
			{
				if(component.DockableContent == instance)
				{
					return component;
				}
			}
			return null;
		}
	}
}
