using Microsoft.AspNetCore.Components;
using Newtonsoft.Json;
using Pelvevan.Blazor.Editor.Components.Shared;
using Pelvevan.Blazor.Editor.Components.Solution.GridDashboardComponents.UserDashboard;
using Pelvevan.Models;
using Pelvevan.Models.Dashboard.Grid;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Models.Template;
using Pelvevan.Services;
using Pelvevan.Services.EditorServices;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelvevan.Blazor.Editor.Components.Pages;

/// <summary>
/// User dashboard editor for dashboards specific for individual users
/// </summary>
[Layout(typeof(EditorMainLayout))]
[Route("/Editor/{SolutionId}/UserDashboard/{dashboardLayoutId}")]
public partial class UserDashboardPage
{
    /// <summary>
    /// Id of the dashboard grid layout specific for the user
    /// </summary>
    [Parameter]
    public string dashboardLayoutId { get; set; }
    /// <summary>
    /// Id of the solution
    /// </summary>
    [Parameter]
    public string SolutionId { get; set; }
    /// <summary>
    /// Deserialized user grid layout entity.
    /// </summary>
    private GridLayoutModel SerializedGridLayout { get; set; }
    /// <summary>
    /// Business entity service for retrieving user entity
    /// </summary>
    [Inject]
    private IBusinessEntityEditService bseService { get; set; }
    /// <summary>
    /// User grid layout specific for the user
    /// </summary>
    private GridLayoutModel UserGridLayout;
    /// <summary>
    /// Current user business entity object
    /// </summary>
    public BusinessEntityEditModel BSE;
    /// <summary>
    /// User service for getting user information
    /// </summary>
    [Inject]
    private IUserService userService { get; set; }
    /// <summary>
    /// Solution service for getting application settings
    /// </summary>
    [Inject]
    private ISolutionService solutionService { get; set; }

    /// <summary>
    /// Method called when the page parameters are set.
    /// Intializes dashboard layout as well as the business entity.
    /// </summary>
    protected override void OnParametersSet()
    {
        //Alocating new unique id in case id wasnt set in url
        if (string.IsNullOrEmpty(dashboardLayoutId))
        {
            // A freshly generated id never matches a stored layout, so the page always starts from
            // the default empty grid in that case.
            dashboardLayoutId = Guid.NewGuid().ToString();
        }
        // Solution has to be assigned first, because both the user entity lookup and the
        // configuration read below take it as input.
        Solution = solutionService.GetSolutionById(SolutionId);
        string userController = this.userService.GetAuthenticationControllerName();
        this.BSE = this.bseService.Get(Solution, userController);

        var solutionConfig = solutionService.GetSolutionConfigurations(Solution);
        var grid = solutionConfig.UserDashboardLayouts;
        // Ids are matched exactly. A generated or unknown id finds nothing and falls through to
        // building the default grid.
        UserGridLayout = grid.FirstOrDefault(x => x.Id == dashboardLayoutId);
        if (UserGridLayout == null)
        {
            //initialization of a empty layout if no layout for a given id exists
            //the structure contains extra rows because this is the only place in a solution
            //where the dashboard can be in edit mode(with gridlines visible)
            // therefore a extra rows are added to enable a better editing experience
            if (this.UserGridLayout == null) this.UserGridLayout = new GridLayoutModel()
            {
                Id = this.dashboardLayoutId,
                ShowGridLines = true,
                Columns = new List<IGridTemplateModel>(),
                Rows = new List<IGridTemplateModel>()
            };
            //Creation of a layout of 12 columns and 4 rows with each cell span of 1fr
            for (int i = 0; i < 12; i++)
            {
                // Integer division is 1 only for i = 4 to 7, so four rows are added alongside the
                // twelve columns in the same loop.
                if (i / 4 == 1)
                {
                    this.UserGridLayout.Rows.Add(new GridCellTemplateModel()
                    {
                        Size = new Sizing
                        {
                            Type = "fr",
                            Value = 1M
                        }
                    });
                }
                this.UserGridLayout.Columns.Add(new GridCellTemplateModel()
                {
                    Size = new Sizing
                    {
                        Type = "fr",
                        Value = 1M
                    }
                });
            }
        }
        // With TypeNameHandling.Auto, a "$type" entry is written wherever a value's runtime type
        // differs from its declared type. This lets the IGridTemplateModel entries in Rows and
        // Columns deserialize back into their concrete cell types rather than failing on the
        // interface.
        var jsonserializersettings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Auto,
            Formatting = Formatting.Indented,
            ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver(),
            NullValueHandling = NullValueHandling.Ignore
        };
        //Json serialization and dezerialization needs to take place instead of
        //menipulation and user of the object from dashboards JSGridLayoutSetting property directly
        //because of type information loss during caching and manipulation within the layout object
        //by incorporating this it ensures proper integrenting of the layout into the user dashboard editor
        //(the object used to store the layout in the JSGridLayoutSetting are defined in external library which is not editable by pelvevan)
        var serializedobj = JsonConvert.SerializeObject(UserGridLayout, typeof(GridLayoutModel), jsonserializersettings);
        // SerializedGridLayout is a separate copy built from the JSON, not the instance from the
        // solution configuration. The editor therefore receives a new object graph.
        SerializedGridLayout = JsonConvert.DeserializeObject<GridLayoutModel>(serializedobj, jsonserializersettings);
    }
}
