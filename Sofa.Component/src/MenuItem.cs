using System;
using log4net;
using log4net.Config;
using System.Windows;
namespace Sofa.Component
{
    /// <summary>
    /// Represent a MenuItem Object.
    /// </summary>
    internal class MenuItem
    {
        /// <summary>
        /// BackingField for the Id.
        /// </summary>
        private string m_Id;
        /// <summary>
        /// BackingField for the ApplicationName.
        /// </summary>
        private string m_ApplicationName;
        /// <summary>
        /// BackingField for the ParentId.
        /// </summary>
        private string m_ParentId;
        /// <summary>
        /// BackingField for the SortOrder.
        /// </summary>
        private string m_SortOrder;
        /// <summary>
        /// BackingField for the Label.
        /// </summary>
        private string m_Label;
        /// <summary>
        /// BackingField for the CommandParameter.
        /// </summary>
        private string m_CommandParameter;
        /// <summary>
        /// BackingField for the ImageURI.
        /// </summary>
        private string m_ImageUri;
        /// <summary>
        /// Gets or sets the Id.
        /// </summary>
        /// <value> 
        /// The Id.
        /// </value>
        internal string Id
        {
            // The Id is matched against the Id attribute of a MenuItem element when entries are
            // deleted, so it must be unique within the file. Otherwise one delete removes every
            // element that shares it.
            get { return m_Id; }
            set { m_Id = value; }
        }
        /// <summary>
        /// Gets or sets the ApplicationNAme.
        /// </summary>
        /// <value> The ApplicationNAme.</value>
        internal string ApplicationName
        {
            get { return m_ApplicationName; }
            set { m_ApplicationName = value; }
        }
        /// <summary>
        /// Gets or sets the ParentId.
        /// </summary>
        /// <value> The ParentId.</value>
        internal string ParentId
        {
            get { return m_ParentId; }
            set { m_ParentId = value; }
        }
        /// <summary>
        /// Gets or sets the SortOrder.
        /// </summary>
        /// <value>The SortOrder.</value>
        internal string SortOrder
        {
            // Kept as the text read from the file, not a number. Comparing two values as strings
            // puts "10" before "9", so any ordering must parse them first.
            get { return m_SortOrder; }
            set { m_SortOrder = value; }
        }
        /// <summary>
        /// Gets or sets the Label.
        /// </summary>
        /// <value>The Label.</value>
        internal string Label
        {
            get { return m_Label; }
            set { m_Label = value; }
        }
        /// <summary>
        /// Gets or sets the CommandParameter.
        /// </summary>
        /// <value>The CommandParameter.</value>
        internal string CommandParameter
        {
            get { return m_CommandParameter; }
            set { m_CommandParameter = value; }
        }
        /// <summary>
        /// Gets or sets the ImageURI.
        /// </summary>
        /// <value>The ImageURI</value>
        internal string ImageUri
        {
            // LoadData never reads this value and AddMenuItem never writes it, so it lives only in
            // memory and is lost after a reload.
            get { return m_ImageUri; }
            set { m_ImageUri = value; }
        }
    }
}
