// Stand-in for Syncfusion Blazor (namespace Syncfusion.Blazor.DropDowns), made for this project:
// the enum and the event arguments of the drop-down components that the editor uses.
namespace Syncfusion.Blazor.DropDowns;

/// <summary>How the filter text matches an item's text.</summary>
public enum FilterType
{
    Contains
}

/// <summary>Arguments of ValueChange: the new value, the item it came from, and whether the user made it.</summary>
public class ChangeEventArgs<TValue, TItem>
{
    public TValue Value { get; set; }
    public TItem ItemData { get; set; }
    public bool IsInteracted { get; set; }
}

/// <summary>Arguments of OnValueSelect, raised before an item is taken; Cancel keeps the old value.</summary>
public class SelectEventArgs<TItem>
{
    public TItem ItemData { get; set; }
    public bool Cancel { get; set; }
}

/// <summary>What the field-settings children tell their drop-down.</summary>
internal interface IFieldSettingsHost
{
    void SetFields(string text, string value, string groupBy, string iconCss);
}

/// <summary>What the templates child tells its drop-down.</summary>
internal interface ITemplateHost<TItem>
{
    void SetTemplates(RenderFragmentHolder<TItem> templates);
}

internal sealed class RenderFragmentHolder<TItem>
{
    public Microsoft.AspNetCore.Components.RenderFragment<TItem> ItemTemplate;
    public Microsoft.AspNetCore.Components.RenderFragment<TItem> ValueTemplate;
}

/// <summary>The events children (DropDownListEvents, ComboBoxEvents) as their drop-down reads them.</summary>
internal interface IDropDownEvents<TValue, TItem>
{
    Microsoft.AspNetCore.Components.EventCallback<ChangeEventArgs<TValue, TItem>> ValueChange { get; }
    Microsoft.AspNetCore.Components.EventCallback<SelectEventArgs<TItem>> OnValueSelect { get; }
}
