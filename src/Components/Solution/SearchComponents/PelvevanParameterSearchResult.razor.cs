/*
 * Holds the inputs for a parameter search result. These are a base edit model or an arbitrary
 * object model to scan, the URL segments, the depth, a link callback, and the search term and view
 * model cascaded by name.
 */
using Microsoft.AspNetCore.Components;
using Pluralize.NET;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Blazor.Editor.Models;
using Pelvevan.Models.EditModel;
using Pelvevan.Services.EditorServices;
using System;

namespace Pelvevan.Blazor.Editor.Components.Solution.SearchComponents;

public partial class PelvevanParameterSearchResult : PelvevanSolutionComponentBase
{
    [Parameter] public bool IsAction { get; set; } = false;    
    
    /// <summary>
    /// Defaults to true unless a parent sets it, just as IsAction above defaults to false.
    /// </summary>
    [Parameter] public bool IsBaseEditModel { get; set; } = true;

    [CascadingParameter(Name = "SearchTerm")]
    public string SearchTerm { get; set; }

    [CascadingParameter(Name = "SearchViewModel")]
    public SearchViewModel SearchViewModel { get; set; }


    [Parameter] public string[] UrlSegments { get; set; }


    [Parameter] public IBaseEditModel BaseEditModel { get; set; }

    [Parameter] public int Depth { get; set; }

    [Parameter] public Action<bool> ComponentHasLink { get; set; }

    /// <summary>
    /// Only public properties whose value is a PelvevanParameter get a result, titled with the
    /// property name.
    /// </summary>
    [Parameter] public Object ObjectModel { get; set; }
}
