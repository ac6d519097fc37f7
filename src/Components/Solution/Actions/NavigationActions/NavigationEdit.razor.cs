/*
 * Renders the navigation card of a NavigationAction: a Set/Edit button, a shortened URL preview
 * when a navigation exists, and a NavigationUrlComponent dialog. Clicking the button makes sure a
 * Navigation object exists and sets isNavigation so the dialog opens. A valid submit clears the
 * flag and re-renders, which closes the dialog.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Pelvevan.Blazor.Editor.Components.General.Navigation;
using Pelvevan.Models.Actions;
using Pelvevan.Models.Navigation;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.NavigationActions
{
    public class NavigationEditComponent : PelvevanSolutionComponentBase
    {
        [Parameter]
        public NavigationAction NavigationAction { get; set; }

        /// <summary>
        /// Passed as the dialog's ShowDialog, so true keeps it open.
        /// </summary>
        private bool isNavigation = false;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "edit-card");
            builder.AddMarkupContent(2, "<div class=\"card-header\"><div><label>Navigation : </label></div></div>");

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "card-element");
            builder.OpenElement(5, "div");

            // A null Navigation gives the "Set" label and no preview.
            var navigationSelected = NavigationAction.Navigation != null;

            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "d-flex  p-0 m-0");

            builder.OpenElement(8, "button");
            builder.AddAttribute(9, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, EditNaviation));
            builder.AddAttribute(10, "class", "btn btn-primary mr-1");
            builder.AddContent(11, navigationSelected ? "Edit" : "Set");
            builder.CloseElement();

            if (navigationSelected)
            {
                builder.OpenComponent<NavigationUrlViewer>(12);
                builder.AddComponentParameter(13, "Navigation", NavigationAction.Navigation);
                builder.AddComponentParameter(14, "Truncate", true);
                builder.CloseComponent();
            }

            builder.CloseElement();

            builder.OpenComponent<NavigationUrlComponent>(15);
            builder.AddComponentParameter(16, "OnValidSubmit", EventCallback.Factory.Create(this, NavigationValidSubmit));
            builder.AddComponentParameter(17, "ShowDialog", isNavigation);
            // The dialog title is the action's Name, read through BaseAction.
            builder.AddComponentParameter(18, "Title", (NavigationAction as BaseAction).Name);
            builder.AddComponentParameter(19, "NavigateUrl", NavigationAction.Navigation);
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Called by the dialog on a valid submit; setting the flag to false and re-rendering hides
        /// the dialog.
        /// </summary>
        private void NavigationValidSubmit()
        {
            isNavigation = false;
            StateHasChanged();
        }

        /// <summary>
        /// Bound through EventCallback with this component as receiver, so Blazor re-renders after
        /// it runs without an explicit StateHasChanged.
        /// </summary>
        private void EditNaviation()
        {
            if (NavigationAction.Navigation == null)
            {
                // A new NewNavigationUrl gives the dialog a non-null object to edit. From then on
                // the button reads "Edit", even if the dialog is closed without a submit.
                NavigationAction.Navigation = new NewNavigationUrl();
            }
            isNavigation = true;
        }

    }
}
