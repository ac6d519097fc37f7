/*
 * Renders an edit form for the GModel parameter, and renders nothing while it is null. The form is
 * one table row with three cells: a text box for ClassName, three switches for Serializable,
 * IncludeErrors and IncludeDataRowConstuctor, and a list of links, one per base entity. Each input
 * writes its value straight back into the same GModel instance, so the caller's object changes as
 * the user types or toggles, with no save step here. Each link target is built from the solution's
 * configuration ID and the entity name.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Blazor.Editor.Models;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Inputs;

namespace Pelvevan.Blazor.Editor.Components.Solution.Controllers.CodeGeneratorComponents
{
    public class GControllerEditComponent : PelvevanSolutionComponentBase
    {
        [Parameter]
        public GModel? GModel { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // No wrapper element is emitted when GModel is null, so the component takes up no
            // space until a model arrives.
            if (GModel != null)
            {
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", "container-fluid");
                builder.OpenElement(3, "table");
                builder.AddAttribute(4, "class", "table");
                // The whole header row goes in as one static markup frame; only the third column
                // has a title.
                builder.AddMarkupContent(6, "<thead><tr><th scope=\"col\"></th><th scope=\"col\"></th><th scope=\"col\">Base Entities</th></tr></thead>");
                builder.OpenElement(7, "tbody");
                builder.OpenElement(9, "tr");

                builder.OpenElement(11, "td");
                builder.AddAttribute(12, "width", "30%");
                builder.OpenElement(14, "div");
                builder.OpenElement(16, "div");
                builder.AddAttribute(17, "class", "my-2");
                builder.AddContent(19, "ClassName");
                builder.OpenComponent<SfTextBox>(21);
                // These three parameters are the expansion of a two-way bind on Value: current
                // value, write-back callback, and an expression naming the bound property for form
                // validation.
                builder.AddComponentParameter(22, "Value", GModel.ClassName);
                // Creating the callback with this component as receiver makes Blazor re-render it
                // after the assignment.
                builder.AddComponentParameter(23, "ValueChanged", EventCallback.Factory.Create<string>(this, value => GModel.ClassName = value));
                builder.AddComponentParameter(24, "ValueExpression", (Expression<Func<string>>)(() => GModel.ClassName));
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();
                // The closes must mirror the opens in reverse order: inner div, outer div, then
                // the cell.
                builder.CloseElement();

                builder.OpenElement(26, "td");
                builder.AddAttribute(27, "width", "30%");
                builder.OpenElement(29, "div");
                builder.AddAttribute(30, "class", "mt-4");

                builder.OpenElement(32, "div");
                builder.AddAttribute(33, "class", "d-flex justify-content-between my-2");
                builder.AddContent(35, "Serializable");
                // Each switch uses the same Checked / CheckedChanged / CheckedExpression triple,
                // the expansion of a two-way bind on Checked.
                builder.OpenComponent<SfSwitch<bool>>(37);
                builder.AddComponentParameter(38, "Checked", GModel.Serializable);
                builder.AddComponentParameter(39, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => GModel.Serializable = value));
                builder.AddComponentParameter(40, "CheckedExpression", (Expression<Func<bool>>)(() => GModel.Serializable));
                builder.CloseComponent();
                builder.CloseElement();

                builder.OpenElement(42, "div");
                builder.AddAttribute(43, "class", "d-flex justify-content-between my-2");
                builder.AddContent(45, "IncludeErrors");
                builder.OpenComponent<SfSwitch<bool>>(47);
                builder.AddComponentParameter(48, "Checked", GModel.IncludeErrors);
                builder.AddComponentParameter(49, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => GModel.IncludeErrors = value));
                builder.AddComponentParameter(50, "CheckedExpression", (Expression<Func<bool>>)(() => GModel.IncludeErrors));
                builder.CloseComponent();
                builder.CloseElement();

                builder.OpenElement(52, "div");
                builder.AddAttribute(53, "class", "d-flex justify-content-between my-2");
                builder.AddContent(55, "IncludeDataRowConstuctor");
                builder.OpenComponent<SfSwitch<bool>>(57);
                builder.AddComponentParameter(58, "Checked", GModel.IncludeDataRowConstuctor);
                builder.AddComponentParameter(59, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => GModel.IncludeDataRowConstuctor = value));
                builder.AddComponentParameter(60, "CheckedExpression", (Expression<Func<bool>>)(() => GModel.IncludeDataRowConstuctor));
                builder.CloseComponent();
                builder.CloseElement();

                // These close the mt-4 div and then the second cell.
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(62, "td");
                builder.AddAttribute(63, "width", "40%");
                builder.OpenElement(65, "div");
                builder.AddAttribute(66, "class", "d-flex flex-column beList");
                builder.OpenElement(68, "ul");
                // GBaseEntities and its BaseEntities are enumerated without a null check, so both
                // must be set whenever GModel is. An empty collection renders an empty list.
                foreach (GBaseEntity baseEntity in GModel.GBaseEntities.BaseEntities)
                {
                    builder.OpenElement(70, "li");
                    builder.OpenElement(72, "a");
                    builder.AddAttribute(73, "class", "text-decoration-none");
                    builder.AddAttribute(74, "href", GetBaseEntityHref(baseEntity.Name));
                    builder.AddContent(76, baseEntity.Name);
                    builder.CloseElement();
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();

                // These close, in order, the row, tbody, table and the container div.
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
        }

        private string GetBaseEntityHref(string name)
        {
            // Solution comes from the base class. The entity name is placed in the path as given,
            // so a name "Customer" yields "/Editor/<configuration ID>/BaseEntities/Customer".
            return $"/Editor/{Solution.Configuration.ID.ToString()}/BaseEntities/{name}";
        }
    }
}
