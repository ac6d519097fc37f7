/*
 * Lists the lookups of the cascaded GController as a filterable table. Each row shows a lookup
 * name and the properties that use it. Clicking a row marks it selected and passes it to the
 * parent through SelectedLookup. Clicking a property link sets two flags on the shared editor app
 * state and rewrites the browser URL to the page address captured at initialization with the
 * property name appended. The filter text lives in FilterText, and every re-render recomputes the
 * visible rows from it.
 */
using System.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Blazor.Editor.Models;
using Pelvevan.Blazor.ExtendedServices;
using Pelvevan.Models.ViewModels;
using Syncfusion.Blazor.Inputs;

namespace Pelvevan.Blazor.Editor.Components.Solution.Controllers.CodeGeneratorComponents
{
    public class GLookupListComponent : PelvevanSolutionComponentBase
    {
        /// <summary>
        /// Holds the browser Href read once in OnInitializedAsync. It stays null until that call
        /// completes and does not follow later URL changes.
        /// </summary>
        private string baseUri;
        [CascadingParameter(Name = "GController")]
        public GController? GController { get; set; }

        [Parameter]
        public EventCallback<GLookup?> SelectedLookup { get; set; }

        /// <summary>
        /// Compared with == against each row to decide which one is highlighted.
        /// </summary>
        private GLookup SelectedGLookup { get; set; }

        public string FilterText { get; set; } = string.Empty;

        [Inject]
        NavigationManager NavManger { get; set; } = default;
        [Inject]
        IPelvevanJsHandler jsHandler { get; set; } = default;


        [Inject]
        IEditorAppState appState { get; set; } = default;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // When the controller has no lookup collection, nothing is rendered. An empty
            // collection renders a message instead.
            if (GController.Repository.Lookups != null)
            {
                if (GController.Repository.Lookups.Lookups.Count() > 0)
                {
                    builder.OpenElement(0, "div");
                    builder.AddAttribute(1, "class", "d-flex flex-column mt-2 ");
                    builder.OpenComponent<SfTextBox>(3);
                    builder.AddComponentParameter(4, "CssClass", "mb-2");
                    builder.AddComponentParameter(5, "Placeholder", "Filter Lookup");
                    // FilterText is written by two handlers, one on ValueChange and one on each
                    // input event, so the list can refilter while typing. Each callback targets
                    // this component, which triggers the re-render that applies the filter.
                    builder.AddComponentParameter(6, "ValueChange", EventCallback.Factory.Create<ChangedEventArgs>(this, x => FilterText = x.Value));
                    builder.AddComponentParameter(7, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, x => FilterText = x.Value.ToString()));
                    builder.CloseComponent();

                    builder.OpenElement(9, "div");
                    builder.AddAttribute(10, "class", "lookup-list");
                    builder.OpenElement(12, "table");
                    builder.AddAttribute(13, "class", "table table-sm");
                    builder.OpenElement(15, "tbody");

                    // The match is a case-insensitive substring test against the trimmed filter. A
                    // filter of " Cust " becomes "cust" and keeps "CustomerType". An empty or
                    // all-space filter keeps every lookup, because every string contains "".
                    var filteredLookups = GController.Repository.Lookups.Lookups
                        .Where(x => x.LookupName.ToLower().Contains(FilterText.Trim().ToLower()))
                        .ToList();

                    foreach (GLookup item in filteredLookups)
                    {
                        builder.OpenElement(17, "tr");
                        // The selected row gets the primary background with white text.
                        builder.AddAttribute(18, "class", "d-flex " + (item == SelectedGLookup ? "bg-primary text-white" : ""));
                        // Stopping propagation keeps a row click from bubbling to any ancestor
                        // click handlers.
                        builder.AddEventStopPropagationAttribute(19, "onclick", true);
                        // A C# foreach variable is fresh on each iteration, so every row's handler
                        // captures its own lookup.
                        builder.AddAttribute(20, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SelectLookup(item)));
                        builder.OpenElement(22, "td");
                        builder.AddAttribute(23, "width", "100%");
                        builder.OpenElement(25, "div");
                        builder.AddAttribute(26, "class", "d-flex justify-content-between");
                        builder.OpenElement(28, "span");
                        builder.AddContent(30, item.LookupName);
                        builder.CloseElement();
                        builder.OpenElement(32, "ul");
                        builder.AddAttribute(33, "class", "list-unstyled");

                        foreach (string prop in item.LinkedProperties)
                        {
                            builder.OpenElement(35, "li");
                            builder.AddMarkupContent(37, "<small>Used in:</small> ");
                            builder.OpenElement(38, "a");
                            // Links drop text-primary on the selected row so they stay readable on
                            // its primary background.
                            builder.AddAttribute(39, "class", "text-decoration-none " + (item == SelectedGLookup ? "" : "text-primary"));
                            // Without this, clicking a property link would also reach the row's
                            // handler and select the lookup.
                            builder.AddEventStopPropagationAttribute(40, "onclick", true);
                            builder.AddAttribute(41, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => NavigateToLinkedProperty(prop)));
                            builder.AddContent(43, prop);
                            builder.CloseElement();
                            builder.CloseElement();
                        }

                        builder.CloseElement();
                        builder.CloseElement();
                        builder.CloseElement();
                        builder.CloseElement();
                    }

                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                }
                else
                {
                    // Shown only when the lookup collection exists but contains no items.
                    builder.AddMarkupContent(44, "<div class=\"d-flex flex-column mt-2 \">This controller doesn't have any lookup</div>");
                }
            }
        }

        protected override async Task OnInitializedAsync()
        {
            // This runs once per component instance, and the result is the base for every
            // linked-property URL.
            BrowserLocation currentUri = await jsHandler.GetLocation();

            baseUri = currentUri.Href;
        }



        /// <summary>
        /// The local selection is stored before the parent is notified, so the highlight moves on
        /// the next render even if the parent does nothing.
        /// </summary>
        private async Task SelectLookup(GLookup gLookup)
        {
            SelectedGLookup = gLookup;
            await SelectedLookup.InvokeAsync(gLookup);
        }

        /// <summary>
        /// The app-state flags are raised before the URL changes. If baseUri ends in ".../Orders"
        /// and the property is "Total", the new URL ends in ".../Orders/Total".
        /// </summary>
        private async Task NavigateToLinkedProperty(string propertyName)
        {
            appState.InvokeGModelAccordionSelected(true);
            appState.InvokeGPropertyTabSelected(true);
            await jsHandler.UpdateUrl($"{baseUri}/{propertyName}",true);
        }

    }
}
