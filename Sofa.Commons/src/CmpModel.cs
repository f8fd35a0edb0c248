/*
 * Holds one component's settings together with one of three ways to get its control: a MEF
 * ExportFactory, a caller-supplied factory delegate with its argument, or an already created
 * UserControl. Each constructor fills the inherited descriptive fields from its source. The
 * MEF-based constructors mark ControlDllName and ControlFullName with "MEF" and leave Version
 * empty. The constructor taking a CmpModelBase copies stored settings through
 * LoadDataFromCmpModel, which also forces AvalonContentType into one of two accepted values.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Controls;
using Sofa.Component;

namespace Sofa.Commons
{
    public class CmpModel : CmpModelBase
    {
        /// <summary>
        /// Stays null unless set through PublisherName; no constructor assigns it or SuiteName.
        /// </summary>
        private string m_PublisherName = null;
        private string m_SuiteName = null;

        public CmpModel( CmpModelBase cmpModelBase )
        {
            LoadDataFromCmpModel(cmpModelBase);
        }

        public string PublisherName
        {
            get { return m_PublisherName; }
            set { m_PublisherName = value; }
        }
        public string SuiteName
        {
            get { return m_SuiteName; }
            set { m_SuiteName = value; }
        }

        /// <summary>
        /// Sets the inherited string fields to empty strings, while the publisher and suite names
        /// stay null.
        /// </summary>
        public CmpModel()
        {
            ProductName = "";
            Version = "";
            ControlDllName = "";
            ControlFullName = "";
            Label = "";
            ImageURI = "";
            AvalonContentType = "";
            AvalonPaneGroup="";
        }

        /// <summary>
        /// No control is created here; only the factory is stored in MefFactory. The IfExists text
        /// from the metadata goes through FromStringToIfExists, so unknown text becomes Default and
        /// null text throws.
        /// </summary>
        public CmpModel(ExportFactory<UserControl, ISofaComponent_Metadata> exportFactory)
        {
            this.AvalonContentType = exportFactory.Metadata.AvalonContentType;
            this.AvalonPaneGroup = exportFactory.Metadata.AvalonPaneGroup;
            this.ControlDllName = "MEF";
            this.ControlFullName = "MEF";
            this.IfExists_DefaultValue = CmpModelManager.Instance.FromStringToIfExists(exportFactory.Metadata.IfExists_DefaultValue);
            this.ImageURI = exportFactory.Metadata.ImageURI;
            this.Label = exportFactory.Metadata.Label;
            this.ProductName = exportFactory.Metadata.ProductName;
            this.Version = "";
            this.MefFactory = exportFactory;
        }

        /// <summary>
        /// Each MEF-based constructor fills only its own source here (the factory, the delegate
        /// with its argument, or the control) and leaves the rest null.
        /// </summary>
        private ExportFactory<UserControl, ISofaComponent_Metadata> mefFactory;
        private object userControlFactoryParam;
        private Func<object, UserControl> userControlFactory;
        private UserControl userControl;

        public ExportFactory<UserControl, ISofaComponent_Metadata> MefFactory
        {
            get { return mefFactory; }
            set { mefFactory = value; }
        }

        public object UserControlFactoryParam
        {
            get { return userControlFactoryParam; }
            set { userControlFactoryParam = value; }
        }
        public Func<object, UserControl> UserControlFactory
        {
            get { return userControlFactory; }
            set { userControlFactory = value; }
        }
        public UserControl UserControl
        {
            get { return userControl; }
            set { userControl = value; }
        }

        /// <summary>
        /// The delegate is not invoked here; it is kept with the argument meant for it. IfExists
        /// text is converted as in the ExportFactory constructor.
        /// </summary>
        public CmpModel(Func<object, UserControl> userControlFactory, object userControlFactoryParam, ISofaComponent_Metadata metadata)
        {
            this.AvalonContentType = metadata.AvalonContentType;
            this.AvalonPaneGroup = metadata.AvalonPaneGroup;
            this.ControlDllName = "MEF";
            this.ControlFullName = "MEF";
            this.IfExists_DefaultValue = CmpModelManager.Instance.FromStringToIfExists(metadata.IfExists_DefaultValue);
            this.ImageURI = metadata.ImageURI;
            this.Label = metadata.Label;
            this.ProductName = metadata.ProductName;
            this.Version = "";
            this.UserControlFactory = userControlFactory;
            this.UserControlFactoryParam = userControlFactoryParam;
        }

        /// <summary>
        /// Reading view.Value makes MEF create the control now, unlike the factory-based
        /// constructors. IfExists_DefaultValue is fixed at UseIt whatever the metadata says.
        /// </summary>
        public CmpModel(Lazy<UserControl, ISofaComponent_Metadata> view)
        {
            this.AvalonContentType = view.Metadata.AvalonContentType;
            this.AvalonPaneGroup = view.Metadata.AvalonPaneGroup;
            this.ControlDllName = "MEF";
            this.ControlFullName = "MEF";
            this.IfExists_DefaultValue = IfExists.UseIt;
            this.ImageURI = view.Metadata.ImageURI;
            this.Label = view.Metadata.Label;
            this.ProductName = view.Metadata.ProductName;
            this.Version = "";
            this.UserControl = view.Value;
        }

        //
        // « кэшап» данные в CmpModel из настроечных данных
        //

        public void LoadDataFromCmpModel(CmpModelBase cmpModelBase)
        {
            // Overwrites each copied field on this instance, so it can also be called on an
            // existing model.
            ProductName = cmpModelBase.ProductName;
            Version = cmpModelBase.Version;
            ControlDllName = cmpModelBase.ControlDllName;
            ControlFullName = cmpModelBase.ControlFullName;
            Label = cmpModelBase.Label;
            UpdateIntervalType = cmpModelBase.UpdateIntervalType;
            UpdateIntervalValue = cmpModelBase.UpdateIntervalValue;
            UpdateLastTime = cmpModelBase.UpdateLastTime;
            ImageURI = cmpModelBase.ImageURI;
            // Only "DockableContent" and "DocumentContent" pass through unchanged; any other
            // value, null included, becomes "DocumentContent", e.g. "Floating" yields
            // "DocumentContent".
            AvalonContentType = (cmpModelBase.AvalonContentType == "DockableContent" || cmpModelBase.AvalonContentType == "DocumentContent") ? cmpModelBase.AvalonContentType : "DocumentContent";
            AvalonPaneGroup = cmpModelBase.AvalonPaneGroup;
            IfExists_DefaultValue= cmpModelBase.IfExists_DefaultValue;
        }
    }
}
