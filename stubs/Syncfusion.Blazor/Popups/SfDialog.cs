// Stand-in for Syncfusion Blazor's SfDialog (Syncfusion.Blazor.Popups), made for this project.
// A plain-HTML dialog: shown while Visible, with header (DialogTemplates.Header or the Header
// text), content, footer template and DialogButtons. It closes itself from the close icon, Escape
// (CloseOnEscape) and HideAsync: then it raises DialogEvents.OnClose, VisibleChanged(false) and
// DialogEvents.Closed. A Visible=false from the caller just hides it.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Syncfusion.Blazor.Popups;

public class SfDialog : ComponentBase
{
    private DialogTemplates templates;
    private DialogEvents events;
    private DialogPositionData position;
    private RenderFragment buttons;
    private RenderHost host;

    [Parameter] public bool Visible { get; set; } = true;
    [Parameter] public EventCallback<bool> VisibleChanged { get; set; }
    [Parameter] public bool IsModal { get; set; }
    [Parameter] public bool ShowCloseIcon { get; set; }
    [Parameter] public bool CloseOnEscape { get; set; } = true;
    /// <summary>
    /// AllowDragging is accepted but never read, so this dialog cannot be moved, whereas
    /// Syncfusion's dialog lets the user drag it by its header when this is true.
    /// </summary>
    [Parameter] public bool AllowDragging { get; set; }
    [Parameter] public bool EnableResize { get; set; }
    [Parameter] public string Width { get; set; } = "auto";
    [Parameter] public string Height { get; set; } = "auto";
    [Parameter] public string MinHeight { get; set; }
    [Parameter] public string CssClass { get; set; }
    [Parameter] public string Header { get; set; }
    [Parameter] public string Target { get; set; }
    [Parameter] public RenderFragment ChildContent { get; set; }

    internal void SetTemplates(DialogTemplates value) { templates = value; host?.Refresh(); }
    internal void SetEvents(DialogEvents value) => events = value;
    internal void SetPosition(DialogPositionData value) { position = value; host?.Refresh(); }
    internal void SetButtons(RenderFragment value) { buttons = value; host?.Refresh(); }

    /// <summary>Closes the dialog as its close icon does.</summary>
    public Task HideAsync() => InvokeAsync(CloseAsync);

    private async Task CloseAsync()
    {
        if (!Visible)
        {
            return;
        }
        if (events != null)
        {
            await events.OnClose.InvokeAsync(new BeforeCloseEventArgs());
        }
        Visible = false;
        await VisibleChanged.InvokeAsync(false);
        if (events != null)
        {
            await events.Closed.InvokeAsync(new CloseEventArgs());
        }
        StateHasChanged();
    }

    private Task OverlayClickAsync() =>
        events?.OnOverlayModalClick.InvokeAsync(new OverlayModalClickEventArgs()) ?? Task.CompletedTask;

    private Task KeyDownAsync(KeyboardEventArgs args) =>
        CloseOnEscape && (args.Key == "Escape" || args.Key == "Esc") ? CloseAsync() : Task.CompletedTask;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The children (DialogTemplates, DialogEvents, DialogButtons, DialogPositionData) render
        // nothing; they register with this dialog, and the host below then draws it.
        builder.OpenComponent<CascadingValue<SfDialog>>(0);
        builder.AddComponentParameter(1, "Value", this);
        builder.AddComponentParameter(2, "IsFixed", true);
        builder.AddComponentParameter(3, "ChildContent", ChildContent);
        builder.CloseComponent();

