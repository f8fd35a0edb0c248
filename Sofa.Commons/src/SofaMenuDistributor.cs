using System.Collections.Generic;

namespace Sofa.Commons
{
    /// <summary>
    /// Knows which presenter holds each registered menu, so that all of them can be hidden at once.
    /// </summary>
    public class SofaMenuDistributor
    {
        private static SofaMenuDistributor m_Instance = null;
        private Dictionary<string, SofaMenuPresenter> menus = new Dictionary<string, SofaMenuPresenter>();

        private SofaMenuDistributor() { }

        /// <summary>
        /// Null until a menu is registered.
        /// </summary>
        public static SofaMenuDistributor Instance
        {
            get { return m_Instance; }
        }

        internal static void Register(string id, SofaMenuPresenter sofaMenuPresenter)
        {
            if (m_Instance == null) m_Instance = new SofaMenuDistributor();
            m_Instance.menus[id] = sofaMenuPresenter;
        }

        public void HideAllMenus()
        {
            foreach (KeyValuePair<string, SofaMenuPresenter> menu in menus)
                menu.Value.HideMenu(menu.Key);
        }
    }
}
