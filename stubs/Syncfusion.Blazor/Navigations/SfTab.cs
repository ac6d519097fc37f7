// Stand-in for Syncfusion Blazor's SfTab (Syncfusion.Blazor.Navigations), made for this project.
// A plain-HTML tab strip: the TabItem children register here in order; a header click raises
// TabEvents.Selecting (cancellable), selects the item, then raises SelectedItemChanged and
// TabEvents.Selected. Setting SelectedItem from code selects that item the same way.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Syncfusion.Blazor.Navigations;

public class SfTab : ComponentBase
{
    private readonly HashSet<TabItem> loaded = new();
    private TabEvents events;
    private RenderHost host;
    private int selectedItem;
    private bool settingParameters;

    /// <summary>Index of the selected item. Assigning it from code selects that item.</summary>
#pragma warning disable BL0007 // The setter has to notice an assignment made from code (through @ref).
    [Parameter]
    public int SelectedItem
    {
        get => selectedItem;
        set
        {
            if (settingParameters || value == selectedItem)
            {
                selectedItem = value;
                return;
            }
            selectedItem = value;
            _ = InvokeAsync(() => AfterSelectAsync(value));
        }
    }
#pragma warning restore BL0007

    [Parameter] public EventCallback<int> SelectedItemChanged { get; set; }
    [Parameter] public string Height { get; set; }
    [Parameter] public ContentLoad LoadOn { get; set; }
    [Parameter] public RenderFragment ChildContent { get; set; }

    /// <summary>The items in the order they were declared.</summary>
    public List<TabItem> Items { get; } = new();

    public TabItem GetTabItemById(string id) => Items.FirstOrDefault(item => item.ID == id);

    public TabItem GetTabItemByIndex(int index) => index >= 0 && index < Items.Count ? Items[index] : null;

    internal void SetEvents(TabEvents value) => events = value;

    internal void AddItem(TabItem item)
    {
        Items.Add(item);
        host?.Refresh();
    }

    internal void RemoveItem(TabItem item)
    {
        Items.Remove(item);
        loaded.Remove(item);
        host?.Refresh();
    }

    internal void HeaderChanged() => host?.Refresh();

    public override Task SetParametersAsync(ParameterView parameters)
    {
        settingParameters = true;
        try
        {
            parameters.SetParameterProperties(this);
        }
        finally
        {
            settingParameters = false;
        }
        return base.SetParametersAsync(ParameterView.Empty);
    }

    private async Task SelectAsync(int index)
    {
        var item = GetTabItemByIndex(index);
        if (item == null || item.Disabled || index == selectedItem)
        {
            return;
        }
        if (events != null)
        {
            // The arguments are created with nothing filled in, so a Selecting handler cannot tell
            // which tab is being left or chosen. Syncfusion's SelectingEventArgs carries
            // SelectingIndex and PreviousIndex.
            var selecting = new SelectingEventArgs();
            await events.Selecting.InvokeAsync(selecting);
            if (selecting.Cancel)
            {
                return;
            }
        }
        selectedItem = index;
        await AfterSelectAsync(index);
    }

    private async Task AfterSelectAsync(int index)
    {
        await SelectedItemChanged.InvokeAsync(index);
        if (events != null)
        {
            // Only SelectedIndex is set. Syncfusion's SelectEventArgs also reports the
            // PreviousIndex, which stays unset here.
            await events.Selected.InvokeAsync(new SelectEventArgs { SelectedIndex = index });
        }
        StateHasChanged();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "e-control e-tab");
        if (!string.IsNullOrEmpty(Height))
        {
            builder.AddAttribute(2, "style", $"height:{Height};display:flex;flex-direction:column;");
        }

        // TabAnimationSettings, TabEvents and TabItems: the items register, nothing visible.
        builder.OpenComponent<CascadingValue<SfTab>>(3);
        builder.AddComponentParameter(4, "Value", this);
        builder.AddComponentParameter(5, "IsFixed", true);
        builder.AddComponentParameter(6, "ChildContent", ChildContent);
        builder.CloseComponent();

        builder.OpenComponent<RenderHost>(7);
        builder.AddComponentParameter(8, "Content", (RenderFragment)BuildTabs);
        builder.AddComponentReferenceCapture(9, value => host = (RenderHost)value);
        builder.CloseComponent();

        builder.CloseElement();
    }

    private void BuildTabs(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "e-tab-header");
        builder.AddAttribute(2, "role", "tablist");
        // Headers that do not fit wrap onto further rows. Syncfusion's tab scrolls its header row
        // by default instead.
        builder.AddAttribute(3, "style", "display:flex;flex-wrap:wrap;border-bottom:1px solid #dee2e6;");
        for (int i = 0; i < Items.Count; i++)
        {
            var index = i;
            var item = Items[i];
            var active = index == selectedItem;
            builder.OpenElement(4, "div");
            builder.SetKey(item);
            builder.AddAttribute(5, "class", "e-toolbar-item" + (active ? " e-active" : "") + (item.Disabled ? " e-disable" : "")
                + (string.IsNullOrEmpty(item.CssClass) ? "" : " " + item.CssClass));
            builder.AddAttribute(6, "role", "tab");
            builder.AddAttribute(8, "aria-selected", active ? "true" : "false");
            builder.AddAttribute(9, "aria-disabled", item.Disabled ? "true" : "false");
            builder.AddAttribute(10, "style", "padding:8px 16px;cursor:" + (item.Disabled ? "default;opacity:.5;" : "pointer;")
                + (active ? "border-bottom:2px solid #0d6efd;font-weight:500;" : ""));
            builder.AddAttribute(11, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SelectAsync(index)));
            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "e-tab-text");
            if (item.HeaderTemplate != null)
            {
                builder.AddContent(14, item.HeaderTemplate);
            }
            else
            {
                builder.AddContent(15, item.HeaderText);
            }
            builder.CloseElement();
            builder.CloseElement();
        }
        builder.CloseElement();

        // The selected content swaps in at once. Syncfusion's tab plays a slide animation by
        // default when the selection changes.
        builder.OpenElement(16, "div");
        builder.AddAttribute(17, "class", "e-content");
        builder.AddAttribute(18, "style", "flex:1 1 auto;overflow:auto;");
        for (int i = 0; i < Items.Count; i++)
        {
            var item = Items[i];
            var active = i == selectedItem;
            if (active)
            {
                loaded.Add(item);
            }
            var render = active || LoadOn == ContentLoad.Init || (LoadOn == ContentLoad.Demand && loaded.Contains(item));
            if (!render)
            {
                continue;
            }
            builder.OpenElement(19, "div");
            builder.SetKey(item);
            builder.AddAttribute(20, "class", "e-item" + (active ? " e-active" : ""));
            builder.AddAttribute(21, "role", "tabpanel");
            if (!active)
            {
                builder.AddAttribute(22, "style", "display:none;");
            }
            builder.AddContent(23, item.ContentTemplate);
            builder.CloseElement();
        }
        builder.CloseElement();
    }
}
