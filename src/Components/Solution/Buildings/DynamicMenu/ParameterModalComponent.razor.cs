/*
 * Blazor modal dialog for adding, editing or deleting a single parameter of a menu item. The
 * parent supplies the Parameter and the callbacks, and the component only toggles IsVisible and
 * hands the Parameter back through OnAddOrUpdate after form validation, or through OnDelete after
 * a JavaScript confirm. In new-parameter mode a fresh Parameter is created while the dialog is
 * closed and dropped again on close. The business entity comes from the cascade, or else is looked
 * up by BeName.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Pelvevan.Blazor.ExtendedServices;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Models.PelvevanMenus;
using Pelvevan.Services.EditorServices;

namespace Pelvevan.Blazor.Editor.Components.Solution.Buildings.DynamicMenu;

public partial class ParameterModalComponent : PelvevanSolutionComponentBase
{
    [CascadingParameter(Name = "BusinessEntity")]
    public BusinessEntityEditModel BusinessEntity { get; set; }

    [CascadingParameter(Name = "Method")]
    public Method Method { get; set; }

    //Parameters from parent
    [Inject] IBusinessEntityEditService beService { get; set; }
    [Parameter] public EventCallback ShowModal { get; set; }
    [Parameter] public EventCallback<Parameter> OnAddOrUpdate { get; set; }
    [Parameter] public EventCallback<Parameter> OnDelete { get; set; }
    [Inject] IPelvevanJsHandler jsHandler { get; set; }
    [Parameter] public Parameter Parameter { get; set; }
    [Parameter] public PelvevanMenuItem PelvevanMenuItem { get; set; }
    [Parameter] public List<string> BreadCrumb { get; set; }
    [Parameter] public string BeName { get; set; }
    /// <summary>
    /// Set to true to add a new parameter instead of editing an existing one
    /// </summary>
    [Parameter] public bool NewParameter { get; set; } = false;
    [Parameter] public bool EnableSearchField { get; set; }
    [Parameter] public List<string> ExcludedProperties { get; set; }
    public bool IsVisible { get; set; } = false;
    public bool invalidInput { get; set; } = false;


    protected override void OnParametersSet()
    {
        if (NewParameter && !IsVisible)
        {
            // Runs on every parameter set while the dialog is closed, so each parent re-render
            // then replaces the new parameter with a fresh empty one.
            Parameter = new();
            StateHasChanged();
        }

        // With no cascading entity, the first entity whose Name equals BeName is used; if none
        // matches it stays null and the lookup runs again on the next parameter set.
        if (BusinessEntity == null)
        {
            BusinessEntity = beService.GetList(Solution).FirstOrDefault(x => x.Name == BeName);
            StateHasChanged();
        }
    }

    protected override void OnAfterRender(bool firstRender)
    {
        // A menu item that has no parameters yet opens the dialog right after the first render;
        // StateHasChanged is needed because the flag changes after rendering.
        if (firstRender && PelvevanMenuItem != null)
        {
            if (PelvevanMenuItem.Parameters.Count == 0)
            {
                IsVisible = true;
                StateHasChanged();
            }
        }
    }

    private async Task AddOrUpdateParameter(EditContext context)
    {
        // Validate runs the form's validators; on failure the dialog stays open and invalidInput
        // is set for the markup.
        var field = context.Validate();
        if (field)
        {
            IsVisible = false;
            invalidInput = false;
            await OnAddOrUpdate.InvokeAsync(Parameter);
            await InvokeAsync(StateHasChanged);
            if (Method != null)
            {
                Method = null;
            }
        }
        else
        {
            invalidInput = true;
        }
    }

    private async Task DeleteParameter()
    {
        // Declining the confirm leaves the dialog open and calls nothing on the parent.
        if (await jsHandler.Confirm("This change is irreversible, do you want to continue?"))
        {
            IsVisible = false;

            if (Method != null)
            {
                Method = null;
            }

            await OnDelete.InvokeAsync(Parameter);
            await InvokeAsync(StateHasChanged);
        }
    }

    private void OnModalClose()
    {
        IsVisible = false;

        // A new parameter's draft is discarded on close, so AddNewParameter creates a fresh one
        // next time; an edited existing parameter keeps its changes.
        if (NewParameter)
        {
            Parameter = null;
        }

        StateHasChanged();
    }

    private void EditParameter()
    {
        IsVisible = true;
        StateHasChanged();
    }

    private void AddNewParameter()
    {
        if (Parameter == null)
        {
            Parameter = new();
        }

        IsVisible = true;
        StateHasChanged();
    }
}
