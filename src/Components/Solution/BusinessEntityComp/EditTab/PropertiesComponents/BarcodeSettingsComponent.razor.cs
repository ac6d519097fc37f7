/*
 * Fills in a default barcode size of 200 by 80 pixels where the width or height is missing. Sizes
 * already set and null settings are left alone. The defaults are written into the bound object
 * itself.
 */
using Microsoft.AspNetCore.Components;
using Pelvevan.Models.EditModel;
using Pelvevan.Models.Template;

namespace Pelvevan.Blazor.Editor.Components.Solution.BusinessEntityComp.EditTab.PropertiesComponents;

/// <summary>The size a property shown as a barcode is drawn with.</summary>
public partial class BarcodeSettingsComponent : PelvevanSolutionComponentBase
{
    [Parameter] public BarcodeSettings BarcodeSettings { get; set; }

    protected override void OnParametersSet()
    {
        if (BarcodeSettings == null) return;
        BarcodeSettings.Witdh ??= new Sizing { Value = 200, Type = "px" };
        BarcodeSettings.Height ??= new Sizing { Value = 80, Type = "px" };
    }
}
