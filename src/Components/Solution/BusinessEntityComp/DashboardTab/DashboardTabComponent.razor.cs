/*
 * Lists the grid dashboard layouts whose BusinessEntity equals the bound entity's name and shows a
 * read-only preview of the one the user picks. OnParametersSet reloads that list from the solution
 * configuration and clears the selection. Clicking a row stores a deep copy of the layout in
 * selectedGridLayout, which drives the preview pane. New and Edit navigate to the dashboard editor
 * route with returnUrl attached. Delete asks for confirmation, removes the layout from the
 * solution configuration, saves it and rebuilds the list.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Http;

using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

using Pelvevan.Blazor.Editor.Components.Solution.GridDashboardComponents.BusinessEntityDashboard;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Models;
using Pelvevan.Models.Dashboard.Grid;
using Pelvevan.Security;
using Pelvevan.Services;

using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Popups;

using System.Data;
using System.Text.Json;

namespace Pelvevan.Blazor.Editor.Components.Solution.BusinessEntityComp.DashboardTab
{
    public class DashboardTabComponent : PelvevanSolutionComponentBase
    { 
        /// <summary>
        /// Holds only the layouts for BSE. It is rebuilt in OnParametersSet and after a delete,
        /// never patched in place.
        /// </summary>
        private List<GridLayoutModel> gridLayoutList = new List<GridLayoutModel>();
        /// <summary>
        /// Holds a separate object made by a JSON round trip, not the instance stored in the
        /// solution configuration. Null means the "Select Dashboard" placeholder is shown.
        /// </summary>
        private GridLayoutModel? selectedGridLayout = null;
        /// <summary>
        /// Built from Uri with "//" collapsed to "/", so "/a//b" becomes "/a/b". Replace works on
        /// non-overlapping pairs, so "///" becomes "//".
        /// </summary>
        private string returnUrl = "";

		[Parameter]
        public string Uri { get; set; }

        [Parameter]
        public  Pelvevan.Models.EditModel.BusinessEntity.BusinessEntityEditModel BSE { get; set; }

        /// <summary>
        /// The render tree is written by hand. Sequence numbers are fixed literals, so the diff can
        /// match elements across renders. The loop body reuses the same numbers (16 to 27) on every
        /// row, as Blazor expects for loops.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "dashboard-content");

            // dashboard list
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "dashboard-list");
            builder.OpenElement(4, "table");
            builder.AddAttribute(5, "class", "table table-hover");

            builder.OpenElement(6, "thead");
            builder.OpenElement(7, "tr");
            builder.AddMarkupContent(8, "<th width=\"90%\">\n                        Name\n                    </th>\n                    ");
            builder.OpenElement(9, "th");
            builder.OpenElement(10, "button");
            builder.AddAttribute(11, "class", "btn btn-sm ");
            // The header button starts a new dashboard rather than acting on any row.
            builder.AddAttribute(12, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, NewDashboard));
            builder.AddMarkupContent(13, "<i class=\"fas fa-plus text-success\"></i>");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(15, "tbody");
            foreach (var grid in gridLayoutList)
            {
                builder.OpenElement(16, "tr");
                // Each foreach iteration has its own grid variable, so every row's lambda selects
                // its own layout.
                builder.AddAttribute(17, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DashboardSelected(grid)));
                builder.AddAttribute(18, "style", "cursor:pointer");
                builder.OpenElement(19, "td");
                builder.AddContent(20, grid.LayoutName);
                builder.CloseElement();
                builder.OpenElement(22, "td");
                builder.OpenElement(23, "button");
                builder.AddAttribute(24, "class", "btn btn-sm");
                builder.AddAttribute(25, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteDashboard(grid)));
                // Stopping propagation keeps a click on the trash button from also firing the
                // row's onclick and selecting the row being deleted.
                builder.AddEventStopPropagationAttribute(26, "onclick", true);
                builder.AddMarkupContent(27, "<i class=\"fas fa-trash text-danger\"></i>");
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();

            // dashboard preview
            builder.OpenElement(29, "div");
            builder.AddAttribute(30, "class", "dashboard-preview");
            if (selectedGridLayout != null)
            {
                builder.OpenElement(31, "div");
                builder.AddAttribute(32, "class", "d-flex mb-2");
                builder.OpenElement(33, "button");
                builder.AddAttribute(34, "class", "btn btn-success btn-sm ms-auto");
                builder.AddAttribute(35, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, EditDashboardClicked));
                builder.AddContent(36, "Edit");
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(38, "div");
                builder.AddAttribute(39, "class", "preview-container");
                builder.OpenComponent<BusinessEntityGridEditorComponent>(40);
                builder.AddComponentParameter(41, "GridLayout", selectedGridLayout);
                builder.AddComponentParameter(42, "IsViewMode", true);
                // A fresh GridEditState is built from the selected layout on every render of the
                // preview.
                builder.AddComponentParameter(43, "GridEditState", new GridEditState(selectedGridLayout));
                builder.CloseComponent();
                builder.CloseElement();
            }
            else
            {
                builder.AddMarkupContent(44, "<div style=\"font-size:larger; font-weight:800;padding:1rem;\">\n                Select Dashboard\n            </div>");
            }
            builder.CloseElement();

            builder.CloseElement();
        }

        /// <summary>
        /// Runs on first render and whenever the parent passes parameters, so any earlier selection
        /// is dropped. BSE must be non-null, because its Name filters the layouts.
        /// </summary>
        protected override void OnParametersSet()
        {
            gridLayoutList = new List<GridLayoutModel>();
            selectedGridLayout = null;
            var solutionConfig = solutionService.GetSolutionConfigurations(Solution);
            gridLayoutList = solutionConfig.BusinessEntityGridLayouts.Where(d => d.BusinessEntity == BSE.Name).ToList();
            // A null Uri becomes an empty returnUrl.
            returnUrl = (Uri??"").Replace("//", "/");
        }

        private void DashboardSelected(GridLayoutModel layout)
        {
            // TypeNameHandling.Objects writes type names, so derived types inside the layout come
            // back as the same types. The serialize and deserialize pair on the next lines yields
            // an independent deep copy. Null members are omitted and stay at their defaults after
            // deserializing.
            JsonSerializerSettings _serializationSettings = new JsonSerializerSettings
            {
                TypeNameHandling = TypeNameHandling.Objects,
                Formatting = Formatting.Indented,
                ContractResolver = new CamelCasePropertyNamesContractResolver(),
                NullValueHandling = NullValueHandling.Ignore,
            };
            var serializedGridLayout = Newtonsoft.Json.JsonConvert.SerializeObject(layout, typeof(GridLayoutModel), _serializationSettings);

            selectedGridLayout = Newtonsoft.Json.JsonConvert.DeserializeObject<GridLayoutModel>(serializedGridLayout, _serializationSettings);

        }

        private void EditDashboardClicked()
        {
            // selectedGridLayout is non-null here, because the Edit button is rendered only when a
            // layout is selected.
            navManager.NavigateTo($"/Editor/{Solution.Configuration.ID}/BusinessDashboard/{selectedGridLayout.Id}?returnurl={returnUrl}", false);
        }

        private void NewDashboard()
        {

            var solutionConfig = solutionService.GetSolutionConfigurations(Solution);
            var existing = solutionConfig.BusinessEntityGridLayouts;
            var _id = "";
            // New GUIDs are drawn until one matches no Id among all the solution's layouts, not
            // only this entity's. Nothing is saved here; the editor route receives the new id and
            // BSE.Name.
            while (true) {
                _id = Guid.NewGuid().ToString();
                if (!existing.Any(d => d.Id == _id))
                    break;
            }

            navManager.NavigateTo($"/Editor/{Solution.Configuration.ID}/BusinessDashboard/{_id}/{BSE.Name}?returnurl={returnUrl}", false);
        }
        private async Task DeleteDashboard(GridLayoutModel grid)
        {
            // The delete runs only when the dialog returns true.
            var result = await dialogService.ConfirmAsync($"Are you sure you want to delete {grid.LayoutName}?", "Delete Dashboard");
            if (result)
            {
                var solutionConfig = solutionService.GetSolutionConfigurations(Solution);
                var toDelete = solutionConfig.BusinessEntityGridLayouts.FirstOrDefault(g => g.Id == grid.Id);

                if (toDelete != null)
                {
                    // remove and notify UI
                    solutionConfig.BusinessEntityGridLayouts.Remove(toDelete);
                }

                // persist and refresh local list
                solutionService.SaveSolutionConfigurations(Solution, null);
                // The selection is cleared even if a different layout was being previewed.
                selectedGridLayout = null;
                gridLayoutList = solutionConfig.BusinessEntityGridLayouts.Where(d => d.BusinessEntity == BSE.Name).ToList();
                // The method resumes after an awaited dialog, so the re-render is requested
                // through InvokeAsync.
                await InvokeAsync(() => StateHasChanged());
            }
        }


        /// <summary>
        /// The confirm dialog, navigation and solution configuration all come from these injected
        /// services.
        /// </summary>
        [Inject] private SfDialogService dialogService { get; set; }
        [Inject] private NavigationManager navManager { get; set; }
        [Inject] private ISolutionService solutionService { get; set; }
    }

}
