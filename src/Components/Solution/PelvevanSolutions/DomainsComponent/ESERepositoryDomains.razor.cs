/*
 * Renders a collapsible panel that edits the ESE repository entries of the cascaded Domains model,
 * drawing nothing when that list is null or empty. BuildRenderTree writes a clickable header,
 * whose click flips toggleCollapse, and a body that gets the "d-none" class while collapsed. Each
 * repository produces one block of six rows through AddTextRow. Each row binds an SfTextBox to one
 * property with Value, ValueChanged and ValueExpression, so typing writes straight into that
 * repository object.
 */
using System;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Pelvevan.Models.EditModel.Solution;
using Syncfusion.Blazor.Inputs;

namespace Pelvevan.Blazor.Editor.Components.Solution.PelvevanSolutions.DomainsComponent;

public class ESERepositoryDomains : PelvevanSolutionComponentBase
{
    /// <summary>
    /// Filled from an ancestor that cascades a value named "Domains". Until then it is null, and
    /// the first access in BuildRenderTree would throw.
    /// </summary>
    [CascadingParameter(Name = "Domains")]
    public Domains Domains { get; set; } = default!;

    /// <summary>
    /// False means expanded. True hides the body and switches the chevron to point down.
    /// </summary>
    private bool toggleCollapse;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        var repositories = Domains.ESERepositoryDomains?.ESERepository;
        // Returns before opening any element, so an empty list shows not even the header.
        if (repositories == null || repositories.Count == 0)
        {
            return;
        }

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "border mt-1 rounded-lg");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "bg-gray-light d-flex justify-content-between p-1");
        // Created with this as receiver, so after the flag flips Blazor re-renders this component
        // and the chevron and body class update.
        builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => toggleCollapse = !toggleCollapse));
        builder.AddAttribute(5, "style", "cursor:pointer; min-height:30px;");
        builder.AddMarkupContent(6, "<div class=\"d-flex justify-content-between pelvevan-solution-title\"><div class=\"align-self-center font-weight-bold\">ESERepositoryDomains</div></div>");
        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "d-flex justify-content-center align-items-center");
        builder.OpenElement(9, "i");
        builder.AddAttribute(10, "class", "fas fa-xs mr-4 " + (toggleCollapse ? "fa-chevron-down" : "fa-chevron-up"));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(11, "div");
        // Collapsing only hides the rows with CSS. The text boxes stay in the render tree and keep
        // their state.
        builder.AddAttribute(12, "class", toggleCollapse ? "d-none" : "");
        builder.OpenElement(13, "div");
        builder.AddAttribute(14, "class", "m-0 p-0");

        // Each repository reuses sequence numbers 15 to 22. With no key set, Blazor matches these
        // blocks to earlier ones by position.
        foreach (var ese in repositories)
        {
            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "border-bottom col pb-2 pt-1");
            // Each call gets its own outer sequence (17 to 22). For example, typing "abc" in the
            // first box runs ese.Identifier = "abc".
            AddTextRow(builder, 17, "Identifier", ese.Identifier, value => ese.Identifier = value, () => ese.Identifier);
            AddTextRow(builder, 18, "BasePath", ese.BasePath, value => ese.BasePath = value, () => ese.BasePath);
            AddTextRow(builder, 19, "SynergyRootDir", ese.SynergyRootDir, value => ese.SynergyRootDir = value, () => ese.SynergyRootDir);
            AddTextRow(builder, 20, "SynergyVirtualDir", ese.SynergyVirtualDir, value => ese.SynergyVirtualDir = value, () => ese.SynergyVirtualDir);
            AddTextRow(builder, 21, "PelvevanEntityServerAddress", ese.PelvevanEntityServerAddress, value => ese.PelvevanEntityServerAddress = value, () => ese.PelvevanEntityServerAddress);
            AddTextRow(builder, 22, "OleDBConnectionString", ese.OleDBConnectionString, value => ese.OleDBConnectionString = value, () => ese.OleDBConnectionString);
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    // Renders a labelled text box bound to one setting of a repository.
    private void AddTextRow(RenderTreeBuilder builder, int sequence, string label, string value, Action<string> setValue, Expression<Func<string>> valueExpression)
    {
        // The region starts a fresh sequence scope, so the inner numbers 0 to 10 can repeat in all
        // six rows without clashing.
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "row p-0 mt-1");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "col-4 align-self-center");
        builder.AddContent(4, label);
        builder.CloseElement();
        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "col-8");
        builder.OpenComponent<SfTextBox>(7);
        builder.AddComponentParameter(8, "Value", value);
        // ValueChanged runs setValue on this component, and ValueExpression tells the text box
        // which model property it edits.
        builder.AddComponentParameter(9, "ValueChanged", EventCallback.Factory.Create(this, setValue));
        builder.AddComponentParameter(10, "ValueExpression", valueExpression);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }
}
