namespace Pelvevan.Blazor.Editor.Data
{
    /// <summary>
    /// An editor address change, raised through IAppUriUpdate: which list page (EntityType), which
    /// item (EntityName) and which nested sections (Layers) are open.
    /// </summary>
    public class UriInfo
    {
        /// <summary>
        /// The list pages of the editor; the plural names are also the address segments
        /// ("/Editor/{solutionId}/BusinessEntities/...").
        /// </summary>
        public enum UriEntityType
        {
            BaseEntity,
            BaseEntities,
            BusinessEntity,
            BusinessEntities,
            BusinessControllers,
            List,
            Lookups
        }

        /// <param name="pushToStack">true adds a browser history entry for the new address.</param>
        /// <param name="stateHasChanged">true asks the page to select the named item itself.</param>
        public UriInfo(bool pushToStack, bool stateHasChanged, UriEntityType entityType, string entityName, List<string> layers)
        {
            PushToStack = pushToStack;
            StateHasChanged = stateHasChanged;
            EntityType = entityType;
            EntityName = entityName;
            Layers = layers ?? new List<string>();
        }

        public bool PushToStack { get; set; }

        public bool StateHasChanged { get; set; }

        public UriEntityType EntityType { get; set; }

        public string EntityName { get; set; }

        public List<string> Layers { get; set; }

        /// <summary>
        /// "{route}/{EntityName}/{layer}/...", without leading slash; empty parts are skipped. The
        /// route is the list page's ("BaseEntities", "BusinessEntities" for BusinessEntity and List
        /// too, "BusinessControllers"); for Lookups the lookups page puts "Lookups/" before the path.
        /// For example BusinessEntities, "Order", {"List", "Name"} gives "BusinessEntities/Order/List/Name".
        /// </summary>
        public string UriPath =>
            string.Join("/", new[] { Route, EntityName }
                .Concat(Layers)
                .Where(x => !string.IsNullOrEmpty(x)));

        private string Route => EntityType switch
        {
            UriEntityType.BaseEntity => nameof(UriEntityType.BaseEntities),
            UriEntityType.BusinessEntity or UriEntityType.List => nameof(UriEntityType.BusinessEntities),
            UriEntityType.Lookups => null,
            _ => EntityType.ToString()
        };
    }
}
