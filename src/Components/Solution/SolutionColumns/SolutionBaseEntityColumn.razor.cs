/*
 * Renders a column that lists a solution's base entities, with a case-insensitive name search, a
 * loading spinner and one link card per entity. Each time parameters are set, OnParametersSetAsync
 * calls GetBaseEntities. That method loads the list from the injected IBaseEntityEditService on a
 * worker thread, stores it in BaseEntities and requests a render. BuildRenderTree reads
 * BaseEntities and filter on every render. A null list means loading is still running, so the
 * spinner shows and the list container is hidden.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Pelvevan.Models.EditModel;
using Pelvevan.Services.EditorServices;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Spinner;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Pelvevan.Blazor.Editor.Components.Solution.SolutionColumns
{
    public class SolutionBaseEntityColumn : PelvevanSolutionComponentBase
    {
        /// <summary>
        /// Null until the first load finishes. The render tree treats null as loading and an empty
        /// list as nothing found.
        /// </summary>
        public List<BaseEntityEditModel> BaseEntities { get; set; }
        [Inject]
        private IBaseEntityEditService baseEES { get; set; }
        /// <summary>
        /// The empty string matches every name, because any string contains it, so nothing is
        /// filtered until the user types.
        /// </summary>
        private string filter = "";

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "w-100 position-relative");

            __builder.OpenElement(2, "div");
            __builder.AddAttribute(3, "class", "p-1 font-weight-bold");
            __builder.AddAttribute(4, "style", "font-size: 15px;");
            __builder.OpenElement(5, "a");
            __builder.AddAttribute(6, "class", "text-decoration-none cursor-pointer");
            // Relative link built from the configuration ID; for example, ID 7 gives
            // Editor/7/BaseEntities.
            __builder.AddAttribute(7, "href", "Editor/" + Solution.Configuration.ID + "/BaseEntities");
            __builder.AddContent(8, "Base Entities");
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(9, "\n\n    ");

            __builder.OpenElement(10, "div");
            __builder.AddAttribute(11, "class", "d-flex p-1 position-relative");
            __builder.AddAttribute(12, "title", "Search BaseEntities by name");
            __builder.OpenComponent<SfTextBox>(13);
            // Updates filter on each keystroke. Because the callback is created with this as
            // receiver, Blazor re-renders the component after the handler runs, and that render
            // applies the filter again.
            __builder.AddComponentParameter(14, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, (ChangeEventArgs x) => { filter = x.Value.ToString(); }));
            __builder.AddComponentParameter(15, "Value", filter);
            __builder.AddComponentParameter(16, "Placeholder", "Search by name");
            __builder.CloseComponent();
            __builder.AddMarkupContent(17, "\n        ");
            __builder.OpenElement(18, "button");
            __builder.AddAttribute(19, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { filter = ""; }));
            // The invisible class hides the clear button but keeps its space, so the row layout
            // does not shift once text is typed.
            __builder.AddAttribute(20, "class", "btn btn-outline-secondary " + (filter.Length > 0 ? "visible" : "invisible"));
            __builder.AddAttribute(21, "title", "Clear search field");
            __builder.AddContent(22, "Clear");
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(23, "\n\n    ");

            __builder.OpenElement(24, "div");
            // The spinner block is shown only while BaseEntities is null; Label and Visible below
            // use the same null check.
            __builder.AddAttribute(25, "class", "d-flex align-items-center justify-content-center position-relative " + (BaseEntities == null ? "mt-2" : "d-none"));
            __builder.OpenComponent<SfSpinner>(26);
            __builder.AddComponentParameter(27, "Label", BaseEntities == null ? "Loading BaseEntities..." : "");
            __builder.AddComponentParameter(28, "CssClass", "position-relative");
            __builder.AddComponentParameter(29, "Visible", BaseEntities == null);
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.AddMarkupContent(30, "\n\n    ");

            __builder.OpenElement(31, "div");
            // The container stays in the tree but is hidden while loading, so the empty-list card
            // from the else branch is not seen before data arrives.
            __builder.AddAttribute(32, "class", "list-group position-absolute overflow-auto w-100 " + (BaseEntities == null ? "d-none" : "") + " solution-column-absolute-container");
            // The empty-list card appears only when the loaded list has no items. If items exist
            // but none match the filter, the container is left empty.
            if (BaseEntities != null && BaseEntities.Count > 0)
            {
                // Case-insensitive substring match on Name: with filter "ord", an entity named
                // "Orders" is kept. Sequence numbers inside the loop are fixed, so every card
                // reuses the same numbers and Blazor's diff matches cards by position.
                foreach (var c in BaseEntities.Where(x => x.Name.ToLower().Contains(filter.ToLower())))
                {
                    __builder.OpenElement(33, "a");
                    __builder.AddAttribute(34, "href", "Editor/" + Solution.Configuration.ID + "/BaseEntities/" + c.Name);
                    __builder.AddAttribute(35, "class", "text-decoration-none");
                    __builder.OpenElement(36, "div");
                    __builder.AddAttribute(37, "class", " bg-light mt-1 p-1 mx-1 card");
                    __builder.OpenElement(38, "div");
                    __builder.AddAttribute(39, "class", "d-flex flex-column");
                    __builder.AddAttribute(40, "style", "font-size: 15px;");

                    __builder.OpenElement(41, "div");
                    __builder.AddAttribute(42, "class", "d-flex justify-content-between");
                    __builder.AddContent(43, c.Name);
                    // When Domain has both sources, the card shows both the OleDB table name and
                    // the OData resource name. When Domain is null, it shows only the entity name.
                    if (c.Domain != null && c.Domain.OleDB != null)
                    {
                        __builder.OpenElement(44, "small");
                        __builder.AddAttribute(45, "class", "font-italic text-dark align-self-center");
                        __builder.AddAttribute(46, "title", c.Name + " table name");
                        __builder.AddContent(47, "(" + c.Domain.OleDB.DataTableName + ")");
                        __builder.CloseElement();
                    }
                    if (c.Domain != null && c.Domain.OData != null)
                    {
                        __builder.OpenElement(48, "small");
                        __builder.AddAttribute(49, "class", "font-italic text-dark align-self-center");
                        __builder.AddAttribute(50, "title", c.Name + " OData resource name");
                        __builder.AddContent(51, "(" + c.Domain.OData.ResourceName + ")");
                        __builder.CloseElement();
                    }
                    __builder.CloseElement();
                    __builder.AddMarkupContent(52, "\n                            ");

                    __builder.OpenElement(53, "div");
                    if (c.Domain != null && c.Domain.OleDB != null)
                    {
                        __builder.OpenElement(54, "small");
                        __builder.AddAttribute(55, "class", "font-italic text-dark");
                        __builder.AddAttribute(56, "title", c.Name + " OleDB Identifier");
                        __builder.AddMarkupContent(57, "\n                                       OleDB: ");
                        __builder.AddContent(58, c.Domain.OleDB.OleDBIdentifier);
                        __builder.CloseElement();
                    }
                    if (c.Domain != null && c.Domain.OData != null)
                    {
                        __builder.OpenElement(59, "small");
                        __builder.AddAttribute(60, "class", "font-italic text-dark align-self-center");
                        __builder.AddAttribute(61, "title", c.Name + " OData resource name");
                        __builder.AddMarkupContent(62, "\n                                        OData: ");
                        __builder.AddContent(63, c.Domain.OData.Identifier);
                        __builder.CloseElement();
                    }
                    __builder.CloseElement();

                    __builder.CloseElement();
                    __builder.CloseElement();
                    __builder.CloseElement();
                }
            }
            else
            {
                __builder.AddMarkupContent(64, "<div class=\"card bg-light mt-1 p-1 mx-1\">\n                No BaseEntities found!\n            </div>");
            }
            __builder.CloseElement();

            __builder.CloseElement();
        }

        /// <summary>
        /// Reloads the whole list each time parameters are set, not only on the first render.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            await GetBaseEntities();
        }

        private async Task GetBaseEntities()
        {
            // GetBaseEntityList is synchronous, so it runs on a thread-pool thread to keep the
            // renderer free while it works.
            await Task.Run(() =>
            {
                BaseEntities = baseEES.GetBaseEntityList(Solution);
            });
            // InvokeAsync moves the render back onto the component's dispatcher, because the
            // assignment above happened on another thread.
            await InvokeAsync(StateHasChanged);
        }
    }
}
