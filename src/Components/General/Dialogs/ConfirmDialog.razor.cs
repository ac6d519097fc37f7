/*
 * Wraps a Syncfusion SfDialog of automatic width, shown inside the Target element. The caller's
 * Header, Content and Buttons fragments become the dialog's header, body and footer templates.
 * Whether the dialog is shown comes from the Visible parameter.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Popups;

namespace Pelvevan.Blazor.Editor.Components.General.Dialogs;

public class ConfirmDialog : PelvevanSolutionComponentBase
{
    [Parameter]
    public string Target { get; set; }

    [Parameter]
    public bool Visible { get; set; }

    [Parameter]
    public EventCallback VisibleChanged { get; set; }


    [Parameter]
    public RenderFragment Header{ get; set; }

    [Parameter]
    public RenderFragment Content { get; set; }

    [Parameter]
    public RenderFragment Buttons { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<SfDialog>(0);
        __builder.AddComponentParameter(1, "Width", "auto");
        __builder.AddComponentParameter(2, "Target", Target);
        __builder.AddComponentParameter(3, "Visible", Visible);
        // When the dialog reports a visibility change, only this component's Visible property is
        // updated; the VisibleChanged parameter is not invoked here. The parent's Visible value is
        // applied again whenever the parent passes parameters anew.
        __builder.AddComponentParameter(4, "VisibleChanged", EventCallback.Factory.Create<bool>(this, (bool newValue) => Visible = newValue));
        __builder.AddAttribute(5, "ChildContent", (RenderFragment)(childBuilder =>
        {
            childBuilder.OpenComponent<DialogTemplates>(6);
            childBuilder.AddAttribute(7, "Header", (RenderFragment)(headerBuilder =>
            {
                headerBuilder.AddContent(8, Header);
            }));
            childBuilder.AddAttribute(9, "Content", (RenderFragment)(contentBuilder =>
            {
                contentBuilder.AddContent(10, Content);
            }));
            childBuilder.AddAttribute(11, "FooterTemplate", (RenderFragment)(footerBuilder =>
            {
                footerBuilder.AddContent(12, Buttons);
            }));
            childBuilder.CloseComponent();
            childBuilder.AddMarkupContent(13, "\n    ");
            // DialogEvents is added with no handlers set.
            childBuilder.OpenComponent<DialogEvents>(14);
            childBuilder.CloseComponent();
        }));
        __builder.CloseComponent();
    }

}
