/*
 * Backs a Blazor editor for a web service action. Whenever parameters arrive, it fills in missing
 * header and body parameter collections and lists enum names for the method, request type and
 * response type dropdowns. The handlers then change the bound action in place: switching the
 * request type resets the body, navigation editing is toggled by a flag, and the body is disabled
 * for some HTTP methods.
 */
using Microsoft.AspNetCore.Components;
using Pelvevan.Models.Actions;
using Pelvevan.Services.EditorServices;
using Syncfusion.Blazor.DropDowns;
using System.Collections.ObjectModel;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.WebServiceActions
{
    public partial class WebServiceActionEditComponent : PelvevanSolutionComponentBase
    {
        [Inject]
        IActionEditService actionEditService { get; set; } = null;

        bool isNavigation = false;
        string contentType = "header";
        int tabItemsIndex = 0;

        [Parameter]
        public WebServiceAction WebServiceAction { get; set; }

        List<string> webMethods;
        List<string> requestTypes;
        List<string> responseTypes;

        protected override void OnParametersSet()
        {
            // Null parts are replaced with empty ones so the markup can bind without null checks,
            // while existing values are kept.
            if (WebServiceAction.HeaderParameters == null) WebServiceAction.HeaderParameters = new();
            if (WebServiceAction.HeaderParameters.Parameters == null) WebServiceAction.HeaderParameters.Parameters = new();

            if (WebServiceAction.Body == null) WebServiceAction.Body = new();
            if (WebServiceAction.Body.Parameters == null) WebServiceAction.Body.Parameters = new();

            // The body always offers at least one editable parameter row.
            if (WebServiceAction.Body.Parameters.Count == 0)
            {
                WebServiceAction.Body.Parameters.Add(new());
            }

            webMethods = Enum.GetNames(typeof(WebServiceMethods)).ToList();
            requestTypes = Enum.GetNames(typeof(RequestContentType)).ToList();
            responseTypes = Enum.GetNames(typeof(ResponseContentType)).ToList();
        }

        private void RequestTypeSelected(SelectEventArgs<string> args)
        {
            // Changing the request type discards all body parameters and leaves a single empty
            // row.
            WebServiceAction.Body.Parameters = new ObservableCollection<Pelvevan.Models.PelvevanModels.PelvevanParameter>();
            WebServiceAction.Body.Parameters.Add(new());
        }

        void EditNaviation()
        {
            // Navigation settings are created only when absent, so existing settings survive
            // re-editing.
            if (WebServiceAction.Navigation == null)
            {
                WebServiceAction.Navigation = new();
            }
            isNavigation = true;
        }

        void NavigationValidSubmit()
        {
            isNavigation = false;
            StateHasChanged();
        }

        bool CheckBodyDisable()
        {
            // GET and DELETE disable the body, and every other method enables it.
            if (WebServiceAction.Method == WebServiceMethods.GET || WebServiceAction.Method == WebServiceMethods.DELETE)
            {
                return true;
            }
            else return false;
        }

        void MethodSelected()
        {
            // Returns the tab control to its first tab, index 0.
            tabItemsIndex = 0;
        }
    }
}
