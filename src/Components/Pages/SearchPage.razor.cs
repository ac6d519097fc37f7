/*
 * Holds the injected services and private state of a Blazor page component that derives from
 * PelvevanSolutionComponentBase. The state covers a search term, a searching flag, error text, a
 * search view model and two result collections.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Primitives;
using Pelvevan.Blazor.Editor.Components.Solution.SearchComponents;
using Pelvevan.Blazor.Editor.Components.Solution.SearchComponents.ActionSearchResult;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Blazor.Editor.Models;
using Pelvevan.Blazor.Editor.Services;
using Pelvevan.Blazor.ExtendedServices;
using Pelvevan.Models.Actions;
using Pelvevan.Models.EditModel;
using Pelvevan.Models.EditModel.BasementCalls;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Models.EditModel.BusinessEnitytList;
using Pelvevan.Models.EditModel.Controller;
using Pelvevan.Models.EditModel.Lookup;
using Pelvevan.Services;
using Pelvevan.Services.EditorServices;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Navigations;


namespace Pelvevan.Blazor.Editor.Components.Pages
{
    public partial class SearchPage : PelvevanSolutionComponentBase
    {
        /// <summary>
        /// Blazor fills each [Inject] property from the service container after it constructs the
        /// component and before its initialization methods run, so these properties cannot be used
        /// in a constructor.
        /// </summary>
        [Inject] private NavigationManager navManager { get; set; }
        [Inject] private IActionSearchService actionSearchService { get; set; }
        [Inject] private IEditorAppState editorState { get; set; }
        [Inject] private IPelvevanJsHandler jsHandler { get; set; }
        [Inject] private ISearchEditService searchService { get; set; }
        [Inject] private ISolutionService solutionService { get; set; }

        string baseUri;
        private string error;
        private IEnumerable<IBaseEditModel> searchResult;
        private bool isSearching;
        /// <summary>
        /// Starts as an empty string rather than null, so the term can be read or bound before any
        /// input arrives.
        /// </summary>
        private string searchTerm = "";
        private SearchViewModel searchModel;
        /// <summary>
        /// Declared nullable, so code reading it must handle null as well as an empty list.
        /// </summary>
        private List<IAction>? searchedActionList;
    }
}
