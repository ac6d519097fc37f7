/*
 * Shows a solution's components as checkable dependency trees grouped into sections, and exports
 * the checked trees with the solution configurations as a downloadable compressed package.
 * OnParametersSetAsync looks up the solution from the route id, subscribes once to the editor's
 * reload event, builds every section through the dependency service and then marks duplicate
 * selections. Rendering is written by hand: a cascading Solution value wraps an AuthorizeView,
 * which shows the editor to authorized users and a login component to everyone else. Each row
 * change recomputes which unselected nodes point at a model already selected in another tree, and
 * Dispose removes the reload subscription.
 */
using System.Linq.Expressions;
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Pelvevan.Application;
using Pelvevan.Blazor.Components.User;
using Pelvevan.Blazor.Editor.Components.Shared;
using Pelvevan.Blazor.Editor.Components.Solution.DependencyComponents;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Blazor.ExtendedServices;
using Pelvevan.Models;
using Pelvevan.Models.Actions;
using Pelvevan.Models.Dashboard.Grid;
using Pelvevan.Models.EditModel;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Models.EditModel.Controller;
using Pelvevan.Models.EditModel.Lookup;
using Pelvevan.Models.EditModel.Solution;
using Pelvevan.Models.Template;
using Pelvevan.Services;
using Pelvevan.Services.EditorServices;
using Syncfusion.Blazor.Inputs;

namespace Pelvevan.Blazor.Editor.Components.Pages.Market;

[Layout(typeof(EditorMainLayout))]
[Route("/Editor/{SolutionId}/Market/NewPackage")]
public class NewPackage: PelvevanSolutionComponentBase, IDisposable
{
    [Inject] private ILookupEditService lookupEs { get; set; }
    [Inject] private IBaseEntityEditService beEs { get; set; }
    [Inject] private IBusinessEntityEditService bseEs { get; set; }
    [Inject] private IPelvevanControllerEditService pelvevanControllerEditService { get; set; }
    [Inject] private IPackageService packageService { get; set; }
    [Inject] private IToastService toastService { get; set; }
    [Inject] private IPelvevanJsHandler jsHandler { get; set; }
    [Inject] private IEditorAppState editorAppState { get; set; }
    [Inject] private IEntityDependencyService EDS { get; set; }
    [Inject] private ISolutionService solutionService { get; set; }
    [Parameter] public string SolutionId { get; set; }

    /// <summary>
    /// Holds the name and description bound to the two text boxes. Its Dependencies and
    /// SolutionConfigurations are filled only at export, and it is not reset when parameters
    /// change.
    /// </summary>
    private PelvevanPackage PelvevanPackage { get; set; } = new();
    /// <summary>
    /// Replaced as a whole at the end of LoadAllDependencies, so rendering never sees a half-built
    /// list, and a failed load leaves the previous sections in place.
    /// </summary>
    private List<DependencySection> DependencySections { get; set; } = new();
    /// <summary>
    /// Set when the solution is missing or loading throws, and cleared at the start of every
    /// OnParametersSetAsync; OnApplicationReload never clears it.
    /// </summary>
    private string error;
    /// <summary>
    /// OnParametersSetAsync runs on every parameter change, so this flag keeps the reload handler
    /// from being added more than once and tells Dispose whether there is anything to remove.
    /// </summary>
    private bool reloadHandlerAttached;

