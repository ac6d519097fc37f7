/*
 * Renders an editor for a single GProperty as a two-column table: text boxes and a lookup combo
 * box on the left, on/off switches on the right. The render tree is built by hand, and each helper
 * wraps its markup in a region. Edits are written straight back into GProperty through setter
 * lambdas. Switch changes and lookup selections also invoke UpdateState so the parent can refresh.
 * A lookup selection is additionally passed to gModelFactory.UpdateLookup together with the base
 * class's Solution and the cascaded GController. The lookup options are loaded once, when the
 * component initializes.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Pelvevan.Blazor.Editor.Models;
using Pelvevan.Blazor.Editor.Services;
using Pelvevan.Models.EditModel.Lookup;
using Pelvevan.Services.EditorServices;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.DropDowns;

namespace Pelvevan.Blazor.Editor.Components.Solution.Controllers.CodeGeneratorComponents;

public class GPropertyEditComponent : PelvevanSolutionComponentBase
{
    [Inject]
    private IGeneratorModelFactory gModelFactory { get; set; } = null!;

    [Inject]
    private ILookupEditService lookupES { get; set; } = null!;

    [CascadingParameter(Name = "GController")]
    public GController GController { get; set; }

    [Parameter]
    public GProperty GProperty { get; set; }

    [Parameter]
    public EventCallback UpdateState { get; set; }

    /// <summary>
    /// Filled only in OnInitialized, so it is not reloaded when parameters change on later renders.
    /// </summary>
    private List<LookUpEditModel> lookupList;

    protected override void OnInitialized()
    {
        // ToList materializes the lookups once, so every render and filter reuses the same list
        // instead of querying the service again.
        lookupList = lookupES.GetLookups(Solution).ToList();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // With no GProperty the component renders nothing at all, not even the outer div.
        if (GProperty == null)
        {
            return;
        }

        // Sequence numbers are fixed literals so Blazor's diffing can match the same elements
        // across renders; they must stay constant and not be computed at runtime.
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex flex-column");
        builder.OpenElement(2, "table");
        builder.AddAttribute(3, "class", "table");
        builder.OpenElement(4, "tbody");
        builder.OpenElement(5, "tr");

        builder.OpenElement(6, "td");
        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "px-2");
        // Each helper call receives its own outer sequence number (9 to 14 here). The helper's
        // region scopes its inner numbers under it. Type is shown read-only.
        AddTextField(builder, 9, "Type", GProperty.Type, value => GProperty.Type = value, () => GProperty.Type, enabled: false);
        // When CustomName is empty, the box shows BaseEntityName as a greyed hint.
        AddTextField(builder, 10, "CustomName", GProperty.CustomName, value => GProperty.CustomName = value, () => GProperty.CustomName, placeholder: GProperty.BaseEntityName);
        AddTextField(builder, 11, "BaseEntityName", GProperty.BaseEntityName, value => GProperty.BaseEntityName = value, () => GProperty.BaseEntityName);
        AddTextField(builder, 12, "SetType", GProperty.SetType, value => GProperty.SetType = value, () => GProperty.SetType, placeholder: "Default is set");
        AddTextField(builder, 13, "Summery", GProperty.Summery, value => GProperty.Summery = value, () => GProperty.Summery, multiline: true);
        AddLookupField(builder, 14);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(15, "td");
        builder.OpenElement(16, "div");
        builder.AddAttribute(17, "class", "d-flex flex-column px-2");
        AddSwitch(builder, 18, "Enable", GProperty.Enable, value => GProperty.Enable = value, () => GProperty.Enable);
        AddSwitch(builder, 19, "IsNullable", GProperty.IsNullable, value => GProperty.IsNullable = value, () => GProperty.IsNullable);
        AddSwitch(builder, 20, "KeyProperty", GProperty.KeyProperty, value => GProperty.KeyProperty = value, () => GProperty.KeyProperty);
        AddSwitch(builder, 21, "Required", GProperty.Required, value => GProperty.Required = value, () => GProperty.Required);
        builder.CloseElement();
        builder.CloseElement();

        // Closes the tr, tbody, table and outer div, in reverse order of opening; the counts must
        // match the OpenElement calls above.
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    private void AddTextField(RenderTreeBuilder builder, int sequence, string label, string value, Action<string> setValue,
        Expression<Func<string>> valueExpression, bool enabled = true, string? placeholder = null, bool multiline = false)
    {
        // The region gives this call's inner sequence numbers their own scope, so every call can
        // reuse 0 to 10 without clashing with sibling fields.
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "mt-1");
        builder.OpenElement(2, "span");
        builder.AddContent(3, label);
        builder.CloseElement();

        builder.OpenComponent<Syncfusion.Blazor.Inputs.SfTextBox>(4);
        // Optional parameters are added only when they differ from the defaults. Skipping a fixed
        // sequence number is allowed, so the diff stays stable.
        if (!enabled)
        {
            builder.AddComponentParameter(5, "Enabled", false);
        }
        if (placeholder != null)
        {
            builder.AddComponentParameter(6, "Placeholder", placeholder);
        }
        if (multiline)
        {
            builder.AddComponentParameter(7, "Multiline", true);
        }
        builder.AddComponentParameter(8, "Value", value);
        // ValueChanged only writes into GProperty; typing in a text box does not invoke
        // UpdateState, unlike the switches and the lookup selection.
        builder.AddComponentParameter(9, "ValueChanged", EventCallback.Factory.Create(this, setValue));
        builder.AddComponentParameter(10, "ValueExpression", valueExpression);
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseRegion();
    }

    private void AddLookupField(RenderTreeBuilder builder, int sequence)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "mt-1");
        builder.OpenElement(2, "span");
        builder.AddContent(3, "LookupName");
        builder.CloseElement();

        builder.OpenComponent<SfComboBox<string, LookUpEditModel>>(4);
        builder.AddComponentParameter(5, "AllowFiltering", true);
        builder.AddComponentParameter(6, "FilterType", Syncfusion.Blazor.DropDowns.FilterType.Contains);
        // The hint text is cleared once a lookup name is set, so it does not sit behind an
        // existing value.
        builder.AddComponentParameter(7, "Placeholder", string.IsNullOrEmpty(GProperty.LookupName) ? "Select a Lookup" : "");
        builder.AddComponentParameter(8, "DataSource", (IEnumerable<LookUpEditModel>)lookupList);
        builder.AddComponentParameter(9, "Value", GProperty.LookupName);
        // Typing or selecting stores the name directly. A selection from the list additionally
        // goes through LookupSelected.
        builder.AddComponentParameter(10, "ValueChanged", EventCallback.Factory.Create(this, (Action<string>)(value => GProperty.LookupName = value)));
        builder.AddComponentParameter(11, "ValueExpression", (Expression<Func<string>>)(() => GProperty.LookupName));
        // Syncfusion reads events and field mapping from child components. Both Value and Text map
        // to the Name property, so the bound string is the lookup's Name.
        builder.AddAttribute(12, "ChildContent", (RenderFragment)(child =>
        {
            child.OpenComponent<ComboBoxEvents<string, LookUpEditModel>>(0);
            child.AddComponentParameter(1, "OnValueSelect", EventCallback.Factory.Create<SelectEventArgs<LookUpEditModel>>(this, LookupSelected));
            child.CloseComponent();

            child.OpenComponent<ComboBoxFieldSettings>(2);
            child.AddComponentParameter(3, "Value", "Name");
            child.AddComponentParameter(4, "Text", "Name");
            child.CloseComponent();
        }));
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseRegion();
    }

    private void AddSwitch(RenderTreeBuilder builder, int sequence, string label, bool value, Action<bool> setValue,
        Expression<Func<bool>> valueExpression)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex justify-content-between mx-2 mt-4");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "me-2");
        builder.AddContent(4, label);
        builder.CloseElement();

        builder.OpenComponent<SfSwitch<bool>>(5);
        // Two callbacks are wired here: CheckedChanged stores the new value in GProperty, and
        // ValueChange notifies the parent through GPropertyChanged.
        builder.AddComponentParameter(6, "ValueChange", EventCallback.Factory.Create<ChangeEventArgs<bool>>(this, GPropertyChanged));
        builder.AddComponentParameter(7, "Checked", value);
        builder.AddComponentParameter(8, "CheckedChanged", EventCallback.Factory.Create(this, setValue));
        builder.AddComponentParameter(9, "CheckedExpression", valueExpression);
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// The event arguments are not used; any switch change simply tells the parent to refresh.
    /// </summary>
    private async Task GPropertyChanged(ChangeEventArgs<bool> args)
    {
        await UpdateState.InvokeAsync();
    } 

    /// <summary>
    /// Passes the selected item's Name to the model factory along with the solution, controller and
    /// property, then notifies the parent.
    /// </summary>
    private async Task LookupSelected(SelectEventArgs<LookUpEditModel> args)
    {
        gModelFactory.UpdateLookup(Solution, GController, GProperty, args.ItemData.Name);
        await UpdateState.InvokeAsync();
    }
}
