using System.Collections.Generic;
using System.Linq;

namespace Pelvevan.Configuration
{
    /// <summary>
    /// The data domains a solution reaches, as the running platform sees them: the SQL databases
    /// (OleDB), the OData services (plain OData and Exact Online, told apart by ODataType), the
    /// ESE servers and the Twilio accounts.
    /// </summary>
    public class PelvevanSolutionDomains
    {
        public List<PelvevanSolutionDomainOleDB> OleDB { get; set; } = new();
        public List<PelvevanSolutionDomainOData> OData { get; set; } = new();
        public List<PelvevanSolutionDomainESE> ESE { get; set; } = new();
        public List<PelvevanSolutionDomainTwilio> Twilio { get; set; } = new();

        /// <summary>True when the solution has more than one domain of any kind.</summary>
        public bool IsMultiDomain
            => (OleDB?.Count ?? 0) + (OData?.Count ?? 0) + (ESE?.Count ?? 0) + (Twilio?.Count ?? 0) > 1;
    }

    /// <summary>A SQL database domain; ConnectionString is stored encrypted with the solution's key.</summary>
    public class PelvevanSolutionDomainOleDB
    {
        public string Identifier { get; set; }
        public string ConnectionString { get; set; }
        public string OleDBType { get; set; }
        public bool Registered { get; set; }
    }

    /// <summary>An OData domain; ODataType is "OData" or "ExactOnline".</summary>
    public class PelvevanSolutionDomainOData
    {
        public string Identifier { get; set; }
        public string ODataType { get; set; } = "OData";
        public string BaseURL { get; set; }
        public string Meta { get; set; }
        public string AuthorizationProfileId { get; set; }
    }

    /// <summary>An ESE (entity server) domain.</summary>
    public class PelvevanSolutionDomainESE
    {
        public string Identifier { get; set; }
    }

    /// <summary>A Twilio account domain.</summary>
    public class PelvevanSolutionDomainTwilio
    {
        public string Identifier { get; set; }
    }
}
