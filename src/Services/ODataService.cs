/*
 * Fetches an OData metadata document over HTTP, deserializes it into an `Edmx` object graph, and
 * caches the entity types and entity sets it declares. `CheckServerStatus` is a separate probe
 * that reports through a dictionary with the keys "Status" ("true" or "false") and "Message".
 * `GetEdmxObject` fills the `Edmx` cache and then populates the two list caches.
 * `GetAvailableEntities` and `GetAvailableEntitySetList` fill their lists only while they are
 * still null, so calling either one before the document has loaded caches an empty list that a
 * later load will not refill. `GetODataEntityType` maps an Edm type name to the editor's own type
 * keyword.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Web;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Pelvevan.Blazor.Editor.Models.ODataEditModel;

namespace Pelvevan.Blazor.Editor.Services
{
    public class ODataService : IODataService
    {

        /// <summary>
        /// Cached metadata root: while it is non-null, `GetEdmxObject` returns it without sending
        /// another request.
        /// </summary>
        public Edmx? Edmx { get; set; }
        /// <summary>
        /// Once this is non-null, even when it is empty, `GetAvailableEntities` returns it as is
        /// and does not read `Edmx` again.
        /// </summary>
        public List<EntityType>? Entities { get; set; }
        public List<EntitySet>? EntitySetList { get; set; }
        /// <summary>
        /// The checks run in order: non-empty, absolute URI, then http or https scheme, and only
        /// then a GET. Each outcome returns a new two-key dictionary, and "Status" is "true" only
        /// for a success status code. Only `HttpRequestException` is caught, so other exceptions,
        /// such as a timeout cancellation, reach the caller.
        /// </summary>
        public async Task<Dictionary<string,string>> CheckServerStatus(string fileServerAddress)
        {
            if (!string.IsNullOrEmpty(fileServerAddress))
            {
                if (Uri.TryCreate(fileServerAddress,UriKind.Absolute ,out var uriResult))
                {
                    if (uriResult.Scheme == Uri.UriSchemeHttp || uriResult.Scheme == Uri.UriSchemeHttps)
                    {
                        using var client = new HttpClient();

                        try
                        {
                            // The address was already checked to be non-empty, so the `?? ""`
                            // fallback is not reached here.
                            var response = await client.GetAsync(fileServerAddress??"");
                            if (response.IsSuccessStatusCode)
                            {
                                return new Dictionary<string, string> { { "Status", "true" }, { "Message", "OData server is available." } };
                            }
                            else
                            {
                                return new Dictionary<string, string> { { "Status", "false" }, { "Message", $"OData server returned an error: {response.StatusCode} - {response.ReasonPhrase}" } };
                            }
                        }
                        catch (HttpRequestException ex)
                        {
                            return new Dictionary<string, string> { { "Status", "false" }, { "Message", $"Failed to connect to the OData server: " + ex.Message } };
                        }
                    }
                    else
                    {
                        return new Dictionary<string, string> { { "Status", "false" }, { "Message", $"Server API address scheme is invalid" } };
                    }
                }
                else
                {
                    return new Dictionary<string, string> { { "Status", "false" }, { "Message", $"Server API address is invalid" } };
                }

            }
            return new Dictionary<string, string> { { "Status", "false" }, { "Message", $"Server API address is null"} } ;
        }

        /// <summary>
        /// A non-success status makes `EnsureSuccessStatusCode` throw `HttpRequestException`, which
        /// is logged, and the method then returns the still-null cache. XML that cannot be
        /// deserialized raises an exception that is not caught here. A failed call leaves `Edmx`
        /// null, so the next call sends a new request.
        /// </summary>
        public async ValueTask<Edmx?> GetEdmxObject(string fileServerAddress)
        {
            if (Edmx is not null) 
            {
                return Edmx;
            }
            var client = new HttpClient();

            try
            {
                var response = await client.GetAsync(fileServerAddress??"");
                response.EnsureSuccessStatusCode(); // Ensures a successful status code

                string apiResponse = await response.Content.ReadAsStringAsync(); // Read response as string


                XmlSerializer serializer = new XmlSerializer(typeof(Edmx));

                using (TextReader reader = new StringReader(apiResponse)) // Wrap apiResponse as TextReader
                {
                     // A null result leaves the cache unset, so the list caches are not built from
                     // it.
                     Edmx?  edmx = serializer.Deserialize(reader) as Edmx;

                    if (edmx is not null)
                    {
                        this.Edmx = edmx;
                        // These calls fill the list caches from the new document only if neither
                        // list was already cached.
                        GetAvailableEntities();
                        GetAvailableEntitySetList();
                    }
                }


            }
            catch (HttpRequestException e)
            {
                Console.WriteLine(e.Message);
            }
            return Edmx;
        }

        /// <summary>
        /// Flattens the entity types of every schema into one list, in schema order. Schemas with a
        /// null or empty `EntityType` list add nothing.
        /// </summary>
        public List<EntityType>? GetAvailableEntities()
        {
            if (Entities is not null)
            {
                return Entities;
            }
            Entities = new List<EntityType>();
            if (Edmx != null && Edmx.DataServices != null)
            {
                foreach (var schema in Edmx.DataServices.Schema)
                {
                    if (schema.EntityType != null && schema.EntityType.Count > 0)
                    {
                        foreach (var entitity in schema.EntityType)
                        {
                            Entities.Add(entitity);
                        }
                    }

                }
            }

            return Entities;


        }

        /// <summary>
        /// Only the first schema with an entity container is read. For example, with schemas A (no
        /// container) and B (container), the result holds only B's entity sets.
        /// </summary>
        public List<EntitySet>? GetAvailableEntitySetList()
        {
            if (EntitySetList is not null)
            {
                return EntitySetList;
            }

            EntitySetList = new List<EntitySet>();
            if (Edmx != null && Edmx.DataServices != null)
            {
               // Entity sets are read from the schema that holds the entity container, which may be
               // the only schema or one of several.
               var schema = Edmx.DataServices.Schema.FirstOrDefault(x => x.EntityContainer != null);
                if (schema != null)
                {
                    foreach (var i in schema.EntityContainer.EntitySetList)
                    {
                        EntitySetList.Add(i);
                    }
                }

            }

            return EntitySetList;
        }

        /// <summary>
        /// The type name is lowercased and every "edm." is removed, so "Edm.Int32" becomes "int32"
        /// and maps to "int", and "Edm.Binary" maps to "oledbimage". `property.Type` must be
        /// non-null.
        /// </summary>
        public string GetODataEntityType(Property property)
        {
            // Float, single and double all map to "double", and byte, sbyte and int16 all map to
            // "short". Any type not listed falls to the default and gives an empty string.
            switch (property.Type.ToLower().Replace("edm.", ""))
            {

                case "int32":
                    return "int";
                case "int64":
                    return "long";
                case "binary":
                    return "oledbimage";
                case "boolean":
                    return "bool";
                case "datetime":
                    return "datetime";
                case "time":
                    return "time";
                case "decimal":
                    return "decimal";
                case "double":
                    return "double";
                case "float":
                    return "double";
                case "single":
                    return "double";
                case "byte":
                    return "short";
                case "int16":
                    return "short";
                case "sbyte":
                    return "short";
                case "datetimeoffset":
                    return "datetimeoffset";
                case "guid":
                    return "guid";
                case "string":
                    return "string";

                default:
                    return "";
            }
        }







    }
}
