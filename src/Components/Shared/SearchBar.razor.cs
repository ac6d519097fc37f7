/*
 * Renders a search form for the current solution and navigates to the editor's search page with
 * the typed term. Typing keeps searchValue up to date, and the submit button builds the route from
 * the solution ID and the escaped term. Nothing is rendered until a solution is available.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Pelvevan.Application;
using Pelvevan.Services;
using Syncfusion.Blazor.Inputs;

namespace Pelvevan.Blazor.Editor.Components.Shared
{
    public class SearchBar : PelvevanSolutionComponentBase
    {
        [Inject]
        private IControllerService controllerService { get; set; }
        [Inject]
        private NavigationManager navMan { get; set; }
       
        string placeHolder = "";
        string searchValue = "";
        string href = "";

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // SubmitSearch reads Solution.Configuration.ID, so the form is drawn only once a
            // solution exists.
            if (Solution == null)
            {
                return;
            }

            builder.OpenElement(0, "form");
            builder.AddAttribute(1, "class", "w-25 d-flex align-self-center");

            builder.OpenComponent<SfTextBox>(2);
            builder.AddComponentParameter(3, "Placeholder", placeHolder);
            builder.AddComponentParameter(4, "ID", "Search");
            builder.AddComponentParameter(5, "ShowClearButton", true);
            // Stores each keystroke's value, so searchValue always holds the current text when the
            // button is clicked.
            builder.AddComponentParameter(6, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, x => searchValue = x.Value.ToString()));
            builder.AddComponentParameter(7, "Value", searchValue);
            builder.CloseComponent();

            builder.OpenElement(8, "button");
            builder.AddAttribute(9, "type", "submit");
            builder.AddAttribute(10, "class", "btn ml-1 btn-primary align-self-center");
            builder.AddAttribute(11, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SubmitSearch));
            // Prevents the default click, so the browser never submits the form itself, and
            // navigation stays in SubmitSearch.
            builder.AddEventPreventDefaultAttribute(12, "onclick", true);
            builder.AddContent(13, "Search");
            builder.CloseElement();

            builder.CloseElement();
        }

        private void SubmitSearch()
        {            
            // The term becomes the whole query string, with no key. For example, ID abc and the
            // term "a b" give Editor/abc/Search?a%20b. False keeps this a client-side navigation,
            // not a full page load.
            navMan.NavigateTo("Editor/" + Solution.Configuration.ID + "/Search?" + System.Uri.EscapeDataString(searchValue), false);
        }
    }
}