    /// <summary>
    /// Cascades the current solution under the name "Solution" so descendant components can receive
    /// it without explicit parameters.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CascadingValue<PelvevanSolution>>(0);
        builder.AddComponentParameter(1, "Name", "Solution");
        builder.AddComponentParameter(2, "Value", Solution);
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)BuildSolutionContent);
        builder.CloseComponent();
    }

    /// <summary>
    /// A null solution shows the stored error, or a default message when none is set. Otherwise
    /// AuthorizeView uses the solution configuration's name as the required role, so only users in
    /// that role reach the editor.
    /// </summary>
    private void BuildSolutionContent(RenderTreeBuilder builder)
    {
        if (Solution == null)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "alert alert-danger");
            builder.AddAttribute(2, "role", "alert");
            builder.AddContent(3, string.IsNullOrWhiteSpace(error) ? "Solution not found!" : error);
            builder.CloseElement();
            return;
        }

        builder.OpenComponent<AuthorizeView>(4);
        builder.AddComponentParameter(5, "Roles", Solution.Configuration.Name);
        // The authentication state passed in is ignored; each lambda just returns the method group
        // as the fragment to render.
        builder.AddComponentParameter(6, "Authorized",
            (RenderFragment<AuthenticationState>)(context => BuildPackageEditor));
        builder.AddComponentParameter(7, "NotAuthorized",
            (RenderFragment<AuthenticationState>)(context => BuildLogin));
        builder.CloseComponent();
    }

    private void BuildLogin(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Login>(0);
        builder.AddComponentParameter(1, "SolutionName", Solution.Configuration.Name);
        builder.CloseComponent();
    }

    /// <summary>
    /// Sequence numbers are fixed constants in source order, as Blazor's diffing expects, so the
    /// same number repeats on every loop iteration; new elements need their own unused numbers. An
    /// error replaces the whole editor with an alert.
    /// </summary>
    private void BuildPackageEditor(RenderTreeBuilder builder)
    {
        if (!string.IsNullOrWhiteSpace(error))
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "alert alert-danger");
            builder.AddAttribute(2, "role", "alert");
            builder.AddContent(3, error);
            builder.CloseElement();
            return;
        }

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "h-100 d-flex gap-4");

        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "dependency-list");
        foreach (var section in DependencySections)
        {
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "d-flex flex-column mb-3 ");
            builder.OpenElement(10, "h3");
            builder.AddContent(11, section.Title);
            builder.CloseElement();
            // An empty section still renders its heading, followed by a muted placeholder.
            if (section.Items.Count == 0)
            {
                builder.AddMarkupContent(12, "<small class=\"text-muted\">No items</small>");
            }
            else
            {
                foreach (var dependency in section.Items)
                {
                    builder.OpenElement(13, "div");
                    builder.OpenComponent<DependencyComponentRow>(14);
                    builder.AddComponentParameter(15, "Dependency", dependency);
                    builder.AddComponentParameter(16, "DefaultExpandChildren", false);
                    builder.AddComponentParameter(17, "IsCheckboxDisplayed", true);
                    // Every change reported by a row runs SelectionChanged, which refreshes the
                    // selected-elsewhere flags across all sections.
                    builder.AddComponentParameter(18, "OnChange", EventCallback.Factory.Create(this, SelectionChanged));
                    builder.CloseComponent();
                    builder.CloseElement();
                }
            }
            builder.CloseElement();
        }
        builder.CloseElement();

        builder.OpenElement(19, "div");
        builder.AddAttribute(20, "class", "package-panel");
        builder.OpenElement(21, "div");
        builder.AddAttribute(22, "class", "d-flex flex-column gap-3");

        builder.OpenElement(23, "div");
        builder.AddAttribute(24, "class", "input-group d-flex flex-column");
        builder.AddMarkupContent(25, "<label>Package Name</label>");
        builder.OpenComponent<SfTextBox>(26);
        // Value, ValueChanged and ValueExpression together form a two-way binding that writes
        // typed text straight into the package name.
        builder.AddComponentParameter(27, "Value", PelvevanPackage.Name);
        builder.AddComponentParameter(28, "ValueChanged",
            EventCallback.Factory.Create<string>(this, value => PelvevanPackage.Name = value));
        builder.AddComponentParameter(29, "ValueExpression",
            (Expression<Func<string>>)(() => PelvevanPackage.Name));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(30, "div");
        builder.AddAttribute(31, "class", "input-group d-flex flex-column");
        builder.AddMarkupContent(32, "<label>Description</label>");
        builder.OpenComponent<SfTextBox>(33);
        builder.AddComponentParameter(34, "Value", PelvevanPackage.Description);
        builder.AddComponentParameter(35, "ValueChanged",
            EventCallback.Factory.Create<string>(this, value => PelvevanPackage.Description = value));
        builder.AddComponentParameter(36, "ValueExpression",
            (Expression<Func<string>>)(() => PelvevanPackage.Description));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(37, "button");
        builder.AddAttribute(38, "class", "btn btn-primary");
        builder.AddAttribute(39, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ExportToJson));
        builder.AddContent(40, "Export To Json");
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }
    
    /// <summary>
    /// If the lookup fails the method returns before the handler is attached or the sections are
    /// rebuilt, so the error alert shows. Loading has to come before marking, because marking walks
    /// DependencySections.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        error = null; 
        Solution = solutionService.GetSolutionById(SolutionId);
        if (Solution == null)
        {
            error = "Solution not found!";
            return;
        }

        AttachReloadHandlerOnce();

        LoadAllDependencies();
        MarkDependenciesSelectedSomewhereElse();
        await InvokeAsync(StateHasChanged);
    }

    private void AttachReloadHandlerOnce()
    {
        if (reloadHandlerAttached) return;
        editorAppState.OnApplicationReload += OnApplicationReload;
        reloadHandlerAttached = true;
    }
    
    /// <summary>
    /// The reload event may be raised outside the renderer's context, so the re-render goes through
    /// InvokeAsync, and that call is not awaited. When the solution has disappeared, the old
    /// sections are kept and the null-solution alert renders instead.
    /// </summary>
    private void OnApplicationReload()
    {
        Solution = solutionService.GetSolutionById(SolutionId);
        if (Solution != null)
        {
            LoadAllDependencies();
            MarkDependenciesSelectedSomewhereElse();
        }
        InvokeAsync(StateHasChanged);
    }
    /// <summary>
    /// Builds eleven sections in a fixed display order and turns each component into its dependency
    /// tree. Any exception is logged and its message stored in error, which BuildPackageEditor
    /// shows in place of the editor.
    /// </summary>
    private void LoadAllDependencies()
    {
        try
        {
            var solutionConfigurations = solutionService.GetSolutionConfigurations(Solution);

            // This local shadows the property of the same name until the finished list is assigned
            // at the end.
            var DependencySections = new List<DependencySection>();
            DependencySections.Add(new DependencySection("controllers", "Controllers",
                LoadDependencyList(pelvevanControllerEditService.GetControllersList(Solution))));
            DependencySections.Add(new DependencySection("businessEntities", "Business Entities",
                LoadDependencyList(bseEs.GetList(Solution))));
            DependencySections.Add(new DependencySection("baseEntities", "Base Entities",
                LoadDependencyList(beEs.GetBaseEntityList(Solution))));
            DependencySections.Add(new DependencySection("lookups", "Lookups",
                LoadDependencyList(lookupEs.GetLookups(Solution))));
            DependencySections.Add(new DependencySection("actions", "Actions",
                LoadDependencyList(solutionConfigurations.Actions.OfType<BaseAction>())));
            DependencySections.Add(new DependencySection("templates", "Templates",
                LoadDependencyList(solutionConfigurations.BusinessEntityCards)));
            DependencySections.Add(new DependencySection("businessEntityDashboards", "Business Entity Dashboards",
                LoadDependencyList(solutionConfigurations.BusinessEntityGridLayouts)));
            DependencySections.Add(new DependencySection("userDashboards", "User Dashboards",
                LoadDependencyList(solutionConfigurations.UserDashboardLayouts)));
            DependencySections.Add(new DependencySection("customStylings", "Custom Stylings",
                LoadDependencyList(solutionConfigurations.CustomStylings)));
            // When the variables or directory management are null, an empty sequence is used
            // instead, so the section still appears with its "No items" placeholder.
            DependencySections.Add(new DependencySection("pelvevanVariables", "Pelvevan Variables",
                LoadDependencyList(Solution.Configuration.EnvironmentVariables?.Variables ?? Enumerable.Empty<BaseComponentEditModel>()))); 
            DependencySections.Add(new DependencySection("Directories", "Directories",
                LoadDependencyList(Solution.Configuration.DirectoryManagement?.Directories.ToList() ?? Enumerable.Empty<BaseComponentEditModel>()))); 
            this.DependencySections = DependencySections;
        }
        catch (Exception e)
        {
            Console.WriteLine(e);
            error = e.Message;
        }
    }

    /// <summary>
    /// Materialized with ToList, so each tree is built once and the same node objects keep their
    /// selection state between renders.
    /// </summary>
    private List<PelvevanDependencyEditModel> LoadDependencyList<T>(IEnumerable<T> items)
        where T : BaseComponentEditModel
    {
        return items.Select(LoadDependencies).ToList();
    }


    /// <summary>
    /// Each root node gets its pre- and post-scripts from the dependency service and is flagged
    /// LeadingController before it is returned.
    /// </summary>
    private PelvevanDependencyEditModel LoadDependencies(BaseComponentEditModel baseComponent)
    {
        var dependency = EDS.GetDependencies(Solution, baseComponent, true);
        dependency.PreScript = EDS.GetSqlScript();
        dependency.PostScript = EDS.GetDataScript();
        dependency.LeadingController = true;
        return dependency;
    }

    private async Task SelectionChanged()
    {
        MarkDependenciesSelectedSomewhereElse();
        await InvokeAsync(StateHasChanged);
    }
    
    /// <summary>
    /// Walks every node of every tree in pre-order. If controller C's tree has lookup L checked,
    /// the unchecked root L in the Lookups section has the same ModelReferenceId and gets
    /// IsSelectedSomewhereElse set. Checked nodes and nodes with a blank id always end with the
    /// flag false.
    /// </summary>
    private void MarkDependenciesSelectedSomewhereElse()
    {
        var flat = GetAllRootDependencies()
            .SelectMany(GetFlatDependencies)
            .ToList();

        // All flags are cleared first, so unchecking a node also clears the marks it caused
        // elsewhere.
        foreach (var d in flat)
            d.IsSelectedSomewhereElse = false;

        var selectedSomewhere = flat
            .Where(x => x.IsSelected)
            .Select(x => x.ModelReferenceId)
            .Where(x => !string.IsNullOrWhiteSpace(x))
            .ToHashSet();

        foreach (var d in flat)
        {
            if (d.IsSelected) 
                continue;
            
            if (string.IsNullOrWhiteSpace(d.ModelReferenceId)) 
                continue;

            d.IsSelectedSomewhereElse = selectedSomewhere.Contains(d.ModelReferenceId);
        }
    }
    
    /// <summary>
    /// Collects each root's GetSelectedTree output in section order. The result feeds both the
    /// export check and the package contents.
    /// </summary>
    private List<PelvevanDependencyEditModel> GetAllSelectedTrees()
    {
        var selectedTrees = new List<PelvevanDependencyEditModel>();
        var dependencies = DependencySections
            .SelectMany(x => x.Items);

        foreach (var dependency in dependencies)
        {
            selectedTrees.AddRange(dependency.GetSelectedTree());
        }
        
        return selectedTrees;
    }
    
    private IEnumerable<PelvevanDependencyEditModel> GetAllRootDependencies()
    {
        var dependencies = DependencySections
            .SelectMany(x => x.Items);
        
        return dependencies;
    }
    /// <summary>
    /// A recursive pre-order traversal. A null node yields nothing, and a node whose Dependencies
    /// is null yields only itself, so the depth of recursion equals the depth of the tree.
    /// </summary>
    private IEnumerable<PelvevanDependencyEditModel> GetFlatDependencies(PelvevanDependencyEditModel dependency)
    {
        if (dependency == null)
            yield break;

        yield return dependency;

        if (dependency.Dependencies == null)
            yield break;

        foreach (var child in dependency.Dependencies)
            foreach (var sub in GetFlatDependencies(child))
                yield return sub;
    }



    
    /// <summary>
    /// Title becomes the section heading and Items holds the root dependency nodes rendered under
    /// it.
    /// </summary>
    record DependencySection(string Key, string Title, List<PelvevanDependencyEditModel> Items);

    /// <summary>
    /// Validation happens in order: a blank name, then an empty selection. Each failure shows an
    /// error toast and returns before any package state changes or any download starts.
    /// </summary>
    private async Task ExportToJson()
    {
        try
        {
            if (string.IsNullOrWhiteSpace(PelvevanPackage.Name))
            {
                toastService.ShowError("Package name is required.");
                return;
            }
        
            var selectedDependencies = GetAllSelectedTrees();
            if (selectedDependencies.Count == 0)
            {
                toastService.ShowError("Select at least one dependency.");
                return;
            }

            // The current solution configurations are attached along with the selected trees, so
            // the package carries both.
            PelvevanPackage.Dependencies = GetAllSelectedTrees();
            PelvevanPackage.SolutionConfigurations = solutionService.GetSolutionConfigurations(Solution);

            var compressedPackage = packageService.GetCompressedPackage(PelvevanPackage);
            // The file name is the package name plus the ".PelvevanPackage" extension, so "Sales"
            // downloads as "Sales.PelvevanPackage".
            await jsHandler.DownloadFileFromByteArray(PelvevanPackage.Name + ".PelvevanPackage", compressedPackage);

            toastService.ShowSuccess("Package exported successfully.");
        }
        catch (Exception exception)
        {
            Console.WriteLine(exception);
            toastService.ShowError("Export failed.");
        }
    }

    /// <summary>
    /// An attached handler keeps the app-state service holding a reference to this page, so it is
    /// removed here to stop reloads from reaching a disposed component.
    /// </summary>
    public void Dispose()
    {
        if (reloadHandlerAttached)
        {
            editorAppState.OnApplicationReload -= OnApplicationReload;
        }
    }
}
