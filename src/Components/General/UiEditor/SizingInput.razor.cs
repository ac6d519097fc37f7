/*
 * Edits a Sizing as a number plus a unit picked from a dropdown, and writes both straight into the
 * Sizing object it was given. Parents learn of edits through OnSizingChange, which passes the same
 * object back. OnParametersSet picks the unit list from the absolute, grid and restriction flags.
 * In grid mode it hides the number box when the unit is a keyword. SizingValueChanged does the
 * same hiding when the user picks a unit from the auto group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Inputs;
using Pelvevan.Blazor.Editor;
using Pelvevan.Models.Template;
using Pelvevan.Models.ViewModels;

namespace Pelvevan.Blazor.Editor.Components.General.UiEditor;

public class SizingInput : PelvevanSolutionComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", $"d-flex {(Vertical ? "flex-column" : "")} align-items-center {JustifyContent}");
        // When the number box is hidden, an empty div of the same width takes its place so the
        // dropdown does not move.
        if (!isGroupByAuto)
        {
            builder.OpenComponent<SfNumericTextBox<decimal>>(2);
            builder.AddComponentParameter(3, "Enabled", !Disable);
            builder.AddComponentParameter(4, "Width", SizeValueFieldWidth);
            builder.AddComponentParameter(5, "CssClass", GetNumericStyle());
            // ValueChanged below has already written the number into Sizing, so the handler only
            // needs to pass the shared object on.
            builder.AddComponentParameter(6, "OnChange", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.ChangeEventArgs>(this, () => OnSizingChange.InvokeAsync(Sizing)));
            builder.AddComponentParameter(7, "ShowClearButton", false);
            builder.AddComponentParameter(8, "StrictMode", true);
            builder.AddComponentParameter(9, "ShowSpinButton", false);
            builder.AddComponentParameter(10, "Value", Sizing.Value);
            builder.AddComponentParameter(11, "ValueChanged", EventCallback.Factory.Create<decimal>(this, value => Sizing.Value = value));
            // Sizing is read with no null check, so every caller must supply one.
            builder.AddComponentParameter(12, "ValueExpression", (Expression<Func<decimal>>)(() => Sizing.Value));
            builder.CloseComponent();
        }
        else
        {
            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "m-1");
            builder.AddAttribute(15, "style", $"width:{SizeValueFieldWidth}");
            builder.CloseElement();
        }

        // The dropdown shows each item's Text and stores its StringValue in Sizing.Type, as set by
        // the field settings in the child content.
        builder.OpenComponent<SfDropDownList<string, PelvevanComboBoxModel>>(16);
        builder.AddComponentParameter(17, "Enabled", !Disable);
        builder.AddComponentParameter(18, "CssClass", CssClass);
        builder.AddComponentParameter(19, "Width", SizeTypeFieldWidth);
        builder.AddComponentParameter(20, "DataSource", (IEnumerable<PelvevanComboBoxModel>)sizeTypeSource);
        builder.AddComponentParameter(21, "Value", Sizing.Type);
        builder.AddComponentParameter(22, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Sizing.Type = value));
        builder.AddComponentParameter(23, "ValueExpression", (Expression<Func<string>>)(() => Sizing.Type));
        builder.AddAttribute(24, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<DropDownListEvents<string, PelvevanComboBoxModel>>(25);
            // The ValueChange event runs SizingValueChanged, which shows or hides the number box
            // and then notifies the parent.
            content.AddComponentParameter(26, "ValueChange", EventCallback.Factory.Create<Syncfusion.Blazor.DropDowns.ChangeEventArgs<string, PelvevanComboBoxModel>>(this, SizingValueChanged));
            content.CloseComponent();
            content.OpenComponent<DropDownListFieldSettings>(27);
            content.AddComponentParameter(28, "Text", "Text");
            content.AddComponentParameter(29, "Value", "StringValue");
            content.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();
    }

    [Parameter]
    public bool Disable { get; set; }
    
    [Parameter]
    public bool Vertical { get; set; }

    [Parameter]
    public Sizing Sizing { get; set; }

    [Parameter]
    public bool IsGridSizing { get; set; }

    [Parameter]
    public EventCallback<Sizing> OnSizingChange { get; set; }

    protected override void OnParametersSet()
    {
        List<PelvevanComboBoxModel> sizeTypes = new();
        
        // AbsoluteSizing wins over IsGridSizing, so when both are set the absolute list is used.
        if (AbsoluteSizing)
            sizeTypes = Sizing.GetAbsoluteSizingTypes;
        else if (IsGridSizing)
            sizeTypes = Sizing.GetGridSizeTypes;
        else
            sizeTypes = Sizing.GetSizeTypes;
        
        // The restriction keeps only px and %. For example, a list of px, %, em and auto shrinks
        // to px and %.
        if (IsSizingRestricted)
            sizeTypeSource = sizeTypes.Where(s => s.StringValue == "px" || s.StringValue == "%").ToList();
        else
            sizeTypeSource = sizeTypes;

        // Only the grid keywords auto, max-content and min-content hide the number box. This step
        // only ever sets the flag to true; it is cleared in SizingValueChanged.
        if (IsGridSizing && (Sizing.Type == "auto" || Sizing.Type == "max-content" || Sizing.Type == "min-content"))
            isGroupByAuto = true;
    }

    /// <summary>
    /// Vertical layouts stack the box above the dropdown, so only horizontal ones need the mr-1
    /// right margin between them.
    /// </summary>
    string GetNumericStyle()
    {
        if (Vertical)
            return $" {CssClass}"; 
        return $"mr-1 {CssClass}";
    }

    [Parameter]
    public bool AbsoluteSizing { get; set; }

    void SizingValueChanged(Syncfusion.Blazor.DropDowns.ChangeEventArgs<string, PelvevanComboBoxModel> args)
    {
        // Here the choice rests on the picked item's GroupBy, not on the type string. Outside grid
        // mode the number box is always shown again.
        if (IsGridSizing && args.ItemData.GroupBy == "AutoValue")
            isGroupByAuto = true;
        else
            isGroupByAuto = false;
        
        OnSizingChange.InvokeAsync(Sizing);
    }

    /// <summary>
    /// The same class goes to both the number box, with a margin added in horizontal layouts, and
    /// the dropdown.
    /// </summary>
    [Parameter] 
    public string CssClass { get; set; } = "size-sm m-1";

    [Parameter] 
    public string SizeValueFieldWidth { get; set; } = "40px";

    [Parameter] 
    public string SizeTypeFieldWidth { get; set; } = "40px";

    [Parameter] 
    public bool IsSizingRestricted { get; set; } = false;

    [Parameter] 
    public string JustifyContent { get; set; } = "justify-content-center";
    /// <summary>
    /// This flag is true while the unit is a keyword size and the number box is hidden.
    /// </summary>
    bool isGroupByAuto = false;
    /// <summary>
    /// This holds the unit list the dropdown shows, rebuilt on every parameter pass.
    /// </summary>
    List<PelvevanComboBoxModel> sizeTypeSource = new();
}
