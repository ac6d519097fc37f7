/*
 * Renders a collapsible panel that lists each ESCRepository entry from the cascaded Domains value,
 * with a text box bound two-way to each of its six string properties. BuildRenderTree renders
 * nothing when the list is null or empty. Clicking the header flips toggleCollapse, which hides
 * the body and swaps the chevron icon. Each property row is emitted by RenderTextRow inside its
 * own region.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Pelvevan.Models.EditModel.Solution;
using Syncfusion.Blazor.Inputs;
using System;
using System.Linq.Expressions;

namespace Pelvevan.Blazor.Editor.Components.Solution.PelvevanSolutions.DomainsComponent
{
    public class ESCRepositoryDomains : PelvevanSolutionComponentBase
    {
        /// <summary>
        /// BuildRenderTree reads Domains.ESCRepositoryDomains directly, so an ancestor must cascade
        /// a non-null value under the name "Domains".
        /// </summary>
        [CascadingParameter(Name = "Domains")]
        public Pelvevan.Models.EditModel.Solution.Domains Domains { get; set; }

        /// <summary>
        /// Starts false, so the body shows with an up chevron; true adds d-none to the body and
        /// shows a down chevron.
        /// </summary>
        private bool toggleCollapse;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // A null wrapper, a null list or a count of zero all leave the render tree empty, with
            // no header either.
            if (Domains.ESCRepositoryDomains == null
                || Domains.ESCRepositoryDomains.ESCRepository == null
                || Domains.ESCRepositoryDomains.ESCRepository.Count <= 0)
            {
                return;
            }

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "border mt-1 rounded-lg");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "bg-gray-light d-flex justify-content-between p-1");
            // The callback is created with this component as receiver, so after the flip Blazor
            // re-renders it and the icon and body classes pick up the new state.
            builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => toggleCollapse = !toggleCollapse));
            builder.AddAttribute(5, "style", "cursor:pointer; min-height:30px;");
            builder.AddMarkupContent(6, "<div class=\"d-flex justify-content-between pelvevan-solution-title\"><div class=\"align-self-center font-weight-bold\">\n                    ESCRepositoryDomains\n                </div></div>\n            ");
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "d-flex justify-content-center align-items-center");
            builder.OpenElement(9, "i");
            builder.AddAttribute(10, "class", "fas fa-xs mr-4 " + (toggleCollapse ? "fa-chevron-down" : "fa-chevron-up"));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "pb-2 pt-1 " + (toggleCollapse ? "d-none" : ""));
            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "m-0 p-0");

            // Every repository reuses sequence numbers 15 to 22; with no key set, the diff matches
            // these elements to entries by their position in the list.
            foreach (ESCRepository esc in Domains.ESCRepositoryDomains.ESCRepository)
            {
                builder.OpenElement(15, "div");
                builder.AddAttribute(16, "class", "border-bottom col pb-2 pt-1");
                // The setter and expression lambdas capture esc, so each text box writes back into
                // its own entry rather than the last one in the loop.
                RenderTextRow(builder, 17, "Identifier", esc.Identifier, value => esc.Identifier = value, () => esc.Identifier);
                RenderTextRow(builder, 18, "BasePath", esc.BasePath, value => esc.BasePath = value, () => esc.BasePath);
                RenderTextRow(builder, 19, "SynergyRootDir", esc.SynergyRootDir, value => esc.SynergyRootDir = value, () => esc.SynergyRootDir);
                RenderTextRow(builder, 20, "SynergyVirtualDir", esc.SynergyVirtualDir, value => esc.SynergyVirtualDir = value, () => esc.SynergyVirtualDir);
                RenderTextRow(builder, 21, "PelvevanEntityServerAddress", esc.PelvevanEntityServerAddress, value => esc.PelvevanEntityServerAddress = value, () => esc.PelvevanEntityServerAddress);
                RenderTextRow(builder, 22, "OleDBConnectionString", esc.OleDBConnectionString, value => esc.OleDBConnectionString = value, () => esc.OleDBConnectionString);
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        private void RenderTextRow(RenderTreeBuilder builder, int sequence, string label, string value, Action<string> setValue, Expression<Func<string>> valueExpression)
        {
            // The region gives the row its own sequence numbering, so its inner numbers 0 to 10
            // cannot collide with the caller's 17 to 22 or with other rows.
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
            // Typing invokes setValue, which assigns the new text into the model; because this
            // component is the receiver, it then re-renders with the updated Value.
            builder.AddComponentParameter(9, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            // The expression names the bound property, completing the
            // Value/ValueChanged/ValueExpression trio that Blazor two-way binding supplies.
            builder.AddComponentParameter(10, "ValueExpression", valueExpression);
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();

            builder.CloseRegion();
        }
    }
}
