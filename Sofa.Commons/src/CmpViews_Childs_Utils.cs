/*
 * Finds the loaded-component record whose docked content is the given object, comparing
 * references, or returns null when none matches.
 */
namespace Sofa.Commons
{
    internal static class CmpViews_Childs_Utils
    {
        internal static CmpLoaded FindCmpViewFromInstance(ContainerPresenter containerPresenter, object instance)
        {
            foreach (CmpLoaded cmpLoaded in containerPresenter.cmpLoadedList)
            {
                if ((object)cmpLoaded.VisualControl == instance)
                {
                    return cmpLoaded;
                }
            }
            return null;
        }
    }
}
