using Pelvevan.Blazor.Editor.Models.ODataEditModel;

namespace Pelvevan.Blazor.Editor.Services
{
    public interface IODataService
    {


        /// <summary>
        /// ODATA Edmx object of the based on PelvevanService
        /// </summary>
        Edmx Edmx { get; set; }

        /// <summary>
        /// OData service available entities.
        /// </summary>
        List<EntityType> Entities { get; set; }

        /// <summary>
        /// ODATA service available entitysets.
        /// </summary>
        List<EntitySet> EntitySetList { get; set; }

        /// <summary>
        /// Returns name and value pairs that describe the server at the address.
        /// </summary>
        Task<Dictionary<string, string>> CheckServerStatus(string fileServerAddress);

        List<EntityType> GetAvailableEntities();

        List<EntitySet> GetAvailableEntitySetList();

        /// <summary>
        /// Loads the Edmx from the server address; Edmx, Entities and EntitySetList hold the
        /// metadata.
        /// </summary>
        ValueTask<Edmx> GetEdmxObject(string fileServerAddress);

        /// <summary>
        /// Maps a property to its OData type name.
        /// </summary>
        string GetODataEntityType(Property property);
    }
}
