/*
 * Supplies the page's state and lifecycle. On each parameter change, the SolutionId is checked as
 * a Guid and Solution is loaded from the solution service. A one-time handler on the app's reload
 * event is registered, and the matching configuration edit model is then fetched on a background
 * task, which asks for a re-render when done. After the first render, TabName selects a tab; later
 * tab changes rewrite the URL. Dispose removes the reload handler.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Pelvevan.Blazor.Editor.Components.Shared;
using Pelvevan.Blazor.Editor.Components.Solution.Diagnostics;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Blazor.ExtendedServices;
using Pelvevan.Services;
using Pelvevan.Services.EditorServices;
using Pelvevan.Models;
using Pelvevan.Models.EditModel.Solution;
using Syncfusion.Blazor.Navigations;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using PelvevanSolution = Pelvevan.Application.PelvevanSolution;
#nullable enable
namespace Pelvevan.Blazor.Editor.Components.Pages
{
    public partial class DiagnosticsPage : PelvevanSolutionComponentBase, IDisposable
    {
        private string error;
        private List<SASolutionEditModel> solutions;
        private SASolutionEditModel solution;
        /// <summary>
        /// Filled by the component reference capture. It is null until the tab strip has rendered
        /// once, and stays null when the error alert is shown instead.
        /// </summary>
        SfTab? tabs;
        private bool tabIsSelected = false;

        /// <summary>
        /// Keeps repeated parameter changes from adding the reload handler again. It also tells
        /// Dispose whether there is a handler to remove.
        /// </summary>
        private bool applicationReloadSubscribed = false;

        [Parameter]
        public string SolutionId { get; set; }

        [Parameter]
        public string TabName { get; set; }

        [Inject] private IConfigurationEditService ceService { get; set; }
        [Inject] private IEditorAppState appState { get; set; }
        [Inject] private IPelvevanJsHandler jsHandler { get; set; }
        [Inject] private ISolutionService solutionService { get; set; }
        
        /// <summary>
        /// Runs only on the first render, the earliest point at which tabs can be set. An unknown
        /// TabName leaves the default tab selected.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                if (TabName != null)
                {
                    TabItem? tab = tabs?.GetTabItemById(TabName);
                    if (tab is not null)
                    {
                        tabs!.SelectedItem = tab.TabIndex;
                    }
                }
            }
        }

        protected override async Task OnParametersSetAsync()
        {
            // An id such as "abc" fails TryParse and only sets error. Nothing is loaded or
            // subscribed in that case.
            if (SolutionId != null && Guid.TryParse(SolutionId, out Guid _))
            {
                Solution = this.solutionService.GetSolutionById(SolutionId);
                if (!this.applicationReloadSubscribed)
                {
                    this.appState.OnApplicationReload += OnApplicationReload;
                    this.applicationReloadSubscribed = true;
                }

                if (Solution is null)
                {
                    error = "solution not found!";
                }

                // Fetches configurations on a thread-pool thread. StateHasChanged must therefore
                // go through InvokeAsync to run on the renderer's context.
                await Task.Run(() =>
                {
                    solutions = ceService.GetSolutionConfigurations(false);
                    if (solutions != null && Solution is not null)
                    {
                        solution = solutions.FirstOrDefault(x => x.SolutionID == Solution.Configuration.ID);
                        InvokeAsync(StateHasChanged);
                    }
                });
            }
            else
            {
                error = "solutionIdNotValid";
            }
        }

        private async Task TabSelect(Syncfusion.Blazor.Navigations.SelectEventArgs arg)
        {
            // For example, with SelectedIndex 1 the URL becomes
            // /Editor/{SolutionId}/Diagnostics/NullReference.
            TabItem? tab = tabs?.GetTabItemByIndex(arg.SelectedIndex);
            if (tab is not null)
            {
                await this.jsHandler.UpdateUrl("/Editor/" + SolutionId + "/Diagnostics/" + tab.ID, true);
            }
        }
        public void DisableSwiping(Syncfusion.Blazor.Navigations.SelectingEventArgs args)
        {
            if (args.IsSwiped)
            {
                args.Cancel = true;
            }
        }

        /// <summary>
        /// Reloads only Solution, not the configuration edit model. InvokeAsync marshals the
        /// re-render because the event may fire outside the renderer's context.
        /// </summary>
        private void OnApplicationReload()
        {
            Solution = solutionService.GetSolutionById(SolutionId);
            InvokeAsync(StateHasChanged);
        }

        public void Dispose()
        {
            // Removing the handler stops the app state from keeping this disposed page alive and
            // calling into it.
            if (this.applicationReloadSubscribed)
            {
                this.appState.OnApplicationReload -= this.OnApplicationReload;
                this.applicationReloadSubscribed = false;
            }
        }
    }
}
#pragma warning restore 1591
