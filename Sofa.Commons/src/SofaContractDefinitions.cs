using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using log4net;
using AvalonDock;
using System.ComponentModel;
using System.ComponentModel.Composition;


namespace Sofa.Commons
{
    /// <summary>
    /// main Interface for Sofa container on which to work
    /// </summary>
    public interface ISofaContainer
    {
        /// <summary>
        /// These are the models of the components the container knows of, whether or not they are
        /// open.
        /// </summary>
        List<CmpModel> CmpModelList
        {
            get;
        }
        /// <summary>
        /// This is an ObservableCollection so that bound WPF views update when components are
        /// opened or closed.
        /// </summary>
        ObservableCollection<SofaComponent> SofaComponentList
        {
            get;
        }
        List<Perspective> PerspectiveList
        {
            get;
        }
        /// <summary>
        /// This is the perspective that OpenComponent and ActivateComponent add components to.
        /// </summary>
        Perspective CurrentPerspective
        {
            get;
        }
        DockingManager DockingManager
        {
            get;
        }
        ContainerPresenter ContainerPresenter
        {
            get;
        }

        /// <summary>
        /// open or reopen the component, add it to the dockingPane and to the perspective
        /// </summary>
        SofaComponent OpenComponent(string productName);

        /// <summary>
        /// Use this function to close an on-demand component, if it's close return true, unless return false
        /// </summary>
        bool CloseComponent(string appGUID);

        /// <summary>
        /// Use this function to activate the sofacomponent, import it to the current perspective
        /// </summary>
        SofaComponent ActivateComponent(string productName, ShowPerspectiveMode showPerspectiveMode);

        /// <summary>
        /// Use this function for creating a new perspective from a predefined one (template)
        /// it doesn't load;
        /// It imports eventual automatic component and add it to the SofaComponentList but doesn't add it's
        /// visual part to the docking manager, that work is done by the perspective loader when loading
        /// </summary>
        Perspective NewPerspective(string perspectiveName, string templateName);

        /// <summary>
        /// Load perspective
        /// </summary>
        Perspective LoadPerspective(string header);


        /// <summary>
        /// Raise an event to a specific sofaComponent recognized by its appGUID
        /// </summary>
        void RaiseSofaCommonEvent(string targetGUID, string eventType, Object o);

        /// <summary>
        /// Raise an event (cancellable) to a specific sofaComponent recognized by its appGUID
        /// </summary>
        void RaiseSofaCommonCancelEvent(SofaCancelEventArgs sofaCancelEventArgs);
    

        /// <summary>
        /// Raised an event to every SofaComponent
        /// </summary>
        event EventHandler<SofaEventArgs> SofaCommon;
        /// <summary>
        /// Raised a cancellable event to every sofaComponent 
        /// </summary>
        event SofaCommonCancelEventHandler SofaCommonCancel;

        /// <summary>
        /// The result is jagged, so each inner array of menu strings can have its own length.
        /// </summary>
        string[][] RetrieveSofaMenuItems();

        string GetName();

        string GetGuid();

        /// <summary>
        /// The CmpModel of the application being checked is passed in, and the result tells whether
        /// an update check was done for it.
        /// </summary>
        bool CheckUpdateForApplication(CmpModel cmp);

        void CloseCheckApplication();

        /// <summary>
        /// This returns the routed event that carries common Sofa events through the WPF element
        /// tree.
        /// </summary>
        RoutedEvent GetSofaCommonEvent();
    }


    /// <summary>
    /// define a menu interface for ISofamenu
    /// </summary>
    public interface ISofaMenu
    {
        void ResetDataContext(List<MenuDataItem> items);
        /// <summary>
        /// The id registered here is the key that HideMenu, ShowMenu and AddMenu use to find this
        /// menu.
        /// </summary>
        void RegisterMenu(string id, string[][] menus);
        void HideMenu(string id);
        void ShowMenu(string id);
        void AddMenu(string id);
        void AddMenuItems(string[][] menuItems);
    }

    /// <summary>
    /// Define an Enum for decisions to take when load an automatic component
    /// </summary>
    public enum IfExists
    {
        /// <summary>
        /// Use the visual part to show the perspective
        /// </summary>
        UseIt,
        /// <summary>
        /// Do not use the visual part to show the perspective
        /// </summary>
        DoNotUseIt,
        /// <summary>
        /// Opens an handling window asking what to do, and in future also what to remember of the choice
        /// </summary>
        Ask,
        /// <summary>
        /// do the default action of the component
        /// </summary>
        Default
    }

    /// <summary>
    /// This is the unit of time between update checks for an application.
    /// </summary>
    public enum UpdateIntervalType
    {
        Month,
        Week,
        Day
    }
    /// <summary>
    /// GoToExisting and ImportInCurrent are the choices ActivateComponent offers when a component's
    /// product is shown.
    /// </summary>
    public enum ShowPerspectiveMode
    {
        GoToExisting,
        ImportInCurrent
    }

    /// <summary>
    /// The handler takes SofaCancelEventArgs in place of the plain EventArgs of EventHandler, so a
    /// component can cancel an event raised to all components.
    /// </summary>
    public delegate void SofaCommonCancelEventHandler(object sender, SofaCancelEventArgs e);

    /// <summary>
    /// Every member here is read by MEF from the export metadata of a component. A member with no
    /// DefaultValue must appear in every export, or that export does not match this view.
    /// </summary>
    public interface ISofaComponent_Metadata
    {
        /// <summary>
        /// a friendly name to show on screen
        /// </summary>
        String Label { get; }

        /// <summary>
        /// Specify the product this component is part of, all the components belonging to the same product
        /// are activated in one step, this metadata is put in the metadata and not in the CmpModel,
        /// we need this metadata to choose the component needed to show this product on container, if there is
        /// any
        /// </summary>
        String ProductName { get; }
       
        /// <summary>
        /// Specify the avalonDock contentType, wich This component use.
        /// at this moment we can choose between this types (CodeFun.Avalon.Controls, it names are not real name 
        /// are here for example:
        ///     CodeFun.Avalon.Controls.DocumentContent
        ///     CodeFun.Avalon.Controls.ToolContent
        ///     CodeFun.Avalon.Controls.OutputContent
        ///     CodeFun.Avalon.Controls.PropertyContent
        ///     CodeFun.Avalon.Controls.FindContent
        ///     CodeFun.Avalon.Controls.SourceContent
        ///     CodeFun.Avalon.Controls.ErrorContent
        /// </summary>
        String AvalonContentType { get; }

        /// <summary>
        /// Specify wich DockingPane this component use
        /// put it to blank if not important
        /// </summary>
        String AvalonPaneGroup { get; }

        /// <summary>
        /// MEF supplies 0 for DockId when a component's export metadata leaves it out, so a missing
        /// value reads as 0 and not as a failed import.
        /// </summary>
        [DefaultValue(0)]
        int DockId { get; }

        /// <summary>
        /// in case of ifExists say Ask, here you can impost the answer that the program can remember
        /// </summary>
        String IfExists_DefaultValue { get; }
        /// <summary>
        /// When an export leaves Hidden out, MEF supplies false, so a component is shown unless it
        /// sets Hidden itself.
        /// </summary>
        [DefaultValue(false)]
        bool Hidden { get; }

        /// <summary>
        /// Specify the image URI
        /// </summary>
        String ImageURI { get; }

    }

}
