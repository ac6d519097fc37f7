/*
 * Code-behind for a menu bar that keeps its highlighting in step with app-state and navigation
 * events and acts on menu selections. OnParametersSet reads the logged-in solution, subscribes
 * once to the solution, project and location-change events, and picks the active solution from the
 * current URI. Dispose removes those subscriptions. MenuSelected branches on the selected item's
 * text or Id: it copies configuration XML, saves, switches project, or navigates. Unless the user
 * declines a solution change, it then passes the item to appState.ClickMenuItem.
 */
using Blazored.Toast.Services;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Pelvevan.Application;
using Pelvevan.Blazor.ExtendedServices;
using Pelvevan.Extensions;
using Pelvevan.Models.Dashboard.Grid;
using Pelvevan.Services;
using Syncfusion.Blazor.Navigations;

using System.Collections.ObjectModel;

namespace Pelvevan.Blazor.Editor.Components.Shared
{
    public partial class MenuBar : PelvevanSolutionComponentBase, IDisposable
    {
        /// <summary>
        /// OnParametersSet runs on every parameter change, so this flag keeps the handlers from
        /// being attached more than once. It also lets Dispose skip unsubscribing when nothing was
        /// attached.
        /// </summary>
        private bool eventsSubscribed;
        /// <summary>
        /// First solution whose configuration ID occurs anywhere in the current URI, or null when
        /// none does. It is recomputed on every parameter set and every navigation.
        /// </summary>
        private PelvevanSolution? ActiveSolution;
        [Inject] private IToastService toastService { get; set; } = null!;
        [Inject] private IPelvevanJsHandler pelvevanJsHandler { get; set; } = default!;
        [Inject] private ISolutionService solutionService { get; set; } = default!;
        [Inject] private IPelvevanJsHandler jsHandler { get; set; } = default!;
        [Inject] private Pelvevan.Services.IUserService userService { get; set; } = default!;
        [Inject] private IProjectTransportHandler pth { get; set; }
        [Inject] private NavigationManager navMan { get; set; } = default!;
        [Inject] private Blazor.Editor.Data.IEditorAppState appState { get; set; } = default!;
        /// <summary>
        /// Refreshed from solutionService on each parameter set. CheckMenuCss uses it only when no
        /// solution matches the URI.
        /// </summary>
        PelvevanSolution? LoggedInSolution;



        protected override void OnParametersSet()
        {
            LoggedInSolution = solutionService.GetCurrentSolution();

            if (!eventsSubscribed)
            {
                appState.OnSolutionUpdate += OnSolutionUpdate;
                appState.OnProjectUpdate += OnProjectUpdate;
                navMan.LocationChanged += OnLocationChanged;


                eventsSubscribed = true;
            }

            // Contains is a substring test, so the first solution in list order whose ID appears
            // in the URI wins.
            ActiveSolution = Pelvevan.Application.PelvevanApplication.Instance.Solutions.FirstOrDefault(x => navMan.Uri.Contains(x.Configuration.ID));

        }
        private void OnSolutionUpdate()
        {
            // InvokeAsync runs the rerender on the component's dispatcher, because the event may
            // be raised outside it.
            InvokeAsync(StateHasChanged);
        }
        private void OnProjectUpdate()
        {
            InvokeAsync(StateHasChanged);
        }
        private void OnLocationChanged(object sender, LocationChangedEventArgs args)
        {
            // A new URI can match a different solution, so the selection is recomputed before the
            // rerender.
            ActiveSolution = Pelvevan.Application.PelvevanApplication.Instance.Solutions.FirstOrDefault(x => navMan.Uri.Contains(x.Configuration.ID));

            InvokeAsync(StateHasChanged);

        }

