using System.Collections.Generic;

namespace Pelvevan.Configuration.ExactOnline
{
    /// <summary>
    /// One Exact Online REST endpoint: its name (the entity set), the path below
    /// /api/v1/{division}/, what it holds, the HTTP methods it accepts and its documented
    /// properties.
    /// </summary>
    public class ExactOnlineEndpoint
    {
        public string Name { get; set; }
        public string RelativePath { get; set; }
        public string Description { get; set; }
        public List<string> Methods { get; set; } = new();
        public List<ExactOnlineEndpointProperty> Properties { get; set; } = new();
    }

    /// <summary>A documented property of an endpoint, with its Edm type.</summary>
    public class ExactOnlineEndpointProperty
    {
        public string Name { get; set; }
        /// <summary>The Edm type, e.g. "Edm.String" or "Edm.Guid".</summary>
        public string Type { get; set; }
        /// <summary>True for the key property.</summary>
        public bool Key { get; set; }
        /// <summary>True when the value must be given on create.</summary>
        public bool Required { get; set; }
    }
}
