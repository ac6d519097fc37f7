/*
 * Edits the visibility constraints of a copy action. Each time parameters are set, it finds the
 * source business entity in the cascaded list, and it reloads the base entity's property list
 * whenever the copy action's Source differs from the Source last loaded. Adding a constraint
 * creates any missing containers before appending, and removing one deletes it by reference.
 * Choosing a property for a constraint sets the constraint's data type from that property.
 */
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Models.EditModel;
using Pelvevan.Models.ViewModels;
using Pelvevan.Services.EditorServices;
using Pelvevan.Blazor.Editor.Components.General;
using Pelvevan.Models.EditModel.CopyAction;
using Microsoft.AspNetCore.Components;
using Property = Pelvevan.Models.EditModel.Property;

namespace Pelvevan.Blazor.Editor.Components.Solution.CopyActions;

public partial class VisibilityConstraintsComponent : PelvevanSolutionComponentBase
{
    [CascadingParameter(Name = "CopyAction")] 
    public CopyActionEditModel CopyAction { get; set; }
    
    [CascadingParameter(Name = "BeList")]    
    public List<BusinessEntityEditModel> BeList { get; set; }

    BusinessEntityEditModel sourceBeem;

    [Inject] 
    private IBaseEntityEditService baseService { get; set; } = null;
    
    [Inject] 
    private IEditorService ES { get; set; } = null;

    /// <summary>
    /// Static, so every instance shares it; the first instance to find it null fills it in
    /// OnInitialized.
    /// </summary>
    static List<PelvevanComboBoxModel> searchOperators;

    /// <summary>
    /// The Source that sourceBeem was last resolved for, so UpdateBEList looks the entity up again
    /// only when Source changes.
    /// </summary>
    string sourceName;

    /// <summary>
    /// Held per instance of this component. It is reloaded when the copy action's Source changes.
    /// </summary>
    List<Property> propList;

    /// <summary>
    /// The Source that propList was loaded for.
    /// </summary>
    string propListSource;

    [Inject]
    private IBusinessEntityEditService beService { get; set; } = null;

    

    protected override async Task OnParametersSetAsync()
    {
        await UpdateBEList();

        // A null propList means nothing has been loaded yet; the comparison catches any change of
        // Source, including a change to null.
        if (propList == null || CopyAction?.Source != propListSource)
        {
            propListSource = CopyAction?.Source;
            await LoadBaseEntityProperties();
        }
    }

    protected override void OnInitialized()
    {
        if (searchOperators == null)
            searchOperators = ES.GetExtendedSearchOperators();
    }

    private async Task LoadBaseEntityProperties()
    {
        await Task.Run(() =>
        {
            // An empty Source, or no base entity with that name, gives an empty list rather than
            // null, so UpdateDataType can always search it.
            if (!string.IsNullOrEmpty(CopyAction.Source))
            {
                var beList = baseService.GetBaseEntityList(Solution);
                var be = beList.FirstOrDefault(x => x.Name == CopyAction.Source);

                if (be != null)
                {
                    propList = be.Properties.Property.ToList();
                }
                else
                {
                    propList = new List<Property>();
                }
            }
            else
            {
                propList = new List<Property>();
            }
        });
        await InvokeAsync(StateHasChanged);
    }

    async Task AddNew()
    {
        // If Source has not changed since the last lookup, UpdateBEList does nothing and
        // sourceBeem stays null.
        if (sourceBeem == null)
        {
            await UpdateBEList();
        }

        // Creates the containers only when they are missing, so existing constraints are kept.
        CopyAction.VisibleConstraints ??= new ConstraintsEditModel();
        CopyAction.VisibleConstraints.Constraint ??= new();

        CopyAction.VisibleConstraints.Constraint.Add(new());
    }

    void Remove(ConstraintEditModel cons)
    {
        CopyAction.VisibleConstraints.Constraint.Remove(cons);
    }

    private bool FindByName(BusinessEntityEditModel x)
    {
        return x.Name == this.sourceName;
    }

    public async Task UpdateBEList()
    {
        await Task.Run(() =>
        {
            if (CopyAction != null && CopyAction.Source != sourceName)
            {
                this.sourceName = this.CopyAction.Source;
                this.sourceBeem = BeList.FirstOrDefault(FindByName);
            }
        });
        await InvokeAsync(StateHasChanged);
    }

    void UpdateDataType(ConstraintEditModel cons)
    {
        // A constraint is matched to a property by BaseEntityPropertyName; with no match, DataType
        // keeps its old value.
        var prop = propList.FirstOrDefault(x => x.BaseEntityPropertyName == cons.PropertyName);

        if(prop != null)
        {
            cons.DataType = GetDataType(prop);
        }

        StateHasChanged();
    }

    string GetDataType(Property prop)
    {
        // Most type names pass through unchanged, but "bool" becomes "boolean", and any unlisted
        // name, such as "decimal", becomes an empty string.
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
            _ => "",
        };
    }
}
