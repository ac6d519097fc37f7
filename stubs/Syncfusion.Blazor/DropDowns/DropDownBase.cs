// Stand-in for Syncfusion Blazor (namespace Syncfusion.Blazor.DropDowns), made for this project:
// what SfDropDownList and SfComboBox share. Items come from DataSource; their text, value, group
// and icon are read by reflection through the field settings (a primitive item is its own text
// and value). Selecting raises OnValueSelect (cancelable), then ValueChanged and ValueChange.
// A new Value from the parent that is one of the items raises ValueChange with IsInteracted false.
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Syncfusion.Blazor.DropDowns;

public abstract class DropDownBase<TValue, TItem> : ComponentBase, IFieldSettingsHost, ITemplateHost<TItem>
{
    [Parameter] public TValue Value { get; set; }
    [Parameter] public EventCallback<TValue> ValueChanged { get; set; }
    [Parameter] public Expression<Func<TValue>> ValueExpression { get; set; }
    [Parameter] public IEnumerable<TItem> DataSource { get; set; }
    [Parameter] public bool AllowFiltering { get; set; }
    [Parameter] public FilterType FilterType { get; set; } = FilterType.Contains;
    [Parameter] public bool AllowCustom { get; set; }
    [Parameter] public string Placeholder { get; set; }
    [Parameter] public bool ShowClearButton { get; set; }
    [Parameter] public string CssClass { get; set; }
    [Parameter] public bool Enabled { get; set; } = true;
    [Parameter] public RenderFragment ChildContent { get; set; }

    private string textField, valueField, groupByField, iconCssField;
    private IDropDownEvents<TValue, TItem> events;
    private RenderFragmentHolder<TItem> templates;
    private bool initialized;
    private TValue lastParameter;

    private protected TValue current;
    private protected bool popupOpen;
    private protected int zIndex = 1000;

    private protected RenderFragment<TItem> ItemTemplate => templates?.ItemTemplate;
    private protected RenderFragment<TItem> ValueTemplate => templates?.ValueTemplate;

    void IFieldSettingsHost.SetFields(string text, string value, string groupBy, string iconCss)
    {
        if (text == textField && value == valueField && groupBy == groupByField && iconCss == iconCssField) return;
        (textField, valueField, groupByField, iconCssField) = (text, value, groupBy, iconCss);
        StateHasChanged();
    }

    void ITemplateHost<TItem>.SetTemplates(RenderFragmentHolder<TItem> holder)
    {
        if (templates == holder) return;
        templates = holder;
        StateHasChanged();
    }

    internal void SetEvents(IDropDownEvents<TValue, TItem> source) => events = source;

    protected override async Task OnParametersSetAsync()
    {
        if (!initialized)
        {
            initialized = true;
            lastParameter = current = Value;
            return;
        }
        if (EqualityComparer<TValue>.Default.Equals(Value, lastParameter)) return;
        lastParameter = Value;
        if (EqualityComparer<TValue>.Default.Equals(Value, current)) return;
        current = Value;
        // Reported only when the new value is one of the items, so ItemData is always set here.
        if (HasItem(current)) await RaiseValueChange(FindItem(current), false);
    }

    private protected List<TItem> Items() => DataSource?.ToList() ?? new List<TItem>();

    private protected TValue ItemValue(TItem item)
    {
        object raw = string.IsNullOrEmpty(valueField) ? item : StandInSupport.ReadMember(item, valueField);
        if (StandInSupport.TryConvert(raw, out TValue value)) return value;
        return item is TValue itself ? itself : default;
    }

    private protected string ItemText(TItem item)
    {
        if (item == null) return "";
        var field = !string.IsNullOrEmpty(textField) ? textField : valueField;
        var raw = string.IsNullOrEmpty(field) ? item : StandInSupport.ReadMember(item, field);
        return raw?.ToString() ?? "";
    }

    private protected TItem FindItem(TValue value)
    {
        foreach (var item in Items())
            if (EqualityComparer<TValue>.Default.Equals(ItemValue(item), value)) return item;
        return default;
    }

    private protected bool HasItem(TValue value) =>
        Items().Any(item => EqualityComparer<TValue>.Default.Equals(ItemValue(item), value));

    /// <summary>The text shown for the current value: its item's text, or the value itself when no item has it.</summary>
    private protected string CurrentText()
    {
        if (current == null) return "";
        if (HasItem(current)) return ItemText(FindItem(current));
        return current is string or IConvertible ? current.ToString() : "";
    }

    /// <summary>
    /// FilterType is never read, so the typed text always matches by a case-insensitive Contains on
    /// the item text. Syncfusion matches by the chosen FilterType (StartsWith, EndsWith or
    /// Contains).
    /// </summary>
    private protected IEnumerable<TItem> Filtered(string filter) =>
        string.IsNullOrEmpty(filter)
            ? Items()
            : Items().Where(item => ItemText(item).Contains(filter, StringComparison.CurrentCultureIgnoreCase));

