/*
 * Holds the business entity cascaded from an ancestor, plus injected solution and editor services
 * for the markup, and sets a spacing class string once on initialization.
 */
using Microsoft.AspNetCore.Components;
using Pelvevan.Services;
using Pelvevan.Services.EditorServices;

namespace Pelvevan.Blazor.Editor.Components.Solution.BusinessEntityComp.EditTab;

public partial class AttributeAndCompositionComponent : PelvevanSolutionComponentBase
{
    /// <summary>
    /// Matched by cascade name, so an ancestor must cascade under "BusinessEntity" or this stays
    /// null.
    /// </summary>
    [CascadingParameter(Name = "BusinessEntity")] 
    public Pelvevan.Models.EditModel.BusinessEntity.BusinessEntityEditModel BSE { get; set; }

    [Inject] private ISolutionService solutionService { get; set; } = null!;
    [Inject] private IEditorService es { get; set; } = null!;

    string containersClassName;

  
    protected override void OnInitialized()
    {
        containersClassName = "p-1 m-1 ";
    }
}
