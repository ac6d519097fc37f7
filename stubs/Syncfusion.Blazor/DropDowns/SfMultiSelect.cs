// Stand-in for Syncfusion Blazor's SfMultiSelect<TValue, TItem> (Syncfusion.Blazor.DropDowns),
// made for this project: the chosen items as removable chips and a list of the DataSource items
// to add or remove; the value is a collection (list or array) of the chosen items, bound both ways.
using System.Collections;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Syncfusion.Blazor.DropDowns;

public class SfMultiSelect<TValue, TItem> : ComponentBase
{
    [Parameter] public string ID { get; set; }
    [Parameter] public IEnumerable<TItem> DataSource { get; set; }
    [Parameter] public TValue Value { get; set; }
    [Parameter] public EventCallback<TValue> ValueChanged { get; set; }

    private bool popupOpen;

    private static Type ElementType()
    {
        var type = typeof(TValue);
        if (type.IsArray) return type.GetElementType();
        var enumerable = type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IEnumerable<>)
            ? type : type.GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>));
        return enumerable?.GetGenericArguments()[0] ?? typeof(object);
    }

    private List<object> Selected() => Value is IEnumerable values and not string ? values.Cast<object>().ToList() : new List<object>();

    private static bool Same(object a, object b) => Equals(a, b) || (a != null && b != null && a.ToString() == b.ToString());

    private async Task Toggle(TItem item)
    {
        var selected = Selected();
        var existing = selected.FirstOrDefault(x => Same(x, item));
        if (existing != null) selected.Remove(existing);
        else selected.Add(item);
        var elementType = ElementType();
        var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elementType));
        foreach (var x in selected) list.Add(x);
        object value = list;
        if (typeof(TValue).IsArray)
        {
            var array = Array.CreateInstance(elementType, list.Count);
            list.CopyTo(array, 0);
            value = array;
        }
        Value = (TValue)value;
        await ValueChanged.InvokeAsync(Value);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        var selected = Selected();
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "id", ID);
        builder.AddAttribute(2, "class", "e-multiselect e-input-group e-control-wrapper");
        builder.AddAttribute(3, "style", "position:relative;display:flex;flex-wrap:wrap;gap:4px;align-items:center;min-height:2em");
        foreach (var chosen in selected)
        {
            var item = (DataSource ?? Enumerable.Empty<TItem>()).FirstOrDefault(x => Same(chosen, x));
            builder.OpenElement(4, "span");
            builder.AddAttribute(5, "class", "e-chips");
            builder.AddAttribute(6, "style", "border:1px solid #ccc;border-radius:10px;padding:0 6px");
            // Each chip shows the chosen value's ToString(), because this stub reads no field
            // settings. Syncfusion's MultiSelect takes the shown text from its Fields mapping.
            builder.AddContent(7, chosen?.ToString());
            builder.OpenElement(8, "span");
            builder.AddAttribute(9, "class", "e-chips-close");
            builder.AddAttribute(10, "style", "cursor:pointer;margin-left:4px");
            builder.AddAttribute(11, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Toggle(item != null ? item : (TItem)chosen)));
            builder.AddContent(12, "×");
            builder.CloseElement();
            builder.CloseElement();
        }
        builder.OpenElement(13, "span");
        builder.AddAttribute(14, "class", "e-input-group-icon e-ddl-icon");
        builder.AddAttribute(15, "style", "cursor:pointer;margin-left:auto");
        builder.AddAttribute(16, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => popupOpen = !popupOpen));
        builder.AddContent(17, "▾");
        builder.CloseElement();
        if (popupOpen)
        {
            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "style", "position:fixed;inset:0;z-index:999");
            builder.AddAttribute(20, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => popupOpen = false));
            builder.CloseElement();
            builder.OpenElement(21, "ul");
            builder.AddAttribute(22, "class", "e-popup e-popup-open e-list-parent");
            builder.AddAttribute(23, "style", "position:absolute;left:0;top:100%;min-width:100%;max-height:300px;overflow:auto;z-index:1000;background:#fff;border:1px solid #ccc;list-style:none;margin:0;padding:0");
            foreach (var item in DataSource ?? Enumerable.Empty<TItem>())
            {
                // Chosen items stay in the list, marked e-active and with a checked box.
                // Syncfusion's MultiSelect in its default mode hides chosen items from the list
                // and shows check boxes only in CheckBox mode.
                var isSelected = selected.Any(x => Same(x, item));
                builder.OpenElement(24, "li");
                builder.AddAttribute(25, "class", isSelected ? "e-list-item e-active" : "e-list-item");
                builder.AddAttribute(26, "style", "cursor:pointer;padding:4px 8px");
                builder.AddAttribute(27, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Toggle(item)));
                builder.OpenElement(28, "input");
                builder.AddAttribute(29, "type", "checkbox");
                builder.AddAttribute(30, "checked", isSelected);
                builder.AddAttribute(31, "tabindex", "-1");
                builder.CloseElement();
                builder.AddContent(32, " " + item);
                builder.CloseElement();
            }
            builder.CloseElement();
        }
        builder.CloseElement();
    }
}
