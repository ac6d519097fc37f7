/*
 * Lets the user pick a duration with separate minute and second dropdowns and reports it back as
 * one whole number of seconds. Whenever parameters are set, the incoming TimeSpan is split into
 * Minuts and Second. Each dropdown change updates one field, and then CallBack recombines both and
 * invokes OnTimeChange, leaving the parent to store the value.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.DelayActions;

public class TimePickerComponent : PelvevanSolutionComponentBase
{
    [Parameter]
    public int TimeSpan { get; set; }

    [Parameter]
    public EventCallback<int> OnTimeChange { get; set; }

    public int Minuts { get; set; } = 0;

    public int Second { get; set; } = 0;

    protected override void OnParametersSet()
    {
        // parameters changed and TimeSpan is available
        if (TimeSpan > 0)
        {
            // Integer division and remainder split the total, so 125 becomes Minuts 2 and Second
            // 5. A TimeSpan of zero or below skips this and keeps whatever the fields already
            // hold.
            Minuts = TimeSpan / 60;
            Second = TimeSpan % 60;
        }
    }

    private void MinutsChanged(int time)
    {
        Minuts = time;
        CallBack();
    }

    private void SecondsChanged(int time)
    {
        Second = time;
        CallBack();
    }

    private void CallBack()
    {
        // Recombines the two fields into seconds, so Minuts 2 and Second 5 send 125.
        OnTimeChange.InvokeAsync((Minuts * 60) + Second);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "dialog-container");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "time");
        AddTimeSelect(builder, 4, Minuts, minuts => MinutsChanged(minuts), () => Minuts, "m");
        builder.AddMarkupContent(5, "<span class=\"pl-0\" style=\"font-weight:700\"> : </span>");
        AddTimeSelect(builder, 6, Second, seconds => SecondsChanged(seconds), () => Second, "s");
        builder.CloseElement();
        builder.CloseElement();
    }

    private void AddTimeSelect(RenderTreeBuilder builder, int sequence, int value, Action<int> onChange, Expression<Func<int>> valueExpression, string unit)
    {
        // The region restarts sequence numbering at 0 inside the helper, so it can be called twice
        // with outer sequences 4 and 6 without collisions.
        builder.OpenRegion(sequence);
        builder.OpenComponent<InputSelect<int>>(0);
        builder.AddComponentParameter(1, "ValueChanged", EventCallback.Factory.Create<int>(this, onChange));
        builder.AddComponentParameter(2, "Value", value);
        builder.AddComponentParameter(3, "ValueExpression", valueExpression);
        builder.AddComponentParameter(4, "class", "time-input");
        builder.AddComponentParameter(5, "ChildContent", (RenderFragment)(options =>
        {
            // Enumerable.Range(0, 60) yields 0 through 59, so each dropdown lists sixty options
            // labelled with the unit suffix.
            foreach (var option in Enumerable.Range(0, 60))
            {
                options.OpenElement(6, "option");
                options.AddAttribute(7, "value", option);
                options.AddContent(8, $"{option} {unit}");
                options.CloseElement();
            }
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }
}
