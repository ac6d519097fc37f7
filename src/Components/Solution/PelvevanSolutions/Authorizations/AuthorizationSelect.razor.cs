/*
 * Wraps a Syncfusion dropdown list over a list of AuthorizationOption items, showing each item's
 * Text and binding its Value. The list is drawn in one of three ways, chosen from the options. If
 * any option has a description, each item is a card with its title, description and UseFor note.
 * Otherwise, if any option has icon CSS or icon text, both the list items and the chosen value are
 * drawn as an icon and a name. Otherwise the plain text list is used. Selections come back through
 * Changed, which forwards only user-made changes to ValueChanged. A style block after the dropdown
 * lets list items grow to fit these templates.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.DropDowns;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Pelvevan.Blazor.Editor.Components.Solution.PelvevanSolutions.Authorizations {
    /// <summary>
    /// TValue is the type of each option's Value and of the bound Value.
    /// </summary>
    public class AuthorizationSelect<TValue> : PelvevanSolutionComponentBase {
        [Parameter]
        public TValue Value { get; set; }

        [Parameter]
        public EventCallback<TValue> ValueChanged { get; set; }

        [Parameter]
        public string Label { get; set; }

        /// <summary>
        /// Must be non-null when rendering, because Any is called on it to choose the item
        /// template.
        /// </summary>
        [Parameter]
        public List<AuthorizationOption<TValue>> Options { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder __builder) {
            __builder.OpenComponent<SfDropDownList<TValue, AuthorizationOption<TValue>>>(0);
            // The dropdown gets Value one way only; the parent hears of a new choice through the
            // ValueChange event handled by Changed.
            __builder.AddComponentParameter(1, "DataSource", Options);
            __builder.AddComponentParameter(2, "Value", Value);
            __builder.AddComponentParameter(3, "Placeholder", Label);
            __builder.AddComponentParameter(4, "FloatLabelType", Syncfusion.Blazor.Inputs.FloatLabelType.Always);
            // This child content holds only configuration components (field mapping, templates,
            // events), not visible content.
            __builder.AddAttribute(5, "ChildContent", (RenderFragment)((__builder2) => {
                __builder2.OpenComponent<DropDownListFieldSettings>(6);
                // These strings name properties on AuthorizationOption; renaming Text or Value
                // there means changing them here too.
                __builder2.AddComponentParameter(7, "Text", "Text");
                __builder2.AddComponentParameter(8, "Value", "Value");
                __builder2.CloseComponent();
                // The description check runs first. For example, with option A having a
                // Description and option B having only IconCss, the card template is used and B's
                // icon is not shown.
                if (Options.Any((AuthorizationOption<TValue> option) => !string.IsNullOrEmpty(option.Description))) {
                    __builder2.OpenComponent<DropDownListTemplates<AuthorizationOption<TValue>>>(9);
                    // Only an item template is set in this case, so the closed box shows the
                    // selected option's plain Text.
                    __builder2.AddAttribute(10, "ItemTemplate", (RenderFragment<AuthorizationOption<TValue>>)((AuthorizationOption<TValue> context) => (__builder3) => {
                        __builder3.OpenElement(11, "div");
                        __builder3.AddAttribute(12, "class", "pelvevan-authorization-option-card");
                        __builder3.OpenElement(13, "strong");
                        __builder3.AddAttribute(14, "class", "authorization-option-title");
                        __builder3.AddContent(15, context.Text);
                        __builder3.CloseElement();
                        __builder3.AddMarkupContent(16, "\n                    ");
                        __builder3.OpenElement(17, "span");
                        // An option without a Description still gets a card, with an empty span,
                        // when another option has one.
                        __builder3.AddContent(18, context.Description);
                        __builder3.CloseElement();
                        __builder3.AddMarkupContent(19, "\n                    ");
                        __builder3.OpenElement(20, "small");
                        __builder3.AddContent(21, context.UseFor);
                        __builder3.CloseElement();
                        __builder3.CloseElement();
                    }));
                    __builder2.CloseComponent();
                }
                else if (Options.Any((AuthorizationOption<TValue> option) => !string.IsNullOrEmpty(option.IconCss) || !string.IsNullOrEmpty(option.IconText))) {
                    __builder2.OpenComponent<DropDownListTemplates<AuthorizationOption<TValue>>>(22);
                    __builder2.AddAttribute(23, "ItemTemplate", (RenderFragment<AuthorizationOption<TValue>>)((AuthorizationOption<TValue> context) => (__builder3) => {
                        __builder3.OpenElement(24, "span");
                        __builder3.AddAttribute(25, "class", "pelvevan-authorization-provider");
                        __builder3.OpenElement(26, "span");
                        __builder3.AddAttribute(27, "class", "pelvevan-authorization-provider-icon");
                        // Drawing the icon is left to AuthorizationOptionIcon, which gets the
                        // option's CSS class, text and background.
                        __builder3.OpenComponent<AuthorizationOptionIcon>(28);
                        __builder3.AddComponentParameter(29, "IconCss", context.IconCss);
                        __builder3.AddComponentParameter(30, "IconText", context.IconText);
                        __builder3.AddComponentParameter(31, "IconBackground", context.IconBackground);
                        __builder3.CloseComponent();
                        __builder3.CloseElement();
                        __builder3.AddMarkupContent(32, "\n                    ");
                        __builder3.OpenElement(33, "span");
                        __builder3.AddAttribute(34, "class", "pelvevan-authorization-provider-name");
                        __builder3.AddContent(35, context.Text);
                        __builder3.CloseElement();
                        __builder3.CloseElement();
                    }));
                    // A value template is set as well, so the closed box shows the chosen provider
                    // with its icon, the same as in the list.
                    __builder2.AddAttribute(36, "ValueTemplate", (RenderFragment<AuthorizationOption<TValue>>)((AuthorizationOption<TValue> context) => (__builder3) => {
                        // The template can receive null when no item is selected, and it then
                        // renders nothing.
                        if (context != null) {
                            __builder3.OpenElement(37, "span");
                            __builder3.AddAttribute(38, "class", "pelvevan-authorization-provider");
                            __builder3.OpenElement(39, "span");
                            __builder3.AddAttribute(40, "class", "pelvevan-authorization-provider-icon");
                            __builder3.OpenComponent<AuthorizationOptionIcon>(41);
                            __builder3.AddComponentParameter(42, "IconCss", context.IconCss);
                            __builder3.AddComponentParameter(43, "IconText", context.IconText);
                            __builder3.AddComponentParameter(44, "IconBackground", context.IconBackground);
                            __builder3.CloseComponent();
                            __builder3.CloseElement();
                            __builder3.AddMarkupContent(45, "\n                        ");
                            __builder3.OpenElement(46, "span");
                            __builder3.AddAttribute(47, "class", "pelvevan-authorization-provider-name");
                            __builder3.AddContent(48, context.Text);
                            __builder3.CloseElement();
                            __builder3.CloseElement();
                        }
                    }));
                    __builder2.CloseComponent();
                }
                // The change handler is registered in all three cases, so value updates reach the
                // parent whatever template is in use.
                __builder2.OpenComponent<DropDownListEvents<TValue, AuthorizationOption<TValue>>>(49);
                __builder2.AddComponentParameter(50, "ValueChange", EventCallback.Factory.Create<ChangeEventArgs<TValue, AuthorizationOption<TValue>>>(this, Changed));
                __builder2.CloseComponent();
            }));
            __builder.CloseComponent();
            __builder.AddMarkupContent(51, "\n\n    ");
            // These selectors are not scoped to this component, so they style every popup list
            // item on the page that contains these classes. The :has rules remove the fixed item
            // height and padding so cards and icon rows can grow to fit.
            __builder.AddMarkupContent(52, "<style>\n        .e-popup .e-list-item:has(.pelvevan-authorization-option-card),\n        .e-popup .e-list-item:has(.pelvevan-authorization-provider) {\n            height: auto;\n            min-height: 36px;\n            line-height: normal;\n            white-space: normal;\n            padding: 0 !important;\n            text-indent: 0;\n        }\n\n        .pelvevan-authorization-option-card {\n            display: flex;\n            flex-direction: column;\n            gap: 6px;\n            padding: 14px 16px;\n            margin: 6px;\n            border: 1px solid rgba(128, 128, 128, .25);\n            border-radius: 6px;\n            font-size: 13px;\n            line-height: 1.45;\n            white-space: normal;\n            overflow-wrap: anywhere;\n            color: inherit;\n        }\n\n        .pelvevan-authorization-option-card > .authorization-option-title {\n            display: block;\n            font-size: 14px;\n            font-weight: 600;\n        }\n\n        .pelvevan-authorization-option-card > span,\n        .pelvevan-authorization-option-card > small {\n            display: block;\n            font-size: 13px;\n            line-height: 1.45;\n        }\n\n        .pelvevan-authorization-provider {\n            display: flex;\n            align-items: center;\n            gap: 10px;\n            box-sizing: border-box;\n            height: 100%;\n            min-height: 36px;\n            min-width: 0;\n            padding: 6px 12px;\n            line-height: 1.4;\n            text-indent: 0;\n        }\n\n        .pelvevan-authorization-provider-icon {\n            display: inline-flex;\n            align-items: center;\n            justify-content: center;\n            flex: 0 0 20px;\n            width: 20px;\n            height: 20px;\n            line-height: 1;\n        }\n\n        .pelvevan-authorization-provider-icon > i,\n        .pelvevan-authorization-provider-icon > span {\n            margin: 0 !important;\n            float: none !important;\n        }\n\n        .pelvevan-authorization-provider-name {\n            overflow: hidden;\n            text-overflow: ellipsis;\n            white-space: nowrap;\n        }\n    </style>");
        }

        /// <summary>
        /// Forwards a change only when the user made it and it differs from the current Value. For
        /// example, with Value "oauth", picking "oauth" again does nothing, and picking "apiKey"
        /// calls ValueChanged with "apiKey". Changes the dropdown reports after the parent sets
        /// Value are not user-made and are ignored, so they are not echoed back.
        /// </summary>
        private Task Changed(ChangeEventArgs<TValue, AuthorizationOption<TValue>> args) {
            if (!args.IsInteracted || EqualityComparer<TValue>.Default.Equals(Value, args.Value))
                return Task.CompletedTask;
            return ValueChanged.InvokeAsync(args.Value);
        }
    }
}
