using Pelvevan.Configuration;
using Pelvevan.Models;
using Pelvevan.Models.EditModel.Solution;

namespace Pelvevan.Application
{
    /// <summary>
    /// One solution of the loaded application: its configuration (from the application file), the
    /// manager of its own configuration file ({Name}_Solution.xml) and the sidecar configurations
    /// (JSON beside that file) once a caller has read them.
    /// </summary>
    public class PelvevanSolution
    {
        public PelvevanSolution()
        {
            Configuration = new PelvevanSolutionConfiguration();
            ConfigurationManager = new ConfigurationManager();
        }

        public PelvevanSolution(PelvevanSolutionConfiguration configuration, ConfigurationManager configurationManager)
        {
            Configuration = configuration;
            ConfigurationManager = configurationManager;
        }

        public PelvevanSolutionConfiguration Configuration { get; set; }

        public ConfigurationManager ConfigurationManager { get; set; }

        /// <summary>The solution's sidecar configurations as last read or saved.</summary>
        public SolutionConfigurations SolutionConfigurations { get; set; }

        /// <summary>The solution's variables as last read or saved.</summary>
        public SolutionVariables SolutionVariables { get; set; }
    }
}
