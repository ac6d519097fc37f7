/*
 * Hosts two tabs, Repository and Lookup, in a tab control with animations turned off and
 * swipe-driven tab changes cancelled. The Lookup tab puts GLookupListComponent in a narrow left
 * column and GLookupEditComponent in a wide right column. A selection in the list comes back
 * through SelectLookup into the GLookup property, which is then passed to the editor on re-render.
 * When the cascaded controller's name changes, the selection is cleared and every lookup of the
 * new controller is attached to this component's single change tracker.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Blazor.Editor.Models;
using Pelvevan.Models.EditModel;
using Pelvevan.Models.ViewModels;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Navigations;

namespace Pelvevan.Blazor.Editor.Components.Solution.Controllers.CodeGeneratorComponents
{
    public class RepositoryGeneratorComponent : PelvevanSolutionComponentBase
    {
        /// <summary>
        /// Holds the controller name last seen, so OnParametersSet can tell when the cascaded
        /// controller has switched.
        /// </summary>
        private string controllerName;

        [CascadingParameter (Name = "GController")]
        public GController GController { get; set; }
        /// <summary>
        /// This is not a Blazor parameter, so it is set only by SelectLookup and cleared on a
        /// controller switch.
        /// </summary>
        public GLookup GLookup { get; set; }

        /// <summary>
        /// One tracker lives for the whole component lifetime and is shared by every lookup
        /// attached to it.
        /// </summary>
        private IChangeTracker tracker = new ChangeTracker();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfTab>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(tabBuilder =>
            {
                // Setting both the previous and next effects to None makes tab changes instant.
                tabBuilder.OpenComponent<TabAnimationSettings>(2);
                tabBuilder.AddAttribute(3, "ChildContent", (RenderFragment)(animationBuilder =>
                {
                    animationBuilder.OpenComponent<TabAnimationPrevious>(4);
                    animationBuilder.AddComponentParameter(5, "Effect", AnimationEffect.None);
                    animationBuilder.CloseComponent();
                    animationBuilder.OpenComponent<TabAnimationNext>(7);
                    animationBuilder.AddComponentParameter(8, "Effect", AnimationEffect.None);
                    animationBuilder.CloseComponent();
                }));
                tabBuilder.CloseComponent();

                tabBuilder.OpenComponent<TabEvents>(10);
                // Every tab change passes through DisableSwiping before it takes effect.
                tabBuilder.AddComponentParameter(11, "Selecting", EventCallback.Factory.Create<SelectingEventArgs>(this, DisableSwiping));
                tabBuilder.CloseComponent();

                tabBuilder.OpenComponent<TabItems>(13);
                tabBuilder.AddAttribute(14, "ChildContent", (RenderFragment)(itemsBuilder =>
                {
                    itemsBuilder.OpenComponent<TabItem>(15);
                    itemsBuilder.AddAttribute(16, "ChildContent", (RenderFragment)(headerBuilder =>
                    {
                        headerBuilder.OpenComponent<TabHeader>(17);
                        headerBuilder.AddComponentParameter(18, "Text", "Repository");
                        headerBuilder.CloseComponent();
                    }));
                    itemsBuilder.AddAttribute(19, "ContentTemplate", (RenderFragment)(contentBuilder =>
                    {
                        contentBuilder.OpenComponent<GenerateRepositoryComponent>(20);
                        contentBuilder.CloseComponent();
                    }));
                    itemsBuilder.CloseComponent();

                    itemsBuilder.OpenComponent<TabItem>(22);
                    itemsBuilder.AddAttribute(23, "ChildContent", (RenderFragment)(headerBuilder =>
                    {
                        headerBuilder.OpenComponent<TabHeader>(24);
                        headerBuilder.AddComponentParameter(25, "Text", "Lookup");
                        headerBuilder.CloseComponent();
                    }));
                    itemsBuilder.AddAttribute(26, "ContentTemplate", (RenderFragment)(contentBuilder =>
                    {
                        contentBuilder.OpenElement(27, "div");
                        contentBuilder.AddAttribute(28, "class", "row container-fluid");
                        contentBuilder.OpenElement(29, "div");
                        contentBuilder.AddAttribute(30, "class", "col-3");
                        contentBuilder.OpenComponent<GLookupListComponent>(31);
                        // The list component receives GController from the same named cascade, so
                        // both components see the same controller.
                        contentBuilder.AddComponentParameter(32, "SelectedLookup", EventCallback.Factory.Create<GLookup>(this, SelectLookup));
                        contentBuilder.CloseComponent();
                        contentBuilder.CloseElement();
                        contentBuilder.OpenElement(34, "div");
                        contentBuilder.AddAttribute(35, "class", "col-9");
                        contentBuilder.OpenComponent<GLookupEditComponent>(36);
                        // This is null until a row is selected, and again after each controller
                        // switch.
                        contentBuilder.AddComponentParameter(37, "GLookup", GLookup);
                        contentBuilder.CloseComponent();
                        contentBuilder.CloseElement();
                        contentBuilder.CloseElement();
                    }));
                    itemsBuilder.CloseComponent();
                }));
                tabBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        protected override void OnInitialized()
        {
            // OnParametersSet runs right after this with the name already stored, so its switch
            // branch does not run on the first render.
            controllerName = GController.ControllerName;
        }

        protected override void OnParametersSet()
        {
            // Only the name is compared, so a different controller object with the same name does
            // not count as a switch.
            if (controllerName != GController.ControllerName)
            {
                // Clearing the selection stops the editor from showing a lookup that belongs to
                // the previous controller.
                GLookup = null;
                controllerName = GController.ControllerName;

                // Repository.Lookups is enumerated without a null check, so the new controller
                // must have one.
                foreach (GLookup lookup in GController.Repository.Lookups.Lookups)
                {
                    // Every lookup of the new controller is handed this component's tracker.
                    lookup.AttachTracker(tracker, false);
                }

                StateHasChanged();
            }
        }

        private async Task SelectLookup(GLookup gLookup)
        {
            GLookup = gLookup;
            // InvokeAsync runs StateHasChanged on the renderer's context. The re-render then hands
            // the new GLookup to the editor.
            await InvokeAsync(StateHasChanged);
        }

        public void DisableSwiping (SelectingEventArgs args)
        {
            // Only selections started by a swipe are cancelled. Any other tab selection goes
            // ahead.
            if (args.IsSwiped)
                args.Cancel = true;
        }
    }
}
