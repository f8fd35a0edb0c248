/*
 * Holds one menu entry's data as seven independent string properties, each a plain read-write
 * wrapper over its own field, with no validation or defaults.
 */
namespace Sofa.Commons
{
  public class MenuItem
  {
    #region private variables

    /// <summary>
    /// Each field stays null until its property is set, so readers must handle null.
    /// </summary>
    private string m_Id;
    private string m_ApplicationName;
    private string m_ParentId;
    private string m_SortOrder;
    private string m_Label;
    private string m_CommandParameter;
    private string m_ImageUri;

    #endregion

    #region public properties

    public string Id
    {
      get { return m_Id; }
      set { m_Id = value; }
    }

    public string ApplicationName
    {
      get { return m_ApplicationName; }
      set { m_ApplicationName = value; }
    }

    public string ParentId
    {
      get { return m_ParentId; }
      set { m_ParentId = value; }
    }

    /// <summary>
    /// Kept as text: compared as strings, "10" sorts before "9".
    /// </summary>
    public string SortOrder
    {
      get { return m_SortOrder; }
      set { m_SortOrder = value; }
    }

    public string Label
    {
      get { return m_Label; }
      set { m_Label = value;}
    }

    public string CommandParameter
    {
      get { return m_CommandParameter; }
      set { m_CommandParameter = value; }
    }

    public string ImageUri
    {
      get { return m_ImageUri; }
      set { m_ImageUri = value; }
    }

    #endregion
  }
}
