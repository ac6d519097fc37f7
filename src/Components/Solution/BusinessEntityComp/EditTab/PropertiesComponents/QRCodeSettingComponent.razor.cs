using Microsoft.AspNetCore.Components;
using Pelvevan.Models.EditModel;
using Pelvevan.Models.Template;

namespace Pelvevan.Blazor.Editor.Components.Solution.BusinessEntityComp.EditTab.PropertiesComponents;

/// <summary>The size a property shown as a QR code is drawn with (square by default).</summary>
public partial class QRCodeSettingComponent : PelvevanSolutionComponentBase
{
    [Parameter] public BarcodeSettings BarcodeSettings { get; set; }

    protected override void OnParametersSet()
    {
        if (BarcodeSettings == null) return;
        BarcodeSettings.Witdh ??= new Sizing { Value = 150, Type = "px" };
        BarcodeSettings.Height ??= new Sizing { Value = 150, Type = "px" };
    }
}
