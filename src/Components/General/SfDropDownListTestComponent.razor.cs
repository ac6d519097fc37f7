/*
 * Renders one drop-down list of four fixed test strings inside a parent-container div, bound
 * two-way to a private field.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.DropDowns;

namespace Pelvevan.Blazor.Editor.Components.General
{
    public class SfDropDownListTestComponent:PelvevanSolutionComponentBase
    {
        /// <summary>
        /// Holds the current selection; it is null until the user picks an item, and ValueChanged
        /// writes it back.
        /// </summary>
        private string testValue;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "parent-container");
            builder.OpenComponent<SfDropDownList<string, string>>(2);
            builder.AddAttribute(3, "DataSource", new List<string> { "Test-1", "Test-2", "Test-3", "Test-4" });
            builder.AddAttribute(4, "Value", testValue);
            builder.AddAttribute(5, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => testValue = value));
            builder.AddAttribute(6, "ValueExpression", (Expression<Func<string>>)(() => testValue));
            builder.CloseComponent();
            builder.CloseElement();
        }//end func
    }//end class
}//end ns
