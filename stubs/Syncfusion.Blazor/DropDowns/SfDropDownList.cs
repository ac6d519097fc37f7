// Stand-in for Syncfusion Blazor's SfDropDownList<TValue, TItem> (Syncfusion.Blazor.DropDowns),
// made for this project: a plain-HTML drop-down that shows the selected item (through ValueTemplate
// when given) and opens a list of the DataSource items, optionally with a filter box.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Inputs;

namespace Syncfusion.Blazor.DropDowns;

[CascadingTypeParameter(nameof(TValue))]
[CascadingTypeParameter(nameof(TItem))]
public class SfDropDownList<TValue, TItem> : DropDownBase<TValue, TItem>
{
    [Parameter] public string FilterBarPlaceholder { get; set; }
    [Parameter] public string Width { get; set; }
    [Parameter] public int ZIndex { get; set; } = 1000;
    [Parameter] public FloatLabelType? FloatLabelType { get; set; }
    [Parameter] public Dictionary<string, object> HtmlAttributes { get; set; }
    [Parameter] public EventCallback<ChangeEventArgs> OnChange { get; set; }

    private string filter;
    private bool focusFilter;
    private ElementReference filterInput;

    /// <summary>Opens the list.</summary>
    public Task ShowPopupAsync()
    {
        if (Enabled) Open();
        StateHasChanged();
        return Task.CompletedTask;
    }

    protected override void OnParametersSet() => zIndex = ZIndex;

    private void Open()
    {
        popupOpen = true;
        filter = null;
        focusFilter = AllowFiltering;
    }

    private void Toggle()
    {
        if (!Enabled) return;
        if (popupOpen) popupOpen = false;
        else Open();
    }

    private protected override Task OnValueCommitted(TValue value) => OnChange.InvokeAsync(new ChangeEventArgs { Value = value });

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (!focusFilter || !popupOpen) return;
        focusFilter = false;
        try { await filterInput.FocusAsync(); }
        catch (Exception e) when (e is InvalidOperationException or Microsoft.JSInterop.JSException) { }
    }

    private Task KeyOnFilter(KeyboardEventArgs e)
    {
        if (e.Key == "Escape") popupOpen = false;
        else if (e.Key == "Enter")
        {
            var first = Filtered(filter).FirstOrDefault();
            if (first != null) return SelectItem(first);
        }
        return Task.CompletedTask;
    }

    private void KeyOnValue(KeyboardEventArgs e)
    {
        // Enter, ArrowDown and Space only open the list here, and no key changes the selection
        // while it is closed. In Syncfusion's DropDownList, ArrowDown and ArrowUp select the next
        // or previous item without opening the popup, and Alt+ArrowDown opens it.
        if (e.Key == "Escape") popupOpen = false;
        else if (e.Key is "Enter" or "ArrowDown" or " ") { if (!popupOpen) Toggle(); }
    }

    private Task Clear() => SetValue(default, default, true);

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenRegion(0);
        RenderCascade(builder);
        builder.CloseRegion();
        var text = CurrentText();
        var hasValue = current != null && (HasItem(current) || text.Length > 0);
        var floating = FloatLabelType == Inputs.FloatLabelType.Always || (FloatLabelType == Inputs.FloatLabelType.Auto && hasValue);
        builder.OpenElement(10, "span");
        builder.AddMultipleAttributes(11, HtmlAttributes);
        builder.AddAttribute(12, "class", StandInSupport.Classes("e-ddl e-input-group e-control-wrapper", Enabled ? null : "e-disabled", CssClass));
        builder.AddAttribute(13, "style", $"position:relative;display:inline-flex;align-items:center;width:{(string.IsNullOrEmpty(Width) ? "100%" : Width)}");
        if (floating && !string.IsNullOrEmpty(Placeholder))
        {
            builder.OpenElement(14, "label");
            builder.AddAttribute(15, "class", "e-float-text e-label-top");
            builder.AddContent(16, Placeholder);
            builder.CloseElement();
        }
        builder.OpenElement(17, "span");
        builder.AddAttribute(18, "class", "e-input e-ddl-value");
        builder.AddAttribute(19, "role", "combobox");
        builder.AddAttribute(20, "tabindex", Enabled ? "0" : "-1");
        builder.AddAttribute(21, "aria-disabled", Enabled ? "false" : "true");
        builder.AddAttribute(22, "style", "flex:1;cursor:pointer;min-height:1.5em");
        builder.AddAttribute(23, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Toggle));
        builder.AddAttribute(24, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, KeyOnValue));
        if (hasValue && ValueTemplate != null && HasItem(current)) builder.AddContent(25, ValueTemplate(FindItem(current)));
        else if (hasValue) builder.AddContent(26, text);
        else if (!floating)
        {
            builder.OpenElement(27, "span");
            builder.AddAttribute(28, "class", "e-placeholder");
            builder.AddAttribute(29, "style", "opacity:.6");
            builder.AddContent(30, Placeholder);
            builder.CloseElement();
        }
        builder.CloseElement();
        if (ShowClearButton && Enabled && hasValue)
        {
            builder.OpenElement(31, "span");
            builder.AddAttribute(32, "class", "e-clear-icon");
            builder.AddAttribute(33, "title", "Clear");
            builder.AddAttribute(34, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Clear));
            builder.AddContent(35, "×");
            builder.CloseElement();
        }
        builder.OpenElement(36, "span");
        builder.AddAttribute(37, "class", "e-input-group-icon e-ddl-icon");
        builder.AddAttribute(38, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Toggle));
        builder.AddContent(39, "▾");
        builder.CloseElement();
        if (popupOpen)
        {
            builder.OpenRegion(56);
            RenderOutsideCatcher(builder);
            builder.CloseRegion();
            builder.OpenElement(40, "div");
            builder.AddAttribute(41, "class", "e-popup e-popup-open e-ddl");
            builder.AddAttribute(42, "style", PopupStyle());
            if (AllowFiltering)
            {
                builder.OpenElement(43, "span");
                builder.AddAttribute(44, "class", "e-filter-parent");
                builder.AddAttribute(45, "style", "display:block;padding:4px");
                builder.OpenElement(46, "input");
                builder.AddAttribute(47, "class", "e-input-filter e-input");
                builder.AddAttribute(48, "type", "text");
                builder.AddAttribute(49, "style", "width:100%");
                builder.AddAttribute(50, "placeholder", FilterBarPlaceholder);
                builder.AddAttribute(51, "value", filter);
                builder.AddAttribute(52, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, e => filter = e.Value?.ToString()));
                builder.AddAttribute(53, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, KeyOnFilter));
                builder.AddElementReferenceCapture(54, reference => filterInput = reference);
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.OpenRegion(55);
            RenderList(builder, Filtered(AllowFiltering ? filter : null));
            builder.CloseRegion();
            builder.CloseElement();
        }
        builder.CloseElement();
    }
}
