/*
 * Renders a collapsible panel that lists the Panoramio parameter strings from the cascaded Domains
 * model, drawing nothing when the list is null or empty. A header click flips toggleCollapse. The
 * chevron and the body's "d-none" class follow that flag on the next render. Each string gets a
 * block with a fixed "Parameter" label and an SfTextBox showing the value.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Pelvevan.Models.EditModel.Solution;
using Syncfusion.Blazor.Inputs;

namespace Pelvevan.Blazor.Editor.Components.Solution.PelvevanSolutions.DomainsComponent;

public class PanoramioDomains : PelvevanSolutionComponentBase
{
    
    [CascadingParameter(Name = "Domains")]
    public Domains Domains { get; set; } = default!;

    /// <summary>
    /// False shows the parameter list. True hides it with CSS and points the chevron down.
    /// </summary>
    private bool toggleCollapse;

    
    Syncfusion.Blazor.Inputs.InputType inputType = Syncfusion.Blazor.Inputs.InputType.Password;
    // Method to show/hide password
    private void ShowPassword() 
    {
        if (inputType == Syncfusion.Blazor.Inputs.InputType.Password)
        {
            inputType = Syncfusion.Blazor.Inputs.InputType.Text;
        }
        else
        {
            inputType = Syncfusion.Blazor.Inputs.InputType.Password;
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        var parameters = Domains.PanoramioDomains?.Panoramio;
        // Returns before any markup, so an empty list leaves no trace of the panel.
        if (parameters == null || parameters.Count == 0)
        {
            return;
        }

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "border mt-1 rounded-lg");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "bg-gray-light d-flex justify-content-between p-1");
        // The inline lambda flips the flag, and the EventCallback's re-render applies the new
        // chevron and visibility.
        builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => toggleCollapse = !toggleCollapse));
        builder.AddAttribute(5, "style", "cursor:pointer; min-height:30px;");
        builder.AddMarkupContent(6, "<div class=\"d-flex justify-content-between pelvevan-solution-title\"><div class=\"align-self-center font-weight-bold\">Panoramio</div></div>");
        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "d-flex justify-content-center align-items-center");
        builder.OpenElement(9, "i");
        builder.AddAttribute(10, "class", "fas fa-xs mr-4 " + (toggleCollapse ? "fa-chevron-down" : "fa-chevron-up"));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(11, "div");
        builder.AddAttribute(12, "class", toggleCollapse ? "d-none" : "");
        builder.OpenElement(13, "div");
        builder.AddAttribute(14, "class", "m-0 p-0");

        // Items are plain strings, so there is no object whose property a text box could write
        // into.
        foreach (string parameter in parameters)
        {
            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "border-bottom col pb-2 pt-1");
            builder.OpenElement(17, "div");
            builder.AddAttribute(18, "class", "row p-0 mt-1");
            // The label is static markup, and every row shows the same text.
            builder.AddMarkupContent(19, "<div class=\"col-4 align-self-center\">Parameter</div>");
            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "col-8");
            builder.OpenComponent<SfTextBox>(22);
            // Only Value is passed, with no ValueChanged or ValueExpression, so typing in the box
            // does not change the string held in the list. Each render shows the list's current
            // value.
            builder.AddComponentParameter(23, "Value", parameter);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }
}
