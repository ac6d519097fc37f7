/*
 * Renders the edit card for a delay action. It shows the action's Seconds through a
 * TimePickerComponent and writes each changed total back onto the same DelayAction instance.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Models.Actions;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.DelayActions;

public class DelayEditComponent : PelvevanSolutionComponentBase
{

    [Parameter]
    public DelayAction DelayAction { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "edit-card");
        builder.AddMarkupContent(2, "<div class=\"card-header\"><div><label>Delay : </label></div></div>");
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "card-element");
        builder.OpenElement(5, "div");
        builder.OpenComponent<TimePickerComponent>(6);
        // The picker receives this as its TimeSpan parameter and splits it into minutes and
        // seconds itself.
        builder.AddComponentParameter(7, "TimeSpan", DelayAction.Seconds);
        // The picker reports one combined number of seconds, so the lambda assigns it straight to
        // Seconds with no conversion here.
        builder.AddComponentParameter(8, "OnTimeChange", EventCallback.Factory.Create<int>(this, second => DelayAction.Seconds = second));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

}
