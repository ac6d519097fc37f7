/*
 * Finds pelvevan business entities that no controller references and lets the user delete them one
 * at a time. OnParametersSet loads the entity and controller lists on a background task.
 * UpdateOrphanSBEList then rebuilds the orphan list on the renderer's context before a render is
 * requested, and rebuilds it again after each successful delete. The result of each delete is
 * reported through toast notifications.
 */
using Microsoft.AspNetCore.Components;
using Pelvevan.Models.EditModel.Controller;
using Pelvevan.Models.EditModel.PelvevanBusinessEntity;
using Pelvevan.Services.EditorServices;
using Blazored.Toast.Services;

namespace Pelvevan.Blazor.Editor.Components.Solution.Diagnostics
{
    /// <summary>
    /// Lists pelvevan business entities that no controller references by name, with a delete button
    /// for each one.
    /// </summary>
    public class OrphanSBEComponent : PelvevanSolutionComponentBase
    {
        [Inject]
        private IToastService toastService { get; set; }
        [Inject]
        private IPelvevanControllerEditService controllerService { get; set; }
        [Inject]
        private IPelvevanBusinessEntityEditService sbeService { get; set; }

        /// <summary>
        /// Loaded once in OnParametersSet and reloaded after each successful delete.
        /// </summary>
        private List<PelvevanBusinessEntityEditModel> sbeList;

        /// <summary>
        /// Created by UpdateOrphanSBEList on its first call and afterwards cleared and refilled in
        /// place rather than replaced.
        /// </summary>
        private List<PelvevanBusinessEntityEditModel> orphanSbeList;
        /// <summary>
        /// Loaded once and not refreshed after a delete, so an orphan stays orphan until the
        /// component is created again.
        /// </summary>
        private List<BusinessControllerEditModel> controllerList;
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // The table appears once both source lists are set. orphanSbeList is filled on the
            // renderer's context after the background task loads them, just before the render request.
            if (sbeList != null && controllerList != null)
            {
                __builder.OpenElement(0, "div");
                __builder.AddAttribute(1, "class", "list-group pr-2 overflow-auto");
                __builder.AddAttribute(2, "style", "height: 95%; width:320px;");
                // While orphanSbeList is still null, only the empty outer div renders, with no
                // table and no spinner.
                if (orphanSbeList != null)
                {
                    __builder.OpenElement(3, "table");
                    __builder.AddAttribute(4, "class", "table table-sm table-hover table-valign-center custom-hoverable-table list-page table-borderless");
                    __builder.OpenElement(5, "tbody");
                    // This check and the Count == 0 check below are separate, but exactly one of
                    // them holds for any count.
                    if (orphanSbeList.Count > 0)
                    {
                        foreach (PelvevanBusinessEntityEditModel sbe in orphanSbeList)
                        {
                            __builder.OpenElement(6, "tr");
                            __builder.OpenElement(7, "td");
                            __builder.OpenElement(8, "div");
                            __builder.AddAttribute(9, "class", "border d-flex justify-content-between px-2 py-2");
                            __builder.OpenElement(10, "div");
                            __builder.AddAttribute(11, "class", "align-self-center");
                            __builder.AddContent(12, sbe.Name);
                            __builder.CloseElement();
                            __builder.AddMarkupContent(13, "\n                                        ");
                            __builder.OpenElement(14, "button");
                            __builder.AddAttribute(15, "type", "button");
                            // The lambda captures the foreach variable, which C# gives a fresh
                            // copy on each iteration, so every button deletes the entity of its
                            // own row.
                            __builder.AddAttribute(16, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, (() => DeleteOrphanSBE(sbe))));
                            __builder.AddAttribute(17, "class", "btn btn-danger");
                            __builder.AddContent(18, "Delete Orphan SBE");
                            __builder.CloseElement();
                            __builder.CloseElement();
                            __builder.CloseElement();
                            __builder.CloseElement();
                        }
                    }
                    if (orphanSbeList.Count == 0)
                    {
                        __builder.AddMarkupContent(19, "<tr><td><div class=\"border d-flex justify-content-between px-2 py-2\"><div class=\"align-self-center\">\n                                        No orphan SBE found.\n                                    </div></div></td></tr>");
                    }
                    __builder.CloseElement();
                    __builder.CloseElement();
                }
                __builder.CloseElement();
            }
            else
            {
                __builder.OpenElement(20, "div");
                __builder.AddAttribute(21, "class", "w-100 d-flex align-items-center justify-content-center radial-background");
                __builder.AddAttribute(22, "style", "height: 89vh;");
                __builder.OpenElement(23, "div");
                __builder.AddAttribute(24, "class", "position-relative text-nowrap");
                __builder.OpenComponent<Syncfusion.Blazor.Spinner.SfSpinner>(25);
                __builder.AddComponentParameter(26, "Label", "Gathering Information...");
                __builder.AddComponentParameter(27, "Visible", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                __builder.CloseComponent();
                __builder.CloseElement();
                __builder.CloseElement();
            }
        }

