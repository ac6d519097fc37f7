/*
 * Loads a solution and its building edit model, then renders the building's index buttons inside
 * an error boundary. OnParametersSetAsync subscribes once to the app-state reload event and runs
 * LoadBuilding off the render thread. LoadBuilding resolves Solution by SolutionId and takes
 * BuildingEditModel from the solution configuration, but only while the model is still null.
 * BuildRenderTree cascades both objects to one IndexButtonComponent per button and builds the
 * container's CSS classes from the button type and position codes. The reload handler refreshes
 * Solution only, and Dispose removes the subscription.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Pelvevan.Application;
using Pelvevan.Blazor.Editor.Components.Solution.Buildings;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Blazor.ExtendedServices;
using Pelvevan.Services;
using Pelvevan.Services.EditorServices;

namespace Pelvevan.Blazor.Editor.Components.General
{
    public class IndexButtonsWrapper:PelvevanSolutionComponentBase, IDisposable
    {
        [Inject] IPelvevanJsHandler jsHandler { get; set; }
        [Inject] IEditorAppState appState { get; set; }
        [Inject] ISolutionService solutionService { get; set; }
        [Inject] IEditorService editorService { get; set; }

        /// <summary>
        /// Not a component parameter; LoadBuilding fills it only while it is null, so a model
        /// already held survives later parameter updates and reloads.
        /// </summary>
        public Pelvevan.Models.EditModel.Buildings.BuildingEditModel BuildingEditModel { get; set; }

        /// <summary>
        /// Used to look up the solution on every parameter update and reload; when it is null,
        /// LoadBuilding stops with an error message.
        /// </summary>
        [Parameter]
        public string SolutionId { get; set; }

        [Parameter]
        public RenderFragment ChildContent { get; set; }

        /// <summary>
        /// Set by LoadBuilding to the reason it stopped early; a later successful load does not
        /// reset it.
        /// </summary>
        string error = null;
        /// <summary>
        /// Guards the reload subscription so that repeated parameter updates attach the handler
        /// once and Dispose detaches only what was attached.
        /// </summary>
        bool applicationReloadSubscribed = false;


        /// <summary>
        /// The nesting is ErrorBoundary, then the BuildingEditModel cascade, then the Solution
        /// cascade, then the button markup, so a failure inside any index button stays within the
        /// boundary; nothing inside the cascades renders until BuildingEditModel is loaded.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ErrorBoundary>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(boundaryContent =>
            {
                boundaryContent.OpenComponent<CascadingValue<Pelvevan.Models.EditModel.Buildings.BuildingEditModel>>(2);
                boundaryContent.AddAttribute(3, "Name", "BuildingEditModel");
                boundaryContent.AddAttribute(4, "Value", BuildingEditModel);
                boundaryContent.AddAttribute(5, "ChildContent", (RenderFragment)(modelContent =>
                {
                    modelContent.OpenComponent<CascadingValue<PelvevanSolution>>(6);
                    modelContent.AddAttribute(7, "Name", "Solution");
                    modelContent.AddAttribute(8, "Value", Solution);
                    modelContent.AddAttribute(9, "ChildContent", (RenderFragment)(solutionContent =>
                    {
                        if (BuildingEditModel != null)
                        {
                            solutionContent.OpenElement(10, "div");
                            // For example, Type "Floating Menu" with Position "r" gives
                            // "floating-menu-container <defaults> d-flex flex-column
                            // justify-content-center ", and the inner div gets "inner right".
                            solutionContent.AddAttribute(11, "class", GetContainerType() + " " + BuildingEditModel.IndexButtons.DefaultCssClasses + " " + JustifyPosition() + " ");
                            solutionContent.OpenElement(12, "div");
                            solutionContent.AddAttribute(13, "class", "inner " + GetContainerPosition());

                            // The home button is emitted for every type except the floating menu,
                            // including unrecognised types.
                            if (BuildingEditModel.IndexButtons.Type != "Floating Menu")
                            {
                                solutionContent.OpenElement(14, "div");
                                solutionContent.AddAttribute(15, "class", "index-button main-index-button");
                                solutionContent.AddAttribute(16, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, NavigatetoHome));
                                // Suppresses the browser's default click handling, so the click
                                // acts only through NavigatetoHome.
                                solutionContent.AddEventPreventDefaultAttribute(17, "onclick", true);
                                solutionContent.AddMarkupContent(18, "<i class=\"edit fas fa-home\"></i>");
                                solutionContent.CloseElement();
                            }//end-if

                            // Each iteration reuses the same sequence numbers, as Blazor expects
                            // inside loops, and ChildNumber passes the button's zero-based
                            // position.
                            for (int c = 0; c < BuildingEditModel.IndexButtons.Buttons.Count; c++)
                            {
                                solutionContent.OpenComponent<IndexButtonComponent>(19);
                                solutionContent.AddAttribute(20, "ChildNumber", c);
                                solutionContent.AddAttribute(21, "BuildingEditModel", BuildingEditModel);
                                solutionContent.AddAttribute(22, "IndexButton", BuildingEditModel.IndexButtons.Buttons[c]);
                                solutionContent.CloseComponent();
                            }//end-loop

                            solutionContent.CloseElement();
                            solutionContent.CloseElement();
                        }//end-if
                    }));
                    modelContent.CloseComponent();
                }));
                boundaryContent.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(23, "\n");
            // Rendered after the error boundary closes, so this content sits outside both
            // cascading values and does not receive them.
            builder.AddContent(24, ChildContent);
        }//end func


        /// <summary>
        /// Runs through Task.Run, so it re-renders through InvokeAsync on the component's
        /// dispatcher. A missing app instance, a missing SolutionId or an unknown solution each set
        /// error and return without touching BuildingEditModel.
        /// </summary>
        private async Task LoadBuilding()
        {
            if (appState.AppInstance == null) { error= "Application instance is not initiated yet!"; return; }
            if (SolutionId == null) { error= "Solution id is not set"; return; }

            Solution = solutionService.GetSolutionById(SolutionId);
            if (Solution == null)
            {
                error= "Solution not loaded or not found in application";
                return;
            }
            else
            {
                Solution = solutionService.GetSolutionById(SolutionId);

                // Only the first successful load reads the configuration; afterwards the same
                // model object is reused.
                if (BuildingEditModel == null)
                {
                    var config = solutionService.GetSolutionConfigurations(Solution);
                    BuildingEditModel = config.Building;
                    int counter= BuildingEditModel.IndexButtons.Buttons.Count;
                }//end-if

                await InvokeAsync(StateHasChanged);
            }//end-if
        }//end func

        /// <summary>
        /// Runs on every parameter change; the handler is attached before loading starts, so a
        /// reload raised during the load is still handled.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            if (!applicationReloadSubscribed)
            {
                appState.OnApplicationReload += OnApplicationReload;
                applicationReloadSubscribed = true;
            }//end-if

            await Task.Run(LoadBuilding);
        }//end func

        /// <summary>
        /// Re-fetches Solution with the current SolutionId but keeps the existing
        /// BuildingEditModel; the re-render is not awaited.
        /// </summary>
        private void OnApplicationReload()
        {
            Solution = solutionService.GetSolutionById(SolutionId);
            InvokeAsync(StateHasChanged);
        }//end

        /// <summary>
        /// Detaching matters because appState keeps a reference to OnApplicationReload through the
        /// event and would keep invoking it after this component is gone.
        /// </summary>
        public void Dispose()
        {
            if (applicationReloadSubscribed)
            {
                appState.OnApplicationReload -= OnApplicationReload;
                applicationReloadSubscribed = false;
            }
        }



        /// <summary>
        /// Maps the position code to inner-div classes, e.g. "tl" gives "top left" and "b" gives
        /// "bottom"; any other code, null included, yields an empty string.
        /// </summary>
        private string GetContainerPosition()
        {
            string pos = BuildingEditModel.IndexButtons.Position switch
            {
                "tl" => "top left",
                "tr" => "top right",
                "bl" => "bottom left",
                "br" => "bottom right",
                "t" => "top",
                "b" => "bottom",
                "l" => "left",
                "r" => "right",
                _ => ""
            };

            return pos;
        }

        /// <summary>
        /// Only two type names get a container class; any other value leaves this class empty.
        /// </summary>
        private string GetContainerType()
        {
            string type = BuildingEditModel.IndexButtons.Type switch
            {
                "Action Buttons" => "index-buttons-container",
                "Floating Menu" => "floating-menu-container",
                _ => ""
            };

            return type;
        }//end func


        /// <summary>
        /// Adds flex alignment for the floating menu only: top and bottom centre a row, left and
        /// right centre a column, and corner codes or other types get nothing.
        /// </summary>
        private string JustifyPosition()
        {
            if (BuildingEditModel.IndexButtons.Type == "Floating Menu")
            {
                string pos = BuildingEditModel.IndexButtons.Position switch
                {
                    "b" => "d-flex justify-content-center",
                    "t" => "d-flex justify-content-center",
                    "r" => "d-flex flex-column justify-content-center",
                    "l" => "d-flex flex-column justify-content-center",
                    _ => ""
                };

                return pos;
            }
            else
                return "";
        }//end func

        /// <summary>
        /// Asks the injected JavaScript handler to set the URL to the root path.
        /// </summary>
        private async Task NavigatetoHome()
        {
            await jsHandler.UpdateUrl("/",true);
        }

    }//end class
}//end ns
