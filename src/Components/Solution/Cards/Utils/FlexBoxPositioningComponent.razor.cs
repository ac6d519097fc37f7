/*
 * Renders a flexbox settings picker with three sections (wrap, alignment, justify), each a row of
 * small clickable lists that preview one option. BuildRenderTree builds the outer column and hands
 * option records to BuildSection, which draws each preview and wires its click to a lambda that
 * writes the chosen value into the shared Style parameter. Active flags are read from Style when
 * the options are built, so the rerender after a click moves the "active" class to the new choice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Pelvevan.Models.Template;

namespace Pelvevan.Blazor.Editor.Components.Solution.Cards.Utils;

/// <summary>
/// Provides UI components and logic for flexbox positioning options, allowing users to configure
/// wrapping, alignment, and justification settings for flexbox layouts.
/// </summary>
/// <remarks>Use this component to render interactive controls for flexbox wrap, alignment, and justification
/// properties. The component is typically embedded within a styling editor or wizard, where users can preview and
/// select flexbox options visually. All changes are reflected in the associated <see cref="Style"/> property, which can
/// be used to update the layout of child elements dynamically.</remarks>
public class FlexBoxPositioningComponent : PelvevanSolutionComponentBase
{
    /// <summary>
    /// Blazor CSS isolation attribute, added by hand to every element and inside each raw markup
    /// string, because this tree is built in code.
    /// </summary>
    private const string ScopeId = "b-t2c1fx96ms";

    [Parameter] public UiStyleBase Style { get; set; } = default!;

    /// <summary>
    /// ItemCount sets how many empty list items the preview draws. ContainerClass, when set, goes
    /// on the option's wrapper div.
    /// </summary>
    private sealed record FlexOption(string ListClass, bool IsActive, Action Select, string Label, int ItemCount, string? ContainerClass = null);

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        // Any Direction other than "h", null included, gives the vertical layout.
        builder.AddAttribute(1, "class", "column " + (Style.Direction != "h" ? "vertical" : ""));
        builder.AddAttribute(2, ScopeId);

        // Each region gets its own sequence-number space, so BuildSection can reuse sequences 0–14
        // in all three sections without confusing the diff.
        builder.OpenRegion(3);
        // Wrap previews use 8 items so the wrap/no-wrap difference is visible. The trailing space
        // in ListClass separates the appended "active".
        BuildSection(builder, "title", "Wrap", new[]
        {
            new FlexOption("list flex-wrap ", Style.Wrap, () => Style.Wrap = true, "Wrap", 8),
            new FlexOption("list flex-nowrap  ", !Style.Wrap, () => Style.Wrap = false, "No Wrap", 8)
        });
        builder.CloseRegion();

        builder.OpenRegion(4);
        // Only the Start option sets a container class.
        BuildSection(builder, "title mt-4", "Alignment", new[]
        {
            AlignmentOption("align-items-start", "Start", "d-flex flex-column  "),
            AlignmentOption("align-items-end", "End"),
            AlignmentOption("align-items-center", "Center"),
            AlignmentOption("align-items-baseline", "BaseLine"),
            AlignmentOption("align-items-stretch", "Stretch")
        });
        builder.CloseRegion();

        builder.OpenRegion(5);
        BuildSection(builder, "title mt-4", "Justify", new[]
        {
            JustifyOption("justify-content-start", "Start"),
            JustifyOption("justify-content-end", "End"),
            JustifyOption("justify-content-center", "Center"),
            JustifyOption("justify-content-between", "Between"),
            JustifyOption("justify-content-around", "Around"),
            JustifyOption("justify-content-evenly", "Evenly")
        });
        builder.CloseRegion();

        builder.CloseElement();
    }

    /// <summary>
    /// For example, "align-items-end" gives ListClass "list align-items-end ". It is active only
    /// when Style.Alignment equals that exact string.
    /// </summary>
    private FlexOption AlignmentOption(string value, string label, string? containerClass = null) =>
        new("list " + value + " ", Style.Alignment == value, () => Style.Alignment = value, label, 3, containerClass);

    private FlexOption JustifyOption(string value, string label) =>
        new("list " + value + " ", Style.Justify == value, () => Style.Justify = value, label, 3);

    private void BuildSection(RenderTreeBuilder builder, string titleClass, string title, IReadOnlyList<FlexOption> options)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, ScopeId);
        builder.AddMarkupContent(2, $"<div class=\"{titleClass}\" {ScopeId}>{title}</div>");
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "wrap-container");
        builder.AddAttribute(5, ScopeId);

        foreach (var option in options)
        {
            // Sequence numbers repeat on each loop pass. With no keys, the diff matches options by
            // position.
            builder.OpenElement(6, "div");
            if (option.ContainerClass is not null)
            {
                builder.AddAttribute(7, "class", option.ContainerClass);
            }
            builder.AddAttribute(8, ScopeId);
            builder.OpenElement(9, "ul");
            builder.AddAttribute(10, "class", option.ListClass + (option.IsActive ? "active" : ""));
            // The callback is created with this component as receiver, so a click rerenders it and
            // recomputes IsActive.
            builder.AddAttribute<MouseEventArgs>(11, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, option.Select));
            builder.AddAttribute(12, ScopeId);
            builder.AddMarkupContent(13, ItemsMarkup(option.ItemCount));
            builder.CloseElement();
            builder.AddMarkupContent(14, $"<div class=\"small-title\" {ScopeId}>{option.Label}</div>");
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// For count 3, this yields three scoped li elements joined by a newline and indentation.
    /// </summary>
    private static string ItemsMarkup(int count) =>
        string.Join("\n                    ", Enumerable.Repeat($"<li class=\"item\" {ScopeId}></li>", count));
}
