using Pelvevan.Models.EditModel.Solution;

namespace Pelvevan.Configuration
{
    /// <summary>
    /// The configuration of one solution as the application file lists it (its
    /// SASolutionEditModel entry): id, name, domains, environment variables and directories.
    /// Variables and directories are the entry's own objects, so changes made through them are
    /// written when the application is saved.
    /// </summary>
    public class PelvevanSolutionConfiguration
    {
        public PelvevanSolutionConfiguration()
        {
            Domains = new PelvevanSolutionDomains();
        }

        public PelvevanSolutionConfiguration(SASolutionEditModel solution, string applicationDirectory)
        {
            Source = solution;
            ApplicationDirectory = applicationDirectory;
            ID = solution.SolutionID;
            Name = solution.Name;
            Domains = ReadDomains(solution);
        }

        /// <summary>The application file's entry this configuration was read from.</summary>
        public SASolutionEditModel Source { get; }

        public string ID { get; set; }

        public string Name { get; set; }

        /// <summary>The folder of the application the solution belongs to.</summary>
        public string ApplicationDirectory { get; set; }

        public PelvevanSolutionDomains Domains { get; set; }

        /// <summary>
        /// The solution's logo (the entry's PortalLogo); without one, the application's default
        /// logo.
        /// </summary>
        public string DefaultLogo
        {
            get
            {
                var logo = Source?.PortalLogo;
                return string.IsNullOrWhiteSpace(logo) ? Pelvevan.Application.PelvevanApplication.Instance?.Configuration?.DefaultLogo : logo;
            }
        }

        /// <summary>The solution's environment variables (the entry's SolutionVariables).</summary>
        public SolutionVariables EnvironmentVariables
        {
            get => Source?.SolutionVariables;
            set { if (Source != null) Source.SolutionVariables = value; }
        }

        /// <summary>The solution's managed directories (the entry's SolutionDirectoryManagement).</summary>
        public SolutionDirectoryManagement DirectoryManagement
        {
            get => Source?.SolutionDirectoryManagement;
            set { if (Source != null) Source.SolutionDirectoryManagement = value; }
        }

        /// <summary>
        /// Flattens the entry's domain lists: Exact Online connections join the OData list with
        /// ODataType "ExactOnline".
        /// </summary>
        private static PelvevanSolutionDomains ReadDomains(SASolutionEditModel solution)
        {
            var domains = new PelvevanSolutionDomains();
            var source = solution.Domains;
            if (source == null) return domains;

            if (source.OleDBDomains?.OleDB != null) foreach (var oleDb in source.OleDBDomains.OleDB)
            {
                domains.OleDB.Add(new PelvevanSolutionDomainOleDB
                {
                    Identifier = oleDb.Identifier,
                    ConnectionString = oleDb.ConnectionString,
                    OleDBType = oleDb.Type,
                    Registered = oleDb.Registered,
                });
            }
            if (source.ODataDomains?.OData != null) foreach (var oData in source.ODataDomains.OData)
            {
                domains.OData.Add(new PelvevanSolutionDomainOData
                {
                    Identifier = oData.Identifier,
                    ODataType = "OData",
                    BaseURL = oData.BaseURL,
                    Meta = oData.Meta,
                    AuthorizationProfileId = oData.AuthorizationProfileId,
                });
            }
            if (source.ExactOnlineDomains?.ExactOnline != null) foreach (var exact in source.ExactOnlineDomains.ExactOnline)
            {
                domains.OData.Add(new PelvevanSolutionDomainOData
                {
                    Identifier = exact.Identifier,
                    ODataType = "ExactOnline",
                    AuthorizationProfileId = exact.AuthorizationProfileId,
                });
            }
            if (source.ESEDomains?.ESE != null) foreach (var ese in source.ESEDomains.ESE)
            {
                domains.ESE.Add(new PelvevanSolutionDomainESE { Identifier = ese.Identifier });
            }
            if (source.TwilioDomains?.Twilio != null) foreach (var twilio in source.TwilioDomains.Twilio)
            {
                domains.Twilio.Add(new PelvevanSolutionDomainTwilio { Identifier = twilio.Identifier });
            }
            return domains;
        }
    }
}
