/*
 * Lists the lookups of the Solution for selection. It loads them once at initialization and then
 * removes any named in ExcludedLookup on each parameter pass. Value changes are reported
 * synchronously through the ValueChanged action.
 */
using Blazored.Modal;
using Microsoft.AspNetCore.Components;
using Pelvevan.Blazor.Editor.Services;
using Pelvevan.Application;
using Pelvevan.Models.EditModel.Lookup;
using Pelvevan.Services.EditorServices;
using Pelvevan.Models.EditModel;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using Pelvevan.Models;

namespace Pelvevan.Blazor.Editor.Components.General.Dropdowns;

public partial class LookupDropDownComponent
{
    [Inject] private ILookupEditService editService { get; set; } = null!;


    [Parameter] public bool IsRequired { get; set; } = true;

    private string value;

    [Parameter]
    public string Value
    {
        get => value;
        set
        {
            if (value is not null)
            {
                if (this.value != value)
                {
                    // Called before the field is updated, and skipped for null or unchanged
                    // values.
                    ValueChanged?.Invoke(value);
                }
            }

            this.value = value;
        }
    }

    [Parameter]
    public Action<string> ValueChanged { get; set; }

    [Parameter]
    public string[] ExcludedLookup { get; set; }


    public bool Enabled { get; set; } = true;
    private List<LookUpEditModel> lookupList;



    protected override void OnInitialized()
    {

        if (lookupList == null)
        {
            lookupList ??= new List<LookUpEditModel>();

            // Loaded once per component instance; later parameter passes reuse and trim this same
            // list.
            lookupList = editService.GetLookups(Solution).ToList();
        }
    }

    protected override void OnParametersSet()
    {
        // Removal edits the cached list in place, so a lookup stays hidden after its name leaves
        // ExcludedLookup. For each name, only the first lookup with that Name is removed.
        if (ExcludedLookup != null)
        {
            foreach (var ex in ExcludedLookup)
            {
                var lookup = lookupList.FirstOrDefault(x => x.Name == ex);
                if (lookup != null)
                    lookupList.Remove(lookup);
            }
        }
    }
}
