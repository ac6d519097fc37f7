/*
 * Finds name mismatches across three lists of the current solution: business entities with no base
 * entity of the same name, and controllers with no business entity of the same name.
 * OnParametersSet loads the lists and computes both mismatch lists on a background task, then asks
 * for a re-render. BuildRenderTree shows a spinner until all three source lists are set, then two
 * bordered tables. Matching uses exact, case-sensitive Name equality.
 */
using Microsoft.AspNetCore.Components;
using Pelvevan.Blazor.Editor.Components.Solution.BaseEntityComp;
using Pelvevan.Models.EditModel;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Models.EditModel.Controller;
using Pelvevan.Services.EditorServices;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Inputs;

namespace Pelvevan.Blazor.Editor.Components.Solution.Diagnostics
{
    public class NullReference : PelvevanSolutionComponentBase
    {
        /// <summary>
        /// The base entity, business entity and controller lists are each loaded once.
        /// BuildRenderTree keeps showing the spinner until all three are set.
        /// </summary>
        private List<BaseEntityEditModel> beList;
        private List<BusinessEntityEditModel> bseList;
        private List<BusinessControllerEditModel> controllerList;
        /// <summary>
        /// Hold the mismatch results, each computed right after its source lists. A null or empty
        /// list is rendered as a single message row.
        /// </summary>
        private List<BusinessEntityEditModel>? nullBSEList;
        private List<BusinessControllerEditModel>? nullControllerList;
        [Inject]
        private IPelvevanControllerEditService controllerService { get; set; }
        [Inject]
        private IBaseEntityEditService beService { get; set; }
        [Inject]
        private IBusinessEntityEditService bseService { get; set; }

        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // The spinner branch depends only on the three source lists; the mismatch lists are
            // checked separately inside each table.
            if (bseList != null && beList != null && controllerList != null)
            {
                __builder.OpenElement(0, "div");
                __builder.AddAttribute(1, "class", "list-group pr-2 overflow-auto");
                __builder.AddAttribute(2, "style", "height: 95%; width:320px;");
                __builder.OpenElement(3, "div");
                __builder.AddAttribute(4, "class", "border p-2 rounded-lg");
                __builder.AddMarkupContent(5, "<label> Business Entities that do not have BaseEntitiy </label>\n                ");
                __builder.OpenElement(6, "table");
                __builder.AddAttribute(7, "class", "table table-sm table-hover table-valign-center custom-hoverable-table list-page table-borderless");
                __builder.OpenElement(8, "tbody");
                // A null list and an empty one are treated alike, and both produce the single "not
                // found" row.
                if (nullBSEList != null && nullBSEList.Count > 0)
                {
                    foreach (BusinessEntityEditModel d in nullBSEList)
                    {
                        __builder.OpenElement(9, "tr");
                        __builder.OpenElement(10, "td");
                        __builder.OpenElement(11, "div");
                        __builder.AddAttribute(12, "class", "border d-flex justify-content-between px-2 py-2");
                        __builder.OpenElement(13, "div");
                        __builder.AddAttribute(14, "class", "align-self-center");
                        __builder.AddContent(15, d.Name);
                        __builder.CloseElement();
                        __builder.AddMarkupContent(16, "\n                                            ");
                        __builder.OpenElement(17, "a");
                        __builder.AddAttribute(18, "class", "btn btn-primary");
                        // The link target depends only on the configuration ID, so every row leads
                        // to the same base-entity creation page and carries no business entity
                        // name.
                        __builder.AddAttribute(19, "href", "/Editor/" + base.Solution.Configuration.ID + "/BaseEntity/New");
                        __builder.AddContent(20, " Create BaseEntity ");
                        __builder.CloseElement();
                        __builder.CloseElement();
                        __builder.CloseElement();
                        __builder.CloseElement();
                    }
                }
                else
                {
                    __builder.AddMarkupContent(21, "<tr><td><div class=\"border d-flex justify-content-between px-2 py-2\"><div class=\"align-self-center\">\n                                            No null refrence for BusinessEntities found.\n                                        </div></div></td></tr>");
                }
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.AddMarkupContent(22, "\n        ");
                __builder.OpenElement(23, "div");
                __builder.AddAttribute(24, "class", "border mt-2 p-2 rounded-lg");
                __builder.AddMarkupContent(25, "<label> Business Controllers that do not have BusinessEntity </label>\n                ");
                __builder.OpenElement(26, "table");
                __builder.AddAttribute(27, "class", "table table-sm table-hover table-valign-center custom-hoverable-table list-page table-borderless");
                __builder.OpenElement(28, "tbody");
                if (nullControllerList != null && nullControllerList.Count > 0)
                {
                    // Each row shows one controller name next to a button wired to
                    // CreateBusinessEntity.
                    foreach (BusinessControllerEditModel g in nullControllerList)
                    {
                        __builder.OpenElement(29, "tr");
                        __builder.OpenElement(30, "td");
                        __builder.OpenElement(31, "div");
                        __builder.AddAttribute(32, "class", "border d-flex justify-content-between px-2 py-2");
                        __builder.OpenElement(33, "div");
                        __builder.AddAttribute(34, "class", "align-self-center");
                        __builder.AddContent(35, g.Name);
                        __builder.CloseElement();
                        __builder.AddMarkupContent(36, "\n                                            ");
                        __builder.OpenElement(37, "button");
                        __builder.AddAttribute(38, "type", "button");
                        __builder.AddAttribute(39, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, (() => CreateBusinessEntity())));
                        __builder.AddAttribute(40, "class", "btn btn-primary");
                        __builder.AddContent(41, "Create BaseEntity");
                        __builder.CloseElement();
                        __builder.CloseElement();
                        __builder.CloseElement();
                        __builder.CloseElement();
                    }
                }
                else
                {
                    __builder.AddMarkupContent(42, "<tr><td><div class=\"border d-flex justify-content-between px-2 py-2\"><div class=\"align-self-center\">\n                                            No null refrence for BusinessControllers found.\n                                        </div></div></td></tr>");
                }
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
            }
            else
            {
                __builder.OpenElement(43, "div");
                __builder.AddAttribute(44, "class", "w-100 d-flex align-items-center justify-content-center radial-background");
                __builder.AddAttribute(45, "style", "height: 89vh;");
                __builder.OpenElement(46, "div");
                __builder.AddAttribute(47, "class", "position-relative text-nowrap");
                __builder.OpenComponent<Syncfusion.Blazor.Spinner.SfSpinner>(48);
                __builder.AddComponentParameter(49, "Label", "Gathering Information...");
                __builder.AddComponentParameter(50, "Visible", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                __builder.CloseComponent();
                __builder.CloseElement();
                __builder.CloseElement();
            }
        }

