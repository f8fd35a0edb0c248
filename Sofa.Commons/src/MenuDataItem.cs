namespace Sofa.Commons
{
    /// <summary>
    /// One item of a SofaMenu, read from a string[] in MenuItemManager.CreateMenuItem's order (Id,
    /// ParentId, SortOrder, Label, CommandParameter), then the application that a click opens.
    /// </summary>
    public class MenuDataItem
    {
        public MenuDataItem(string[] menuItem)
        {
            Id = menuItem[0];
            ParentId = menuItem[1];
            SortOrder = menuItem[2];
            Label = menuItem[3];
            ApplicationName = (menuItem.Length > 5) ? menuItem[5] : "";
            IsVisible = true;
        }

        public string Id { get; private set; }
        /// <summary>
        /// Id of the item this one is under; empty for an item of the menu bar.
        /// </summary>
        public string ParentId { get; private set; }
        public string SortOrder { get; private set; }
        public string Label { get; private set; }
        public string ApplicationName { get; private set; }

        /// <summary>
        /// A Label of "-" makes the item a separator.
        /// </summary>
        public bool IsSeparator
        {
            get { return Label == "-"; }
        }

        /// <summary>
        /// False while the registered menu that holds the item is hidden.
        /// </summary>
        public bool IsVisible { get; set; }
    }
}
