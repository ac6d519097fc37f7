// Stand-in for Syncfusion Blazor (namespace Syncfusion.Blazor.DropDowns), made for this project:
// the configuration children of SfDropDownList and SfComboBox. They render nothing and register
// themselves with the drop-down they sit in through its cascading value.
using Microsoft.AspNetCore.Components;

namespace Syncfusion.Blazor.DropDowns;

/// <summary>Names of the item members that give the text, value, group and icon of each item.</summary>
public class DropDownListFieldSettings : ComponentBase
{
    [CascadingParameter] private IFieldSettingsHost Host { get; set; }
    [Parameter] public string Text { get; set; }
    [Parameter] public string Value { get; set; }
    [Parameter] public string GroupBy { get; set; }
    [Parameter] public string IconCss { get; set; }

    protected override void OnParametersSet() => Host?.SetFields(Text, Value, GroupBy, IconCss);
}

/// <summary>Names of the item members that give the text and value of each item.</summary>
public class ComboBoxFieldSettings : ComponentBase
{
    [CascadingParameter] private IFieldSettingsHost Host { get; set; }
    [Parameter] public string Text { get; set; }
    [Parameter] public string Value { get; set; }

    protected override void OnParametersSet() => Host?.SetFields(Text, Value, null, null);
}

/// <summary>Item and selected-value templates of a SfDropDownList.</summary>
public class DropDownListTemplates<TItem> : ComponentBase
{
    private readonly RenderFragmentHolder<TItem> holder = new();
    [CascadingParameter] private ITemplateHost<TItem> Host { get; set; }
    [Parameter] public RenderFragment<TItem> ItemTemplate { get; set; }
    [Parameter] public RenderFragment<TItem> ValueTemplate { get; set; }

    protected override void OnParametersSet()
    {
        holder.ItemTemplate = ItemTemplate;
        holder.ValueTemplate = ValueTemplate;
        Host?.SetTemplates(holder);
    }
}

/// <summary>Events of a SfDropDownList.</summary>
public class DropDownListEvents<TValue, TItem> : ComponentBase, IDropDownEvents<TValue, TItem>
{
    [CascadingParameter] private DropDownBase<TValue, TItem> Parent { get; set; }
    [Parameter] public EventCallback<ChangeEventArgs<TValue, TItem>> ValueChange { get; set; }
    [Parameter] public EventCallback<SelectEventArgs<TItem>> OnValueSelect { get; set; }

    protected override void OnInitialized() => Parent?.SetEvents(this);
}

/// <summary>Events of a SfComboBox.</summary>
public class ComboBoxEvents<TValue, TItem> : ComponentBase, IDropDownEvents<TValue, TItem>
{
    [CascadingParameter] private DropDownBase<TValue, TItem> Parent { get; set; }
    [Parameter] public EventCallback<ChangeEventArgs<TValue, TItem>> ValueChange { get; set; }
    [Parameter] public EventCallback<SelectEventArgs<TItem>> OnValueSelect { get; set; }

    protected override void OnInitialized() => Parent?.SetEvents(this);
}