        private void CreateBusinessEntity() {
            
        }

        /// <summary>
        /// The work runs on a thread-pool task, and StateHasChanged is queued through InvokeAsync
        /// so the render request reaches the renderer's context. Each block runs only while its
        /// list is null, so each component instance loads its lists once.
        /// </summary>
        protected override void OnParametersSet()
        {
            Task.Run(() =>
            {
                if (bseList == null)
                {
                    // beList and bseList are loaded together because nullBSEList compares the two.
                    beList = beService.GetBaseEntityList(Solution.Configuration.ID);
                    bseList = bseService.GetList(Solution.Configuration.ID);
                    // Keeps each business entity whose name matches no base entity name. With
                    // business entities "Order" and "Invoice" and one base entity "Order",
                    // nullBSEList holds only "Invoice".
                    nullBSEList = bseList.Where(bse => !beList.Any(be => be.Name == bse.Name)).ToList();
                }
                // This block comes second because nullControllerList compares against bseList,
                // which the first block sets when it is still null.
                if (controllerList == null)
                {
                    controllerList = controllerService.GetControllersList(Solution);
                    // With controllers "Order" and "Customer" and business entities "Order" and
                    // "Invoice", nullControllerList holds only "Customer".
                    nullControllerList = controllerList.Where(controller => !bseList.Any(bse => bse.Name == controller.Name)).ToList();
                }
                this.InvokeAsync(this.StateHasChanged);
            });
        }
    }
}