        public void Dispose()
        {
            if (!eventsSubscribed)
                return;
            // Detaching stops the longer-lived appState and NavigationManager from keeping this
            // disposed component alive.
            appState.OnSolutionUpdate -= OnSolutionUpdate;
            appState.OnProjectUpdate -= OnProjectUpdate;
            navMan.LocationChanged -= OnLocationChanged;
            eventsSubscribed = false;

        }
        private async Task MenuSelected(MenuEventArgs<MenuItem> arg)
        {
            // These first two checks are separate ifs, so a copy item still runs through the
            // Id-based chain below. For copy and save items, the item's Id carries a solution ID.
            if (arg.Item.Text == "Copy Solution.xml")
            {

                var currentSolution = solutionService.GetSolutionById(arg.Item.Id);
                var solutionConfiguration = Pelvevan.Application.PelvevanApplication.Instance.Solutions.FirstOrDefault(x => x.Configuration.ID == arg.Item.Id);
                await jsHandler.CopyToClipboard(currentSolution.ConfigurationManager.ConfigurationFile.ToFormattedString());
                toastService.ShowSuccess(currentSolution.Configuration.Name + " xml added to clipboard");
            }
            if (arg.Item.Text == "Copy Application.xml")
            {
                var currentSolution = solutionService.GetSolutionById(arg.Item.Id);
                await jsHandler.CopyToClipboard(Pelvevan.Application.PelvevanApplication.Instance.Configuration.ApplicationDocument.ToFormattedString());
                toastService.ShowSuccess(Pelvevan.Application.PelvevanApplication.Instance.Configuration.Name + " xml added to clipboard");
            }
            if (arg.Item.Text == "Save Solution")
            {
                appState.SaveSolution(arg.Item.Id);
            }
            else if (arg.Item.Id == "selectProject")
            {
                // Projects are matched by display name; if none matches, only ClickMenuItem runs.
                var project = (pth.GetProjectInfos()).FirstOrDefault(x => x.Name == arg.Item.Text);
                if (project != null)
                {
                    Pelvevan.Blazor.Startup.RestartPelvevanApplication(project.FullName);
                    // A full load is forced only when the browser is already at the base URI,
                    // where a plain navigation would not change location.
                    navMan.NavigateTo("/", navMan.BaseUri == navMan.Uri);
                }
            }
            else if (arg.Item.Id.StartsWith("Editor"))
            {
                var currentSolution = solutionService.GetCurrentSolution();
                if (currentSolution != null)
                {
                    // Confirmation is asked only when the target Id lacks the current solution's
                    // ID. With no current solution, navigation proceeds directly.
                    if (!arg.Item.Id.Contains(currentSolution.Configuration.ID))
                    {
                        bool result = await jsHandler.Confirm("Do you really want to change the solution?");
                        // Declining returns early, so ClickMenuItem is not called.
                        if (result == false) return;
                    }
                }
                navMan.NavigateTo(arg.Item.Id);
            }
            else if (arg.Item.Id.StartsWith("grapheditor"))
            {
                navMan.NavigateTo(arg.Item.Id);
            }
            appState.ClickMenuItem(arg.Item);


        }
        private string TitleCapitalization(string value)
        {
            if (!String.IsNullOrEmpty(value))
            {

                // Only the first character is uppercased, using the current culture; for example
                // "dashboard" becomes "Dashboard".
                return value.Substring(0, 1).ToUpper() + value.Substring(1, value.Length - 1);
            }
            return "";
        }

        private string GetDashboardId(PelvevanSolution solution)
        {
            var dashboardId = Guid.NewGuid().ToString();
            var solutionConfiguration = solutionService.GetSolutionConfigurations(solution);
            // A missing layout collection is replaced with an empty one on the configuration
            // itself.
            solutionConfiguration.BusinessEntityGridLayouts ??= new ObservableCollection<GridLayoutModel>();
            // New GUIDs are drawn until none collides with an existing grid layout Id.
            while (solutionConfiguration.BusinessEntityGridLayouts.Any(d => d.Id == dashboardId))
                dashboardId = Guid.NewGuid().ToString();
            return dashboardId;

        }
        private string CheckMenuCss(PelvevanSolution solution)
        {
            // A solution matched from the URI takes precedence; the logged-in solution is marked
            // only when the URI matches none.
            if (ActiveSolution == null)
            {
                if (LoggedInSolution != null)
                    if (LoggedInSolution.Configuration.ID == solution.Configuration.ID)
                        return "e-selected";
            }
            else if (ActiveSolution == solution)
            {
                return "e-selected";
            }

            return "";
        }

    }
}
