/*
 * Builds a new application edit model each time parameters are set and, on create, serializes it
 * to XML and writes it as PelvevanApplication.xml inside an Xml folder under the configured
 * application path. The model field is the only state the two methods share, so
 * CreatePelvevanApplication depends on OnParametersSet having run first.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Navigations;
using System.IO;
using System.Net.NetworkInformation;
using System.Text.Json;
using System.Threading.Tasks;
using System.Xml;

namespace Pelvevan.Blazor.Editor.Components.Pages
{
    [Microsoft.AspNetCore.Components.Route("/SetupPelvevanApplication")]
    [Microsoft.AspNetCore.Components.Layout(typeof(Pelvevan.Blazor.Components.Shared.BlankLayout))]

    public partial class NewPelvevanApplication : PelvevanSolutionComponentBase
    {
        Pelvevan.Models.EditModel.PelvevanApplicationEditModel SAEM;

        protected override void OnParametersSet()
        {
            // Replaced on every parameter set, so edits bound to the earlier instance are dropped
            // whenever parameters change.
            SAEM = new Pelvevan.Models.EditModel.PelvevanApplicationEditModel();
        }

        private async Task CreatePelvevanApplication()
        {
            string PelvevanApplicationXmlString = Pelvevan.Services.EditorServices.EditorService.MySerializer<Pelvevan.Models.EditModel.PelvevanApplicationEditModel>
                .Serialize(SAEM);
            XmlDocument xmlDoc = new XmlDocument();
            // Parsing the serialized string first means a malformed result throws here, before any
            // folder or file is touched.
            xmlDoc.LoadXml(PelvevanApplicationXmlString);

            string xmlDirectory = Path.Combine(Application.PelvevanApplication.Instance.Configuration.ApplicationPath, "Xml");
            if (!Directory.Exists(xmlDirectory))
            {
                Directory.CreateDirectory(xmlDirectory);
            }
            string newFilePath = Path.Combine(xmlDirectory, "PelvevanApplication.xml");
            // The file name is fixed, so each call overwrites the same file.
            xmlDoc.Save(newFilePath);
        }
    }
}