    private protected virtual Task OnValueCommitted(TValue value) => Task.CompletedTask;

    private Task RaiseValueChange(TItem item, bool interacted) =>
        events == null ? Task.CompletedTask
            : events.ValueChange.InvokeAsync(new ChangeEventArgs<TValue, TItem> { Value = current, ItemData = item, IsInteracted = interacted });

    /// <summary>Takes an item chosen by the user, unless OnValueSelect cancels it.</summary>
    private protected async Task SelectItem(TItem item)
    {
        popupOpen = false;
        if (events != null && events.OnValueSelect.HasDelegate)
        {
            var select = new SelectEventArgs<TItem> { ItemData = item };
            await events.OnValueSelect.InvokeAsync(select);
            if (select.Cancel) return;
        }
        await SetValue(ItemValue(item), item, true);
    }

    /// <summary>Sets the value (state first, then ValueChanged, ValueChange and OnValueCommitted).</summary>
    private protected async Task SetValue(TValue value, TItem item, bool interacted)
    {
        popupOpen = false;
        if (EqualityComparer<TValue>.Default.Equals(value, current)) return;
        current = value;
        await ValueChanged.InvokeAsync(value);
        await RaiseValueChange(item, interacted);
        await OnValueCommitted(value);
    }

    /// <summary>The list of the popup: items (grouped when GroupBy is set), each shown through ItemTemplate or its text.</summary>
    private protected void RenderList(RenderTreeBuilder builder, IEnumerable<TItem> items)
    {
        var list = items.ToList();
        if (list.Count == 0)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "e-content e-no-data");
            builder.AddContent(2, "No records found");
            builder.CloseElement();
            return;
        }
        var groups = string.IsNullOrEmpty(groupByField)
            ? new[] { (Key: (string)null, Items: list) }
            : list.GroupBy(item => StandInSupport.ReadMember(item, groupByField)?.ToString() ?? "")
                  .Select(g => (Key: g.Key, Items: g.ToList())).ToArray();
        builder.OpenElement(3, "ul");
        builder.AddAttribute(4, "class", "e-list-parent e-ul");
        builder.AddAttribute(5, "role", "listbox");
        builder.AddAttribute(6, "style", "list-style:none;margin:0;padding:0");
        foreach (var group in groups)
        {
            if (group.Key != null)
            {
                builder.OpenElement(7, "li");
                builder.AddAttribute(8, "class", "e-list-group-item");
                builder.AddAttribute(9, "style", "font-weight:bold;padding:4px 8px");
                builder.AddContent(10, group.Key);
                builder.CloseElement();
            }
            foreach (var item in group.Items)
            {
                var selected = EqualityComparer<TValue>.Default.Equals(ItemValue(item), current) && current != null;
                builder.OpenElement(11, "li");
                builder.AddAttribute(12, "class", selected ? "e-list-item e-active" : "e-list-item");
                builder.AddAttribute(13, "role", "option");
                builder.AddAttribute(14, "aria-selected", selected ? "true" : "false");
                builder.AddAttribute(15, "style", "cursor:pointer;padding:4px 8px" + (selected ? ";background:#e3e3e3" : ""));
                // mousedown (with the default prevented) keeps the focus in the input, so a combo
                // box does not first commit its half-typed text on blur.
                builder.AddAttribute(16, "onmousedown", EventCallback.Factory.Create<MouseEventArgs>(this, () => SelectItem(item)));
                builder.AddEventPreventDefaultAttribute(17, "onmousedown", true);
                if (!string.IsNullOrEmpty(iconCssField))
                {
                    builder.OpenElement(18, "span");
                    builder.AddAttribute(19, "class", StandInSupport.Classes("e-list-icon", StandInSupport.ReadMember(item, iconCssField)?.ToString()));
                    builder.CloseElement();
                }
                if (ItemTemplate != null) builder.AddContent(20, ItemTemplate(item));
                else builder.AddContent(21, ItemText(item));
                builder.CloseElement();
            }
        }
        builder.CloseElement();
    }

    /// <summary>A transparent layer under the popup: a click outside the popup closes it.</summary>
    private protected void RenderOutsideCatcher(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "e-ddl-outside");
        builder.AddAttribute(2, "style", $"position:fixed;inset:0;z-index:{zIndex - 1}");
        builder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ClosePopup));
        builder.CloseElement();
    }

    private protected virtual void ClosePopup() => popupOpen = false;

    private protected string PopupStyle() =>
        $"position:absolute;left:0;top:100%;min-width:100%;max-height:300px;overflow:auto;z-index:{zIndex};background:#fff;border:1px solid #ccc;box-shadow:0 2px 6px rgba(0,0,0,.2)";

    private protected void RenderCascade(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CascadingValue<DropDownBase<TValue, TItem>>>(0);
        builder.AddComponentParameter(1, "Value", this);
        builder.AddComponentParameter(2, "IsFixed", true);
        builder.AddComponentParameter(3, "ChildContent", ChildContent);
        builder.CloseComponent();
    }
}
