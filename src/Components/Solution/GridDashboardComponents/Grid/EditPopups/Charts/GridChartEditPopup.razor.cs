/*
 * Backs a chart-editing popup that links a chart item to one of the cascaded return variables and
 * lets the user pick category and series columns from that variable. On each parameter set, a
 * missing chart item and missing lists are created, and the selected variable is found again by
 * the stored Source ID. Column names come from a lookup's columns or from business-entity
 * properties, depending on the variable type. Picking a new source resets both column selections,
 * so picks made against the previous source are dropped.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Newtonsoft.Json;
using Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionServices;
using Pelvevan.Models;
using Pelvevan.Models.Actions;
using Pelvevan.Models.Dashboard.Grid;
using Pelvevan.Models.EditModel.Lookup;
using Pelvevan.Security;
using Pelvevan.Services;
using Pelvevan.Services.EditorServices;
using System.Net.Http.Json;
using static System.Net.WebRequestMethods;

namespace Pelvevan.Blazor.Editor.Components.Solution.GridDashboardComponents.Grid.EditPopups.Charts
{
    public partial class GridChartEditPopup : PelvevanSolutionComponentBase
    {
        #region Injects
        [CascadingParameter(Name = "ReturnVariables")]
        public List<ActionVariableMeta> ReturnVariables { get; set; } = new List<ActionVariableMeta>();        
        [Inject] private IActionService actionService { get; set; } = null;
        [Inject] private ILookupEditService lookupEditService { get; set; } = null;
        [Inject] private IActionTemplateService atService { get; set; } = null;
        #endregion

        #region Parameters
        [Parameter] public GridChartItem GridChartItem { get; set; } 
        #endregion

        #region Fields
        private ActionVariableMeta? avMeta;
        #endregion
        #region Life Cycle Methods

        protected override Task OnParametersSetAsync()
        {
            GridChartItem ??= new GridChartItem();
            GridChartItem.ChartCategories ??= new List<string>();
            GridChartItem.ChartSeries ??= new List<string>();

            if (!string.IsNullOrEmpty(GridChartItem.Source))
            {
                // If ReturnVariables is null or no entry has this ID, avMeta is null and no
                // columns are offered.
                avMeta = ReturnVariables?.FirstOrDefault(av => av.ID == GridChartItem.Source);
            }
            else
            {
                avMeta = null;
            }

            return Task.CompletedTask;
        }
        #endregion

        /// <summary>
        /// Returns an empty list when there is no source or for any type other than LookUpList or
        /// BusinessEntityList, so callers never receive null.
        /// </summary>
        private List<string> GetAvailableColumns()
        {
            if (avMeta is null)
                return new List<string>();

            if(avMeta.Type == ActionVariableTypes.LookUpList)
            {
                return GetLookUpColumns(avMeta);
            }
            else if(avMeta.Type == ActionVariableTypes.BusinessEntityList)
            {
                return atService.GetSourceActionBusinessEntityProperties(Solution, avMeta)?
                    .ToList() ?? new List<string>();
            }
            else
            {
                return new List<string>();
            }
        }

        private List<string> GetLookUpColumns(ActionVariableMeta av)
        {
            // A null variable or one without a lookup name yields no columns, with no service
            // call.
            if (av?.LookupName == null)
                return new List<string>();

            var lookup = lookupEditService.GetLookup(Solution, av.LookupName);
            return lookup?.GetColumns() ?? new List<string>();
        }

        private Task ReturnSelected(ActionVariableMeta av)
        {
            avMeta = av;
            // A null av also clears Source, so the next OnParametersSetAsync leaves avMeta null.
            GridChartItem.Source = av?.ID; // Store ActionVariableMeta.ID
            GridChartItem.ChartCategories = new List<string>();
            GridChartItem.ChartSeries = new List<string>();
            StateHasChanged();
            return Task.CompletedTask;
        }

        private Task OnChartCategoriesChanged(List<string> value)
        {
            // A null from the editor is stored as an empty list, which keeps both lists non-null
            // as OnParametersSetAsync first ensured.
            GridChartItem.ChartCategories = value ?? new List<string>();
            Console.WriteLine("CATEGORIES:");
            Console.WriteLine(JsonConvert.SerializeObject(GridChartItem.ChartCategories));
            return Task.CompletedTask;
        }

        private Task OnChartSeriesChanged(List<string> value)
        {
            GridChartItem.ChartSeries = value ?? new List<string>();
            return Task.CompletedTask;
        }
    }
}
