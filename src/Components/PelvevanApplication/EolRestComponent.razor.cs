/*
 * Renders an editing card for one PelvevanApplicationDomainEOLRest object. The card has a header
 * button that hands that object to the parent's OnRemove callback, and a body with four labeled
 * SfTextBox inputs. BuildRenderTree lays out the card and calls AddTextField once per property.
 * Each text box writes edits straight back into the bound object through its setter delegate, so
 * the parent sees changes in the shared instance.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Pelvevan.Configuration;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Navigations;
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Pelvevan.Blazor.Editor.Components.PelvevanApplication
{
    public class EolRestComponent : PelvevanSolutionComponentBase
    {
        [Parameter] public PelvevanApplicationDomainEOLRest DomainsEOLRest { get; set; }
        [Parameter] public EventCallback<PelvevanApplicationDomainEOLRest> OnRemove { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "card");

            __builder.OpenElement(2, "div");
            __builder.AddAttribute(3, "class", "card-header");
            __builder.OpenElement(4, "div");
            __builder.OpenElement(5, "button");
            // Clicking only invokes OnRemove with the current DomainsEOLRest, so the parent
            // component decides how the entry is removed.
            __builder.AddAttribute(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(() => OnRemove.InvokeAsync(DomainsEOLRest))));
            __builder.AddAttribute(7, "class", "btn");
            __builder.AddMarkupContent(8, "<i class=\"fas fa-trash-alt text-danger\"></i>");
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(9, "\n    ");

            __builder.OpenElement(10, "div");
            __builder.AddAttribute(11, "class", "card-body row");
            // DomainsEOLRest must be set before rendering, because each field reads a property
            // from it here and a null parameter would throw.
            AddTextField(__builder, 12, "EOL Client ID", DomainsEOLRest.EOLClientID,
                value => DomainsEOLRest.EOLClientID = value, () => DomainsEOLRest.EOLClientID);
            __builder.AddMarkupContent(13, "\n        ");
            // Only this field passes InputType.Password, so the client secret is masked while the
            // other three boxes keep the default type.
            AddTextField(__builder, 14, "EOL Client Secret", DomainsEOLRest.EOLClientSecret,
                value => DomainsEOLRest.EOLClientSecret = value, () => DomainsEOLRest.EOLClientSecret, InputType.Password);
            __builder.AddMarkupContent(15, "\n        ");
            AddTextField(__builder, 16, "Country Code", DomainsEOLRest.CountryCode,
                value => DomainsEOLRest.CountryCode = value, () => DomainsEOLRest.CountryCode);
            __builder.AddMarkupContent(17, "\n        ");
            AddTextField(__builder, 18, "Base URL", DomainsEOLRest.BaseURL,
                value => DomainsEOLRest.BaseURL = value, () => DomainsEOLRest.BaseURL);
            __builder.CloseElement();

            __builder.CloseElement();
        }

        /// <summary>
        /// The region opened at the caller's sequence number scopes the inner sequence numbers, so
        /// every call can reuse 0–7 without clashing with the outer builder or with the other
        /// fields.
        /// </summary>
        private void AddTextField(RenderTreeBuilder builder, int sequence, string label, string value,
            Action<string> setValue, Expression<Func<string>> valueExpression, InputType? type = null)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "form-group col-12 col-lg-6");
            builder.AddMarkupContent(2, "<label class=\"form-label\">" + label + "</label>\n            ");
            builder.OpenComponent<SfTextBox>(3);
            // Type is added only when supplied, so SfTextBox otherwise keeps its own default;
            // skipping sequence 4 is fine because the numbers only need to increase.
            if (type.HasValue)
            {
                builder.AddComponentParameter(4, "Type", type.Value);
            }
            builder.AddComponentParameter(5, "Value", value);
            // ValueChanged runs setValue so typing updates the model property, and ValueExpression
            // identifies that same property for the text box.
            builder.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            builder.AddComponentParameter(7, "ValueExpression", valueExpression);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseRegion();
        }
    }
}