        /// <summary>
        /// Each parameter set starts a new background task but loads only the lists that are still
        /// null.
        /// </summary>
        protected override void OnParametersSet()
        {
            Task.Run(() =>
            {
                if (sbeList == null)
                {
                    sbeList = sbeService.GetList(Solution.Configuration.ID);
                }
                if (controllerList == null)
                {
                    controllerList = controllerService.GetControllersList(Solution);
                }

                // The orphan list is rebuilt inside InvokeAsync so that it changes on the
                // renderer's context and not while BuildRenderTree is enumerating it.
                this.InvokeAsync(() =>
                {
                    UpdateOrphanSBEList();
                    this.StateHasChanged();
                });
            });
        }

        /// <summary>
        /// Asks the service to delete by name. On success it shows the main message, reloads the
        /// entity list and rebuilds the orphans, and the button's EventCallback then re-renders. On
        /// failure it shows one error toast per error and leaves the lists as they were.
        /// </summary>
        private void DeleteOrphanSBE(PelvevanBusinessEntityEditModel sbe)
        {
            Pelvevan.Core.PelvevanActionResult result = sbeService.DeleteOrphanSbe(Solution, sbe.Name);
            if (result.Errors.Count == 0)
            {
                toastService.ShowSuccess(result.MainMessage);
                // CleanCache runs before GetList, so the reload happens after this solution's
                // cache is cleared.
                sbeService.CleanCache(Solution);
                sbeList = sbeService.GetList(Solution);
                UpdateOrphanSBEList();
            }
            else
            {
                foreach (Pelvevan.Core.Error error in result.Errors)
                {
                    toastService.ShowError(error.Message);
                }
            }

        }

        /// <summary>
        /// An entity is an orphan when no controller's
        /// PelvevanBusinessEntities.PelvevanBusinessEntity.Name equals its name. For entities "A"
        /// and "B", with one controller referencing "A" and one having null
        /// PelvevanBusinessEntities, the list becomes ["B"]. A missing level yields null through
        /// the null-conditionals, and null equals an entity whose Name is also null.
        /// </summary>
        private void UpdateOrphanSBEList()
        {
            if (orphanSbeList == null) orphanSbeList = new List<PelvevanBusinessEntityEditModel> { };

            // When either source list is null the existing contents are kept, which is an empty
            // list on the first call.
            if (sbeList != null && controllerList != null)
            {
                orphanSbeList.Clear();

                foreach (PelvevanBusinessEntityEditModel sbe in sbeList)
                {
                    if (!controllerList.Any(x => x.PelvevanBusinessEntities?.PelvevanBusinessEntity?.Name == sbe.Name))
                    {
                        orphanSbeList.Add(sbe);
                    }
                }
            }
        }
    }
}
