/*
 * Public facade that forwards Sofa menu operations to a SofaMenuPresenter built around a given
 * ISofaMenu. Registering, adding, hiding, showing and child lookup all go through the presenter.
 * ResetDataContext calls the menu directly with the given items.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using log4net;
using System.Reflection;

namespace Sofa.Commons
{
    //Methodes utilisées pour la gestion du menu Sofa en fonction du component courant
    public class SofaMenuAPI
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private SofaMenuPresenter sofaMenuPresenter;
        private ISofaMenu sofaMenu;
        
        public SofaMenuAPI(ISofaMenu sofaMenu)
        {
            // Each facade builds its own presenter, and every method except ResetDataContext goes
            // through it.
            this.sofaMenuPresenter = new SofaMenuPresenter(sofaMenu);
            this.sofaMenu = sofaMenu;
        }
        
        #region Misc
        public void OnMenuDataItemLoaded(DependencyObject o)
        {
            sofaMenuPresenter.OnMenuDataItemLoaded(o);
        }

        /// <summary>
        /// Menus are given as rows of strings and stored under menuName by the presenter.
        /// </summary>
        public void RegisterMenu(String menuName, String[][] menus)
        {
            sofaMenuPresenter.RegisterMenu(menuName, menus);
        }

        public void AddMenuItems(String[][] menuItems)
        {
            sofaMenuPresenter.AddMenuItems(menuItems);
        }

        //masque le menu referencé par menuName
        public void HideMenu(String MenuName)
        {
            sofaMenuPresenter.HideMenu(MenuName);
        }
        //montre le menu référencé par applicationId
        public void ShowMenu(String applicationId)
        {
            sofaMenuPresenter.ShowMenu(applicationId);
        }

        //affecte le menu de name applicationId à l'application
        public void AddMenu(String applicationId)
        {
            sofaMenuPresenter.AddMenu(applicationId);
        }

        /// <summary>
        /// Returns the presenter's list of child items for the given value.
        /// </summary>
        public List<MenuDataItem> GetChildItems(String value)
        {
            return sofaMenuPresenter.GetChildItems(value);
        }

        public void ResetDataContext(List<MenuDataItem> items)
        {
            sofaMenu.ResetDataContext(items);
        }
        #endregion
    }
}
