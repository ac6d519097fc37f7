// Stand-in for Syncfusion Blazor's SfComboBox<TValue, TItem> (Syncfusion.Blazor.DropDowns), made
// for this project: a plain text input over a list of the DataSource items. Typing filters the
// list; Enter or leaving the box takes the item with that text, the first suggestion (Autofill),
// or the typed text itself (AllowCustom).
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Syncfusion.Blazor.DropDowns;

public class SfComboBox<TValue, TItem> : DropDownBase<TValue, TItem>
{
    /// <summary>Completes typed text with the first matching suggestion.</summary>
    [Parameter] public bool Autofill { get; set; }

    private string typed;              // text typed since the last commit; null shows the value's text
    private bool selectedSinceInput;

    /// <summary>Empties the box and its value (ValueChange reports IsInteracted false).</summary>
    public async Task ClearAsync()
    {
        typed = null;
        await SetValue(default, default, false);
        StateHasChanged();
    }

    private string Suggestion(string text) =>
        Filtered(AllowFiltering ? text : null).Select(ItemText)
            .FirstOrDefault(t => t.StartsWith(text ?? "", StringComparison.CurrentCultureIgnoreCase));

    private void HandleInput(ChangeEventArgs e)
    {
        typed = e.Value?.ToString() ?? "";
        selectedSinceInput = false;
        popupOpen = true;
    }

    private Task HandleChange(ChangeEventArgs e)
    {
        if (selectedSinceInput) return Task.CompletedTask;
        return Commit(e.Value?.ToString() ?? "");
    }

    private async Task Commit(string text)
    {
        typed = null;
        popupOpen = false;
        if (text.Trim().Length == 0)
        {
            await SetValue(default, default, true);
            return;
        }
        var items = Items();
        var match = items.FirstOrDefault(item => string.Equals(ItemText(item), text, StringComparison.CurrentCultureIgnoreCase));
        // Autofill is used only here, when the text is committed; Syncfusion's ComboBox instead
        // completes the typed text in the input with the first matching item while the user types.
        if (match == null && Autofill)
        {
            var suggestion = Suggestion(text);
            if (suggestion != null) match = items.FirstOrDefault(item => ItemText(item) == suggestion);
        }
        if (match != null)
        {
            await Choose(match);
            return;
        }
        if (AllowCustom && StandInSupport.TryConvert(text, out TValue custom))
        {
            StandInSupport.TryConvert(text, out TItem customItem);
            await SetValue(custom, customItem, true);
        }
    }

    private Task Choose(TItem item)
    {
        selectedSinceInput = true;
        typed = null;
        return SelectItem(item);
    }

    private Task Key(KeyboardEventArgs e)
    {
        // ArrowDown only opens the list and Escape closes it. No key moves through the items here,
        // whereas Syncfusion's ComboBox selects the next or previous item with ArrowDown and
        // ArrowUp.
        if (e.Key == "Escape") { popupOpen = false; typed = null; }
        else if (e.Key == "ArrowDown") popupOpen = true;
        return Task.CompletedTask;
    }

    private void Toggle()
    {
        if (Enabled) popupOpen = !popupOpen;
    }

    private protected override void ClosePopup()
    {
        popupOpen = false;
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenRegion(0);
        RenderCascade(builder);
        builder.CloseRegion();
        var text = typed ?? CurrentText();
        builder.OpenElement(10, "span");
        builder.AddAttribute(11, "class", StandInSupport.Classes("e-combobox e-input-group e-control-wrapper", Enabled ? null : "e-disabled", CssClass));
        builder.AddAttribute(12, "style", "position:relative;display:inline-flex;align-items:center;width:100%");
        builder.OpenElement(13, "input");
        builder.AddAttribute(14, "class", "e-control e-combobox e-lib e-input");
        builder.AddAttribute(15, "type", "text");
        builder.AddAttribute(16, "role", "combobox");
        builder.AddAttribute(17, "autocomplete", "off");
        builder.AddAttribute(18, "style", "flex:1");
        builder.AddAttribute(19, "placeholder", Placeholder);
        builder.AddAttribute(20, "disabled", !Enabled);
        builder.AddAttribute(21, "value", text);
        builder.AddAttribute(22, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, HandleInput));
        builder.AddAttribute(23, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, HandleChange));
        builder.AddAttribute(24, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, Key));
        builder.CloseElement();
        if (ShowClearButton && Enabled && text.Length > 0)
        {
            builder.OpenElement(25, "span");
            builder.AddAttribute(26, "class", "e-clear-icon");
            builder.AddAttribute(27, "title", "Clear");
            builder.AddAttribute(28, "onmousedown", EventCallback.Factory.Create<MouseEventArgs>(this, () => { selectedSinceInput = true; typed = null; return SetValue(default, default, true); }));
            builder.AddEventPreventDefaultAttribute(29, "onmousedown", true);
            builder.AddContent(30, "×");
            builder.CloseElement();
        }
        builder.OpenElement(31, "span");
        builder.AddAttribute(32, "class", "e-input-group-icon e-ddl-icon");
        builder.AddAttribute(33, "onmousedown", EventCallback.Factory.Create<MouseEventArgs>(this, Toggle));
        builder.AddEventPreventDefaultAttribute(34, "onmousedown", true);
        builder.AddContent(35, "▾");
        builder.CloseElement();
        if (popupOpen)
        {
            builder.OpenRegion(36);
            RenderOutsideCatcher(builder);
            builder.CloseRegion();
            builder.OpenElement(37, "div");
            builder.AddAttribute(38, "class", "e-popup e-popup-open e-ddl");
            builder.AddAttribute(39, "style", PopupStyle());
            builder.OpenRegion(40);
            RenderList(builder, Filtered(AllowFiltering ? typed : null));
            builder.CloseRegion();
            builder.CloseElement();
        }
        builder.CloseElement();
    }
}
