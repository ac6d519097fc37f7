/*
 * Backs a Blazor component for editing one property's Label. OnParametersSet looks up the matching
 * base property from the edit model and gathers the distinct header texts of the base entity's
 * properties. The event handlers write into the Label parameter: picking a barcode or QR view adds
 * default sizing, and the navigation handlers open the dialog and close it again on a valid
 * submit.
 */
using Microsoft.AspNetCore.Components;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Services.EditorServices;
using Pelvevan.Blazor.Editor.Services;

namespace Pelvevan.Blazor.Editor.Components.Solution.BusinessEntityComp.EditTab.PropertiesComponents;

public partial class LabelComponent : PelvevanSolutionComponentBase
{
    [Parameter] public Label Label { get; set; }

    [Parameter] public string PropertyName { get; set; }

    [Parameter] public BusinessEntityEditModel BSEditModel { get; set; }

    [Parameter] public BaseEntity BusinessBaseEntity { get; set; } = null;

    bool isMultiDomain = false;

    /// <summary>
    /// Never cleared, so later parameter passes add to it; the Distinct call in OnParametersSet
    /// leaves each header text only once.
    /// </summary>
    List<string> headerTextList = new List<string>();

    /// <summary>
    /// StringValue is the key CheckLabelBarcodeSetting compares against, and Text is what the
    /// dropdown displays.
    /// </summary>
    List<Pelvevan.Models.ViewModels.PelvevanComboBoxModel> ViewTypeList = new List<Pelvevan.Models.ViewModels.PelvevanComboBoxModel>()
    {
        new Pelvevan.Models.ViewModels.PelvevanComboBoxModel()
        {
            StringValue = "Default",
            Text="Default"
        },
        new Pelvevan.Models.ViewModels.PelvevanComboBoxModel()
        {
            StringValue = "QRCode",
            Text="QR Code"
        },
        new Pelvevan.Models.ViewModels.PelvevanComboBoxModel()
        {
            StringValue = "BarCode",
            Text="Barcode"
        },
        new Pelvevan.Models.ViewModels.PelvevanComboBoxModel()
        {
            StringValue = "BooleanIcon",
            Text="Boolean Icon"
        }

    };

    string trueIcon;
    string falseIcon;

    bool showNavDialog = false;

    private void EditNaviation()
    {
        // Creates an empty navigation object first, so the dialog never opens with a null
        // Navigate.
        if (Label.Navigate is null)
        {
            Label.Navigate = new Pelvevan.Models.Navigation.NewNavigationUrl();
        }

        showNavDialog = true;
    }

    Pelvevan.Models.EditModel.Property BaseEntityProperty;

    [Inject] IBaseEntityEditService bees { get; set; } = null;
    [Inject] IBaseModelDataStorageService baseModelService { get; set; } = null;
    protected override void OnParametersSet()
    {
        if (BSEditModel is not null)
        {
            var modelEdit = BSEditModel.BaseEntities.First();
            BaseEntityProperty = BSEditModel.GetBaseProperty(PropertyName);
        }

        // With no base entity, or one with no properties, the header list is left as it was.
        if (BusinessBaseEntity is not null && BusinessBaseEntity.Property.Count > 0)
        {
            foreach (var property in BusinessBaseEntity.Property)
            {
                // Properties whose label has a null or empty HeaderText are skipped.
                if (!string.IsNullOrEmpty(property.Label.HeaderText))
                {
                    headerTextList.Add(property.Label.HeaderText);
                }
            }

            headerTextList = headerTextList.Distinct().ToList();

            StateHasChanged();

        }

        base.OnParametersSet();

    }

    void ViewTypeChange(Microsoft.AspNetCore.Components.ChangeEventArgs args)
    {
        string value = args.Value.ToString();
    }

    void CheckLabelBarcodeSetting(Syncfusion.Blazor.DropDowns.ChangeEventArgs<string, Pelvevan.Models.ViewModels.PelvevanComboBoxModel> args)
    {
        // Only the "BarCode" and "QRCode" values need sizing. Existing settings are kept, so
        // choosing "QRCode" on a label without settings gives 200px by 100px, while switching back
        // and forth keeps earlier edits.
        if (args.Value.ToString() == "BarCode" || args.Value.ToString() == "QRCode")
        {
            if (Label.BarcodeSettings is null)
            {
                Label.BarcodeSettings = new Pelvevan.Models.EditModel.BarcodeSettings()
                {
                    Witdh = new Pelvevan.Models.Template.Sizing()
                    {
                        Value = 200,
                        Type = "px"

                    },
                    Height = new Pelvevan.Models.Template.Sizing()
                    {
                        Value = 100,
                        Type = "px"
                    }

                };
            }

        }
    }

    private void NavigationValidSubmit()
    {
        // Clearing the flag and re-rendering hides the dialog after its form validates.
        showNavDialog = false;
        StateHasChanged();
    }
}