        builder.OpenComponent<RenderHost>(4);
        builder.AddComponentParameter(5, "Content", (RenderFragment)BuildDialog);
        builder.AddComponentReferenceCapture(6, value => host = (RenderHost)value);
        builder.CloseComponent();
    }

    private void BuildDialog(RenderTreeBuilder builder)
    {
        if (!Visible)
        {
            return;
        }
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "e-dlg-container" + (IsModal ? " e-dlg-modal" : ""));
        builder.AddAttribute(2, "style", ContainerStyle());

        if (IsModal)
        {
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "e-dlg-overlay");
            builder.AddAttribute(5, "style", "position:absolute;inset:0;background:rgba(0,0,0,.4);");
            builder.AddAttribute(6, "onclick", EventCallback.Factory.Create(this, OverlayClickAsync));
            builder.CloseElement();
        }

        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "e-control e-dialog e-popup e-popup-open" + (string.IsNullOrEmpty(CssClass) ? "" : " " + CssClass));
        builder.AddAttribute(9, "role", "dialog");
        builder.AddAttribute(10, "tabindex", "-1");
        builder.AddAttribute(11, "style", DialogStyle());
        builder.AddAttribute(12, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, KeyDownAsync));

        var header = templates?.Header;
        if (header != null || !string.IsNullOrEmpty(Header) || ShowCloseIcon)
        {
            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "e-dlg-header-content");
            builder.AddAttribute(15, "style", "display:flex;align-items:center;padding:12px 16px;border-bottom:1px solid #dee2e6;");
            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "e-dlg-header");
            builder.AddAttribute(18, "style", "flex:1 1 auto;font-weight:500;");
            if (header != null)
            {
                builder.AddContent(19, header);
            }
            else
            {
                builder.AddContent(20, Header);
            }
            builder.CloseElement();
            if (ShowCloseIcon)
            {
                builder.OpenElement(21, "button");
                builder.AddAttribute(22, "type", "button");
                builder.AddAttribute(23, "class", "e-dlg-closeicon-btn e-btn e-flat");
                builder.AddAttribute(24, "title", "Close");
                builder.AddAttribute(25, "aria-label", "Close");
                builder.AddAttribute(26, "style", "border:none;background:none;font-size:1.25rem;line-height:1;cursor:pointer;");
                builder.AddAttribute(27, "onclick", EventCallback.Factory.Create(this, CloseAsync));
                builder.AddContent(28, "\u00d7");
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        builder.OpenElement(29, "div");
        builder.AddAttribute(30, "class", "e-dlg-content");
        builder.AddAttribute(31, "style", "padding:16px;flex:1 1 auto;overflow:auto;");
        builder.AddContent(32, templates?.Content);
        builder.CloseElement();

        var footer = templates?.FooterTemplate;
        if (footer != null || buttons != null)
        {
            builder.OpenElement(33, "div");
            builder.AddAttribute(34, "class", "e-footer-content");
            builder.AddAttribute(35, "style", "display:flex;justify-content:flex-end;gap:8px;padding:12px 16px;border-top:1px solid #dee2e6;");
            builder.AddContent(36, footer);
            builder.AddContent(37, buttons);
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
    }

    private string ContainerStyle()
    {
        string justify = position?.X?.Trim().ToLowerInvariant() switch
        {
            "left" => "flex-start",
            "right" => "flex-end",
            _ => "center",
        };
        string align = position?.Y?.Trim().ToLowerInvariant() switch
        {
            "top" => "flex-start",
            "bottom" => "flex-end",
            _ => "center",
        };
        return "position:fixed;inset:0;z-index:1000;display:flex;padding:8px;"
            + $"justify-content:{justify};align-items:{align};"
            + (IsModal ? "" : "pointer-events:none;");
    }

    private string DialogStyle()
    {
        var style = "position:relative;display:flex;flex-direction:column;background:#fff;color:#212529;"
            + "border-radius:4px;box-shadow:0 4px 16px rgba(0,0,0,.3);max-width:100%;max-height:100%;pointer-events:auto;"
            + $"width:{Width};height:{Height};";
        if (!string.IsNullOrEmpty(MinHeight))
        {
            style += $"min-height:{MinHeight};";
        }
        if (EnableResize)
        {
            style += "resize:both;overflow:auto;";
        }
        // A pixel offset ("120" or "120px") places the dialog there instead of aligning it.
        if (TryPixels(position?.X, out var x))
        {
            style += $"position:absolute;left:{x}px;";
        }
        if (TryPixels(position?.Y, out var y))
        {
            style += $"position:absolute;top:{y}px;";
        }
        return style;
    }

    private static bool TryPixels(string value, out double pixels)
    {
        pixels = 0;
        if (string.IsNullOrWhiteSpace(value))
        {
            return false;
        }
        var text = value.Trim();
        if (text.EndsWith("px", StringComparison.OrdinalIgnoreCase))
        {
            text = text[..^2];
        }
        return double.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out pixels);
    }
}
