using System;
using log4net;
using log4net.Config;
using System.Windows;
using Sofa.Commons;

namespace Sofa.Component
{
  /// <summary>
  /// Represent a CmpModel Object.
  /// </summary>
  public class CmpModelBase
  {
    /// <summary>
    /// BackingField for the Id.
    /// </summary>
    private string m_Id;
    /// <summary>
    /// BackingField for the ProductName.
    /// </summary>
    private string m_ProductName;
    /// <summary>
    /// BackingField for the TargetContainerName.
    /// </summary>
    private string m_TargetContainerName;
    /// <summary>
    /// BackingField for the Version.
    /// </summary>
    private string m_Version;
    /// <summary>
    /// BackingField for the ControlDllName.
    /// </summary>
    private string m_ControlDllName;
    /// <summary>
    /// BackingField for the ControlFullName.
    /// </summary>
    private string m_ControlFullName;
    /// <summary>
    /// BackingField for the Label.
    /// </summary>
    private string m_Label;
    /// <summary>
    /// BackingField for the ImageURI.
    /// </summary>
    private string m_ImageURI;
    /// <summary>
    /// BackingField for the AvalonContentType.
    /// </summary>
    private string m_AvalonContentType;
    /// <summary>
    /// BackingField for the AvalonPaveGroup.
    /// </summary>
    private string m_AvalonPaneGroup;
    /// <summary>
    /// BackingField for the IfExists_DefaultValue.
    /// </summary>
    private IfExists m_ifExistsDefaultValue;
    /// <summary>
    /// BackingField for the Instance object.
    /// </summary>
    private object m_Instance;
    /// <summary>
    /// BackingField for the UpdateIntervalType.
    /// </summary>
    private UpdateIntervalType m_UpdateIntervalType;
    /// <summary>
    /// BackingField for the UpdateIntervalValue.
    /// </summary>
    private double m_UpdateIntervalValue;
    /// <summary>
    /// BackingField for the UpdateLastTime.
    /// </summary>
    private DateTime m_UpdateLastTime;
    /// <summary>
    /// BackingField for the Publisher.
    /// </summary>
    private string m_PublisherName;
    /// <summary>
    /// BackingField for the Suite Name.
    /// </summary>
    private string m_SuiteName;
    /// <summary>
    /// Gets or sets the Id.
    /// </summary>
    /// <value>
    /// The Id.
    /// </value>
    internal string Id
    {
      // LoadData never fills this Id, so it stays null for components read from the file. Lookups
      // by Id only match components whose Id was set in code.
      get { return m_Id; }
      set { m_Id = value; }
    }
    /// <summary>
    /// Gets or sets the ProductName.
    /// </summary>
    /// <value> The ProductName.</value>
    internal string ProductName
    {
      // ProductName is the key of a component record. Delete and update find the XML element by
      // this value and expect exactly one match.
      get { return m_ProductName; }
      set { m_ProductName = value; }
    }
    /// <summary>
    /// Gets or sets the TargetContainerName.
    /// </summary>
    /// <value> The TargetContainerName.</value>
    internal string TargetContainerName
    {
      // Read by menu filtering as free text that may name several containers. A container matches
      // when its name appears anywhere inside this value.
      get { return m_TargetContainerName; }
      set { m_TargetContainerName = value; }
    }
    /// <summary>
    /// Gets or sets the Version.
    /// </summary>
    /// <value>The Version.</value>
    internal string Version
    {
      get { return m_Version; }
      set { m_Version = value; }
    }
    /// <summary>
    /// Gets or sets the ControlDllName.
    /// </summary>
    /// <value>The ControlDllName.</value>
    internal string ControlDllName
    {
      get { return m_ControlDllName; }
      set { m_ControlDllName = value; }
    }
    /// <summary>
    /// Gets or sets the ControlFullName.
    /// </summary>
    /// <value>The ControlFullName.</value>
    internal string ControlFullName
    {
      get { return m_ControlFullName; }
      set { m_ControlFullName = value; }
    }
    /// <summary>
    /// Gets or sets the Label.
    /// </summary>
    /// <value>The Label</value>
    internal string Label
    {
      get { return m_Label; }
      set { m_Label = value; }
    }
    /// <summary>
    /// Gets or sets the UpdateIntervalType.
    /// </summary>
    /// <value>The  UpdateIntervalType</value>
    internal UpdateIntervalType UpdateIntervalType
    {
      get { return m_UpdateIntervalType; }
      set { m_UpdateIntervalType = value; }
    }
    /// <summary>
    /// Gets or sets the UpdateIntervalValue
    /// </summary>
    /// <value>The UpdateIntervalValue.</value>
    internal double UpdateIntervalValue
    {
      get { return m_UpdateIntervalValue; }
      set { m_UpdateIntervalValue = value; }
    }
    /// <summary>
    /// Gets or sets the UpdateLastTime.
    /// </summary>
    /// <value>The UpdateLastTime.</value>
    internal DateTime UpdateLastTime
    {
      // Round-tripped as text in the same way, so the date format follows the current culture when
      // the file is written and read.
      get { return m_UpdateLastTime; }
      set { m_UpdateLastTime = value; }
    }
    /// <summary>
    /// Gets or sets the ImageURI.
    /// </summary>
    /// <value>The ImageURI</value>
    internal string ImageURI
    {
      get { return m_ImageURI; }
      set { m_ImageURI = value; }
    }
    /// <summary>
    /// Gets or sets the AvalonContentType.
    /// </summary>
    /// <value>The AvalonContentType</value>
    internal string AvalonContentType
    {
      get { return m_AvalonContentType; }
      set { m_AvalonContentType = value; }
    }
    /// <summary>
    /// Gets or Sset the AvalonPaneGroup
    /// </summary>
    /// <value>The AvalonPaneGroup;</value>
    internal string AvalonPaneGroup
    {
      get { return m_AvalonPaneGroup; }
      set { m_AvalonPaneGroup = value; }
    }
    /// <summary>
    /// Gets or Sset the IfExists_DefaultValue
    /// </summary>
    /// <value>The IfExists_DefaultValue</value>
    public IfExists IfExists_DefaultValue
    {
      get {return m_ifExistsDefaultValue;}
      set { m_ifExistsDefaultValue = value; }
    }
    /// <summary>
    /// Gets or Sset the Instance.
    /// </summary>
    /// <value>The Instance</value>
    internal object Instance
    {
      // Never written to or read from the file; it exists only at run time.
      get { return m_Instance; }
      set { m_Instance = value; }
    }
    /// <summary>
    /// Gets or Sets the PublisherName.
    /// </summary>
    /// <value>
    /// The PublisherName
    /// </value>
    internal string PublisherName
    {
      get { return m_PublisherName; }
      set { m_PublisherName = value; }
    }
    /// <summary>
    /// Gets or Sets the SuiteName.
    /// </summary>
    /// <value>
    /// The SuiteName
    /// </value>
    internal string SuiteName
    {
      get { return m_SuiteName; }
      set { m_SuiteName = value; }
    }
  }
}
