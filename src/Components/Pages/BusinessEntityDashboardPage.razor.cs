/*
 * Prepares a business-entity dashboard grid for editing. It looks up the layout by route id in the
 * solution's configurations, or builds a default layout when none matches. It then works on a JSON
 * deep copy of that layout, stamps the copy with the business entity taken from the route when one
 * is given, and collects the names of the solution's business entities. All of this runs
 * synchronously each time parameters are set.
 */
using Microsoft.AspNetCore.Components;
using Newtonsoft.Json;
using Pelvevan.Application;
using Pelvevan.Blazor.Editor.Components.Shared;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Models;
using Pelvevan.Models.Dashboard.Grid;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Models.Template;
using Pelvevan.Services;
using Pelvevan.Services.EditorServices;

namespace Pelvevan.Blazor.Editor.Components.Pages;

[Layout(typeof(EditorMainLayout))]
[Route("/Editor/{SolutionId}/BusinessDashboard/{dashboardLayoutId}")]
[Route("/Editor/{SolutionId}/BusinessDashboard/{dashboardLayoutId}/{PassingBusinessEntity}")]
public partial class BusinessEntityDashboardPage: PelvevanSolutionComponentBase
{
    [Parameter] public string? dashboardLayoutId { get; set; }
    [Parameter] public string? SolutionId { get; set; }
    [Parameter] public string? PassingBusinessEntity { get; set; }
    [Inject] private IEditorAppState appSate { get; set; }
    [Inject] private IBusinessEntityEditService businessEES { get; set; }
    [Inject] private ISolutionService solutionService { get; set; }

    private GridLayoutModel GridLayout { get; set; }

    public List<string> BSEList { get; set; }

    private GridLayoutModel SerializedGridLayout { get; set; }

    protected override void OnParametersSet()
    {
        // A freshly generated Guid matches no stored layout, so the default grid below gets built
        // under that new id.
        if (dashboardLayoutId == null)
        {
            dashboardLayoutId = Guid.NewGuid().ToString();
        }

        Solution = solutionService.GetSolutionById(SolutionId);
        SolutionConfigurations solutionConfigurations = solutionService.GetSolutionConfigurations(Solution);
        GridLayout = solutionConfigurations.BusinessEntityGridLayouts.FirstOrDefault(x => x.Id == dashboardLayoutId);

        if (GridLayout == null)
        {
            GridLayout ??= new GridLayoutModel()
            {
                Id = dashboardLayoutId,
                ShowGridLines = true,
                Columns = new List<IGridTemplateModel>(),
                Rows = new List<IGridTemplateModel>()
            };
            // i / 4 equals 1 only for i = 4 to 7, so this builds 4 rows and 12 columns, each sized
            // 1fr.
            for(var i = 0; i < 12; i++)
            {
                if (i / 4 == 1)
                {
                    GridLayout.Rows.Add(new GridCellTemplateModel() { Size = new Sizing() { Type = "fr", Value = 1 } });
                }
                GridLayout.Columns.Add(new GridCellTemplateModel() { Size = new Sizing() { Type = "fr", Value = 1 } });
            }
        }
        
        // Auto type names write $type wherever the runtime type differs from the declared
        // IGridTemplateModel, so the copy restores the concrete cell types. The same camel-case
        // settings are used for both directions, and null members are left out.
        var settings = new JsonSerializerSettings()
        {
            TypeNameHandling = TypeNameHandling.Auto,
            Formatting = Formatting.Indented,
            ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver(),
            NullValueHandling = NullValueHandling.Ignore
        };

        string content = JsonConvert.SerializeObject(GridLayout, typeof(GridLayoutModel), settings);
        // Deserializing yields a separate object graph, so changes to SerializedGridLayout do not
        // touch the layout held in the configurations.
        SerializedGridLayout = JsonConvert.DeserializeObject<GridLayoutModel>(content, settings);
        if(!string.IsNullOrEmpty(PassingBusinessEntity))
        {
            SerializedGridLayout.BusinessEntity = PassingBusinessEntity;
        }

        // Only the entity names are kept, for listing on the page.
        BSEList = businessEES.GetList(Solution).Select(b => b.Name).ToList();
    }
}
