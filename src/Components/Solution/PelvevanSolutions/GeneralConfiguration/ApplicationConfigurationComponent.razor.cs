/*
 * Code-behind for a Blazor component that edits an application configuration, receiving the
 * configuration object and a default logo path as parameters, holding a collapse flag, and
 * supplying a fixed list of cultures.
 */
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.DropDowns;
using System.Collections.Generic;
using System.Globalization;

namespace Pelvevan.Blazor.Editor.Components.Solution.PelvevanSolutions.GeneralConfiguration
{
    public partial class ApplicationConfigurationComponent : PelvevanSolutionComponentBase
    {
        public Pelvevan.Models.EditModel.PelvevanSolutionEditModel sas;

        [Parameter]
        public Pelvevan.Configuration.PelvevanApplicationConfiguration Configuration { get; set; }
        [Parameter]
        public string DefaultLogoPath { get; set; }

        private bool toggleCollapse = false;


        protected override void OnParametersSet()
        {
        }
        /// <summary>
        /// Builds a new list on every call, with one CultureInfo per name in the order listed; a
        /// name the runtime does not support would make the CultureInfo constructor throw.
        /// </summary>
        private List<CultureInfo> GetCultureInfos()
        {
            List<CultureInfo> cultures = new List<CultureInfo>();
            List<string> cultureNames = new List<string> { "en-US", "fr-FR", "nl-NL", "zh-CN", "es-ES", "de-DE" };
            foreach (string cultureName in cultureNames)
            {
                cultures.Add(new CultureInfo(cultureName));
            }
            return cultures;
        }
    }
}
