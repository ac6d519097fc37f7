/*
 * Renders the validation settings of one property as a fixed-layout table, binding each control to
 * the Validators instance passed in. Edits are written straight back into that instance by the
 * ValueChanged lambdas. The Required row is always shown, and the server validation row reveals
 * its method picker and error message only while its switch is on. The basement domain row appears
 * only when the solution configuration is multi-domain. Validators and
 * Solution.Configuration.Domains are dereferenced unconditionally, so they must be non-null for
 * rendering to succeed.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Inputs;
using Pelvevan.Blazor.Editor.Components.General.Dropdowns;
using Pelvevan.Blazor.Editor.Components.General.StateMethodButtons;
using Pelvevan.Models.Actions;
using Pelvevan.Models.EditModel.BusinessEntity;

namespace Pelvevan.Blazor.Editor.Components.Solution.BusinessEntityComp.EditTab.PropertiesComponents
{
    public class ValidatorComponent : PelvevanSolutionComponentBase
    {
        /// <summary>
        /// Read and changed in place. This component raises no change event of its own, so the
        /// parent sees edits only through the shared instance.
        /// </summary>
        [Parameter]
        public Validators Validators { get; set; }

        [Parameter]
        public string PropertyDataType { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "p-2 table-responsive");
            builder.OpenElement(2, "table");
            builder.AddAttribute(3, "class", "w-100 table table-valign-center");
            builder.AddAttribute(4, "style", "table-layout:fixed;");

            // Required
            builder.OpenElement(5, "tr");
            // The first row's cell widths, 10, 40, 1, 10 and 39 percent, add up to 100. With
            // table-layout fixed, the first row sets the column widths for every later row.
            builder.AddMarkupContent(6, "<td width=\"10%\">Required</td>\n            ");
            builder.OpenElement(7, "td");
            builder.AddAttribute(8, "width", "40%");
            builder.OpenComponent<TriStateMethodActionButtons>(9);
            builder.AddComponentParameter(10, "SourceAction", "Required");
            builder.AddComponentParameter(11, "Value", Validators.RequiredField);
            builder.AddComponentParameter(12, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Validators.RequiredField = value));
            builder.AddComponentParameter(13, "MethodCallerAction", Validators.RequiredFieldMethod);
            builder.AddComponentParameter(14, "MethodCallerActionChanged", EventCallback.Factory.Create<MethodCallerAction>(this, value => Validators.RequiredFieldMethod = value));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(15, "\n            <td width=\"1%\"></td>\n            <td width=\"10%\"></td>\n            <td width=\"39%\"></td>");
            builder.CloseElement();
            builder.AddMarkupContent(16, "\n        ");

            // Server validation
            builder.OpenElement(17, "tr");
            builder.AddMarkupContent(18, "<td>\n                Server Validation\n\n            </td>\n            ");
            builder.OpenElement(19, "td");
            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "d-flex justify-content-between align-items-center");
            builder.OpenComponent<SfSwitch<bool>>(22);
            // Checked, CheckedChanged and CheckedExpression together are the expanded form of
            // two-way binding. The expression identifies the bound property to the component.
            builder.AddComponentParameter(23, "Checked", Validators.ServerValidation);
            builder.AddComponentParameter(24, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => Validators.ServerValidation = value));
            builder.AddComponentParameter(25, "CheckedExpression", (Expression<Func<bool>>)(() => Validators.ServerValidation));
            builder.CloseComponent();
            // Switching server validation off only hides these controls. It does not clear
            // ServerValidationFunction, ServerValidationMethod or the error message, so they
            // reappear when it is switched back on.
            if (Validators.ServerValidation)
            {
                builder.OpenElement(26, "div");
                builder.AddAttribute(27, "class", "flex-grow-1 ml-4");
                builder.OpenComponent<TwoStateMethodButtons>(28);
                builder.AddComponentParameter(29, "IdentifierType", "method");
                builder.AddComponentParameter(30, "SourceAction", "ServerValidation");
                builder.AddComponentParameter(31, "ReturnTypes", new List<string> { PropertyDataType });
                builder.AddComponentParameter(32, "MethodOnly", true);
                builder.AddComponentParameter(33, "Value", Validators.ServerValidationFunction);
                builder.AddComponentParameter(34, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Validators.ServerValidationFunction = value));
                builder.AddComponentParameter(35, "MethodCallerAction", Validators.ServerValidationMethod);
                builder.AddComponentParameter(36, "MethodCallerActionChanged", EventCallback.Factory.Create<MethodCallerAction>(this, value => Validators.ServerValidationMethod = value));
                builder.CloseComponent();
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(37, "\n            <td></td>\n            ");
            builder.OpenElement(38, "td");
            // Each remaining cell tests the flag on its own, so the row keeps four cells even when
            // the switch is off and the columns stay aligned.
            if (Validators.ServerValidation)
            {
                builder.AddMarkupContent(39, "<span>Error Message</span>");
            }
            builder.CloseElement();
            builder.AddMarkupContent(40, "\n            ");
            builder.OpenElement(41, "td");
            if (Validators.ServerValidation)
            {
                builder.OpenComponent<SfTextBox>(42);
                builder.AddComponentParameter(43, "Value", Validators.ServerValidationErrorMessage);
                builder.AddComponentParameter(44, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Validators.ServerValidationErrorMessage = value));
                builder.AddComponentParameter(45, "ValueExpression", (Expression<Func<string>>)(() => Validators.ServerValidationErrorMessage));
                builder.CloseComponent();
            }
            builder.CloseElement();
            builder.CloseElement();

            // Domains
            if (Solution.Configuration.Domains.IsMultiDomain)
            {
                builder.OpenElement(46, "tr");
                builder.AddMarkupContent(47, "<td>Basement Domain</td>\n                ");
                builder.OpenElement(48, "td");
                builder.OpenComponent<DomainDropDownComponent>(49);
                builder.AddComponentParameter(50, "Value", Validators.BasementDomain);
                builder.AddComponentParameter(51, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Validators.BasementDomain = value));
                builder.CloseComponent();
                builder.CloseElement();
                builder.AddMarkupContent(52, "\n                <td></td>\n                ");
                builder.AddMarkupContent(53, "<td>Domain Identifier</td>\n                ");
                builder.OpenElement(54, "td");
                builder.OpenComponent<DomainIdentifierDropDownComponent>(55);
                // The identifier dropdown receives the currently selected domain. Changing the
                // domain here does not clear BasementDomainIdentifier.
                builder.AddComponentParameter(56, "Domain", Validators.BasementDomain);
                builder.AddComponentParameter(57, "Value", Validators.BasementDomainIdentifier);
                builder.AddComponentParameter(58, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Validators.BasementDomainIdentifier = value));
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();
            }

            // Closes the table, then the outer div.
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
