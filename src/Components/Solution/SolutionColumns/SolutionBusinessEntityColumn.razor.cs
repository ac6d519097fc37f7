/*
 * Renders a column of a solution's business entities, with a search box, a progress label and
 * spinner, and one card per entity. Each card has a link, an optional security indicator, its base
 * entity names and a Quick Editor link. OnParametersSetAsync first ensures this component is
 * subscribed to OnLoadProgress on the injected IBusinessEntityEditService, then loads the list on
 * a worker thread, then clears loadingText. During the load, OnLoadProgress writes a count into
 * loadingText and requests a render through the dispatcher. Dispose removes the handler, and
 * SearchBSEList applies the search text to entity names, method names and base entity names.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Pelvevan.Blazor.Editor.Components.Solution.BusinessEntityComp;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Services.EditorServices;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Spinner;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Pelvevan.Blazor.Editor.Components.Solution.SolutionColumns
{
    /// <summary>
    /// IDisposable lets the handler added to OnLoadProgress be removed when Blazor disposes the
    /// component.
    /// </summary>
    public class SolutionBusinessEntityColumn : PelvevanSolutionComponentBase, IDisposable
    {
        /// <summary>
        /// Null until loaded. Null keeps the spinner visible and hides the list container.
        /// </summary>
        public List<BusinessEntityEditModel> BussinessEntities { get; set; }
        [Inject]
        IBusinessEntityListEditService BelES { get; set; }
        [Inject]
        private IBusinessEntityEditService businessEES { get; set; }
        /// <summary>
        /// Records which service instance holds this component's handler, so the handler is removed
        /// from the same instance it was added to.
        /// </summary>
        private IBusinessEntityEditService? subscribedBusinessEES;
        private string filter = "";
        /// <summary>
        /// Starts non-empty so the label block shows on the first render. It is emptied after
        /// loading, which hides the block with d-none.
        /// </summary>
        private string loadingText = "Loading BusinessEntities...";

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "w-100 position-relative");

            __builder.OpenElement(2, "div");
            __builder.AddAttribute(3, "class", "p-1 font-weight-bold");
            __builder.AddAttribute(4, "style", "font-size: 15px;");
            __builder.OpenElement(5, "a");
            __builder.AddAttribute(6, "class", "text-decoration-none cursor-pointer");
            __builder.AddAttribute(7, "href", "Editor/" + Solution.Configuration.ID + "/BusinessEntities");
            __builder.AddContent(8, "Business Entities");
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(9, "\n    ");

            __builder.OpenElement(10, "div");
            __builder.AddAttribute(11, "class", "d-flex p-1 position-relative");
            __builder.AddAttribute(12, "title", "Search BaseEntities by name");
            __builder.OpenComponent<SfTextBox>(13);
            __builder.AddComponentParameter(14, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, (ChangeEventArgs x) => { filter = x.Value.ToString(); }));
            __builder.AddComponentParameter(15, "Value", filter);
            __builder.AddComponentParameter(16, "Placeholder", "Search");
            __builder.CloseComponent();
            __builder.AddMarkupContent(17, "\n        ");
            __builder.OpenElement(18, "button");
            __builder.AddAttribute(19, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { filter = ""; }));
            __builder.AddAttribute(20, "class", "btn btn-outline-secondary " + (filter.Length > 0 ? "visible" : "invisible"));
            __builder.AddAttribute(21, "title", "Clear search field");
            __builder.AddContent(22, "Clear");
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(23, "\n\n    ");

            __builder.OpenElement(24, "div");
            // The label block follows loadingText, while the spinner's Visible parameter below
            // follows whether BussinessEntities is loaded.
            __builder.AddAttribute(25, "class", "d-flex align-items-center justify-content-center position-relative " + (!string.IsNullOrEmpty(loadingText) ? "mt-2" : "d-none"));
            __builder.OpenComponent<SfSpinner>(26);
            __builder.AddComponentParameter(27, "Label", string.IsNullOrEmpty(loadingText) ? "" : loadingText);
            __builder.AddComponentParameter(28, "CssClass", "position-relative");
            __builder.AddComponentParameter(29, "Visible", BussinessEntities == null);
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.AddMarkupContent(30, "\n\n    ");

            __builder.OpenElement(31, "div");
            __builder.AddAttribute(32, "class", "list-group position-absolute overflow-auto w-100  " + (BussinessEntities == null ? "d-none" : "") + " solution-column-absolute-container");
            // The empty-list card appears only when the loaded list is null or empty. A filter
            // with no matches leaves the container empty.
            if (BussinessEntities != null && BussinessEntities.Count > 0)
            {
                foreach (var c in SearchBSEList())
                {
                    __builder.OpenElement(33, "div");
                    __builder.AddAttribute(34, "class", " bg-light mt-1 p-1 mx-1 card position-relative");

                    __builder.OpenElement(35, "a");
                    __builder.AddAttribute(36, "class", "d-flex flex-column text-decoration-none");
                    __builder.AddAttribute(37, "style", "font-size: 15px;");
                    __builder.AddAttribute(38, "href", "Editor/" + Solution.Configuration.ID + "/BusinessEntities/" + c.Name);
                    __builder.OpenElement(39, "div");
                    __builder.AddAttribute(40, "class", "d-flex justify-content-between");
                    __builder.OpenElement(41, "div");
                    __builder.AddAttribute(42, "class", "align-self-center d-flex justify-content-between");
                    // The name row is 85px narrower than the card, which leaves room for the Quick
                    // Editor link positioned absolutely at right:2px.
                    __builder.AddAttribute(43, "style", "width: calc(100% - 85px);");
                    __builder.AddContent(44, c.Name);
                    __builder.AddMarkupContent(45, "\n                                ");
                    __builder.OpenElement(46, "div");
                    // When Security is null, the wrapper gets d-none and the indicator is not
                    // rendered.
                    __builder.AddAttribute(47, "class", (c.Security != null ? "" : "d-none") + " d-flex");
                    if (c.Security != null)
                    {
                        __builder.OpenComponent<BSESecurityIndicator>(48);
                        __builder.AddComponentParameter(49, "BSE", c);
                        __builder.AddComponentParameter(50, "Link", true);
                        __builder.CloseComponent();
                    }
                    __builder.CloseElement();
                    __builder.CloseElement();
                    __builder.CloseElement();
                    // The heading and list of base entity names appear only when the list has
                    // items.
                    if (c.BaseEntity != null && c.BaseEntity.Count > 0)
                    {
                        __builder.AddMarkupContent(51, "<small class=\"ml-3 text-dark\">\n                                Base Entities:\n                            </small>\n                            ");
                        __builder.OpenElement(52, "div");
                        __builder.AddAttribute(53, "class", "ml-3 d-flex flex-column");
                        foreach (var baseEntity in c.BaseEntity)
                        {
                            __builder.OpenElement(54, "small");
                            __builder.AddAttribute(55, "class", "textdecoration-none ml-3 text-dark");
                            __builder.AddContent(56, "- ");
                            __builder.AddContent(57, baseEntity.Name);
                            __builder.CloseElement();
                        }
                        __builder.CloseElement();
                    }
                    __builder.CloseElement();
                    __builder.AddMarkupContent(58, "\n                    ");

                    __builder.OpenElement(59, "div");
                    __builder.AddAttribute(60, "class", "position-absolute");
                    __builder.AddAttribute(61, "style", "right:2px;");
                    // A sibling of the card link rather than a child of it. For entity "Order" and
                    // ID 7, it points to Editor/7/BusinessEntities/Order/QuickEditor.
                    __builder.OpenElement(62, "a");
                    __builder.AddAttribute(63, "class", "btn btn-primary textdecoration-none");
                    __builder.AddAttribute(64, "href", "Editor/" + Solution.Configuration.ID + "/BusinessEntities/" + c.Name + "/QuickEditor");
                    __builder.AddContent(65, "Quick Editor");
                    __builder.CloseElement();
                    __builder.CloseElement();

                    __builder.CloseElement();
                }
            }
            else
            {
                __builder.AddMarkupContent(66, "<div class=\"card bg-light mt-1 p-1 mx-1\">\n                No BusinessEntities found!\n            </div>");
            }
            __builder.CloseElement();

            __builder.CloseElement();
        }

        protected override async Task OnParametersSetAsync()
        {
            // Subscribing before the load means any progress events raised while the list loads
            // reach OnLoadProgress.
            UpdateProgressSubscription();
            await GetBusinessEntities();
            // Clears the label after loading. On later parameter sets the label stays empty unless
            // a progress event sets it again.
            await InvokeAsync(() =>
            {
                loadingText = string.Empty;
                StateHasChanged();
            });
        }

        private void UpdateProgressSubscription()
        {
            // OnParametersSetAsync runs on every parameter set. Without this check, the same
            // handler would be added again each time and would then fire once per subscription.
            if (ReferenceEquals(subscribedBusinessEES, businessEES))
                return;

            // Detaches from the previously tracked instance before switching to the current one.
            if (subscribedBusinessEES is not null)
            {
                subscribedBusinessEES.OnLoadProgress -= OnLoadProgress;
            }

            subscribedBusinessEES = businessEES;

            if (subscribedBusinessEES is not null)
            {
                subscribedBusinessEES.OnLoadProgress += OnLoadProgress;
            }
        }

        /// <summary>
        /// May be called from the thread running the load, so it only sets the text and hands the
        /// render to the dispatcher.
        /// </summary>
        private void OnLoadProgress(int total, int countDone)
        {
            // With total 40 and countDone 10, the label reads "10 of 40 is Done".
            loadingText = $"{countDone} of {total} is Done";
            // The task is discarded so the caller raising the event does not wait for the render.
            _ = InvokeAsync(StateHasChanged);
        }

        public void Dispose()
        {
            if (subscribedBusinessEES is not null)
            {
                subscribedBusinessEES.OnLoadProgress -= OnLoadProgress;
                // Clearing the field makes a second Dispose call do nothing.
                subscribedBusinessEES = null;
            }
        }

        private async Task GetBusinessEntities()
        {
            // Both service calls are synchronous, so they run on a thread-pool thread; any
            // progress events raised during them arrive on that thread.
            await Task.Run(() =>
            {
                BussinessEntities = businessEES.GetList(Solution);
                var beList = BelES.GetList(Solution);
            });
            await InvokeAsync(StateHasChanged);
        }
        /// <summary>
        /// Returns a deferred LINQ query that the foreach in BuildRenderTree enumerates, so filter
        /// is read at render time.
        /// </summary>
        private IEnumerable<BusinessEntityEditModel> SearchBSEList()
        {
            // When any entity has both Methods and BaseEntity, an entity is kept if its name, any
            // method name or any base entity name contains the filter, ignoring case.
            if(BussinessEntities.Any(bse => bse.Methods != null && bse.BaseEntity != null))
            {
                var returnBSEList = BussinessEntities.Where(bse => (bse.Methods != null && bse.Methods.Method.Any(method => method.Name.ToLower().Contains(filter.ToLower())) || (bse.BaseEntity != null && bse.BaseEntity.Any(be => be.Name.ToLower().Contains(filter.ToLower())))) || bse.Name.ToLower().Contains(filter.ToLower()));
                return returnBSEList;
            }
            // Same predicate when any entity has a BaseEntity list. For example, filter "cust"
            // keeps an entity named "Invoice" whose base entities include "Customer".
            if(BussinessEntities.Any(bse => bse.BaseEntity != null))
            {
                var returnBSEList = BussinessEntities.Where(bse => (bse.Methods != null && bse.Methods.Method.Any(method => method.Name.ToLower().Contains(filter.ToLower())) || (bse.BaseEntity != null && bse.BaseEntity.Any(be => be.Name.ToLower().Contains(filter.ToLower())))) || bse.Name.ToLower().Contains(filter.ToLower()));
                return returnBSEList;
            }
            // Used when no entity has a BaseEntity list: only names are matched, and method names
            // are not searched.
            return BussinessEntities.Where(bse => bse.Name.ToLower().Contains(filter.ToLower()));
        }
    }
}
