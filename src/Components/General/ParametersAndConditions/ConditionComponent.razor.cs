/*
 * A Blazor component that edits the enable constraints of a cascaded copy action. Each time
 * parameters are set, it looks up the source business entity in the cascaded list. When the copy
 * action's source has changed, it also reloads that source base entity's properties on a
 * background task. Constraints are added to and removed from the copy action directly, and picking
 * a property copies its mapped data type onto the constraint. Search operators are loaded once
 * into a static list that all instances share.
 */
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Models.EditModel.CopyAction;
using Pelvevan.Models.EditModel;
using Pelvevan.Models.ViewModels;
using Syncfusion.Blazor.DropDowns;
using Microsoft.AspNetCore.Components;
using Pelvevan.Services.EditorServices;
using Order = Pelvevan.Models.EditModel.CopyAction.Order;
using Property = Pelvevan.Models.EditModel.Property;

namespace Pelvevan.Blazor.Editor.Components.General.ParametersAndConditions;

public partial class ConditionComponent
{
    [CascadingParameter(Name = "CopyAction")]
    public CopyActionEditModel CopyAction { get; set; }
     
    [CascadingParameter(Name = "BeList")]
    public List<BusinessEntityEditModel> BeList { get; set; }
    [Inject] IEditorService ES { get; set; } = null;
    [Inject] IBusinessEntityEditService beService { get; set; } = null;
    [Inject] private IBaseEntityEditService baseService { get; set; } = null;
    private BusinessEntityEditModel sourceBeem;
    /// <summary>
    /// Static, so the first instance's OnInitialized fills it and every later instance reuses it.
    /// </summary>
    private static List<PelvevanComboBoxModel> searchOperators;
    [Parameter]
    public string Title { get; set; }
    private string sourceName;
    
    protected override async Task OnParametersSetAsync()
    {
        await UpdateBEList();
        
        // Properties load on first use and again whenever the copy action's source changes;
        // otherwise later parameter changes reuse them.
        if(propList == null || loadedSource != CopyAction?.Source)
        {
            loadedSource = CopyAction?.Source;
            await LoadBaseEntityProperties();
        }
    }

    protected override void OnInitialized()
    {
        if(searchOperators == null)
            searchOperators = ES.GetExtendedSearchOperators();
    }

    /// <summary>
    /// Per instance, and reloaded when the copy action's source changes.
    /// </summary>
    private List<Property> propList = null;
    /// <summary>
    /// Holds the source name that propList was last loaded for, so OnParametersSetAsync can tell
    /// when the source has changed.
    /// </summary>
    private string loadedSource;

    private async Task LoadBaseEntityProperties()
    {
        await Task.Run(() =>
        {
            // A null or empty source gives an empty list rather than null, so UpdateDataType can
            // still search propList.
            if(!string.IsNullOrEmpty(CopyAction.Source))
            {
                var be_list = baseService.GetBaseEntityList(Solution);
                // Matching is by exact name, and no match also leaves propList empty.
                var be = be_list.FirstOrDefault(x => x.Name == CopyAction.Source);
                if(be != null)
                    propList = be.Properties.Property.ToList();
                else
                    propList = new List<Property>();
            }
            else
            {
                propList = new List<Property>();
            }
        });
        
        await InvokeAsync(StateHasChanged);
    }

    private async Task AddNew()
    {
        if(sourceBeem == null)
        {
            await UpdateBEList();
        }
        
        // Creates the container and its list on demand, so the first constraint can be added to a
        // copy action that has none.
        CopyAction.EnableConstraints ??= new();
        CopyAction.EnableConstraints.Constraint ??= new();
        CopyAction.EnableConstraints.Constraint.Add(new());
    }

    public async Task UpdateBEList()
    {
        await Task.Run(() =>
        {
            // sourceBeem is looked up again only when the source differs from the cached
            // sourceName.
            if(CopyAction != null && CopyAction.Source != sourceName)
            {
                sourceName = CopyAction.Source;
                sourceBeem = BeList.FirstOrDefault(x => x.Name == sourceName);
            }
        });

        await InvokeAsync(StateHasChanged);
    }

    private void UpdateDataType(ConstraintEditModel cons)
    {
        var prop = propList.FirstOrDefault(x => x.BaseEntityPropertyName == cons.PropertyName);
        // When no property matches, the constraint keeps whatever DataType it had before.
        if(prop != default)
        {
            cons.DataType = GetDataType(prop);
        }
        StateHasChanged();
    }
    
    private string GetDataType(Property prop)
    {
        // Only "bool" is renamed (to "boolean"); the other known names pass through unchanged, and
        // any unlisted type becomes an empty string.
        return prop.DataType switch
        {
            "oledbimage" => "oledbimage",
            "bool" => "boolean",
            "string" => "string",
            "date" => "date",
            "time" => "time",
            "datetime" => "datetime",
            "int" => "int",
            "float" => "float",
            "guid" => "guid",
            _ => ""
        };
    }

    private void Remove(ConstraintEditModel cons)
    {
        CopyAction.EnableConstraints.Constraint.Remove(cons);
    }
}
