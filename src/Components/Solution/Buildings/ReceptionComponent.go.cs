/*
 * Builds the building-settings editor as a hand-written Blazor render tree, binding Syncfusion
 * text boxes and switches to properties of the cascaded BuildingEditModel and its Reception
 * object. BuildRenderTree lays out the cards and tables, and each helper wraps one field, row or
 * control in its own render-tree region so numbering inside it can restart at zero. Every control
 * gets three things: the current value, a change callback built from a setter lambda that writes
 * back into the model, and an expression naming the same property so form validation can identify
 * the field. Nothing is drawn until the model is present.
 */
using System;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Models.EditModel.Buildings;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Inputs;

namespace Pelvevan.Blazor.Editor.Components.Solution.Buildings
{
    public partial class ReceptionComponent
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // While the cascading model has not yet been supplied, the component renders nothing;
            // a later render draws the full layout. Everything below also expects Reception to be
            // non-null.
            if (BuildingEditModel == null)
            {
                return;
            }

            // Sequence numbers are literal constants that increase through this method. Blazor's
            // diff matches frames between renders by them, so a new element must take a number not
            // already used at this level, or the diff can misplace nodes.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "card w-100");
            // AddMarkupContent emits raw HTML, so header text is written as-is and is not encoded.
            builder.AddMarkupContent(2, "<div class=\"card-header font-weight-bold\">Building Settings</div>");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "card-body");
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "d-flex justify-content-between");
            // The four settings fields take regions 7–10 in one flex row. Only Version passes
            // enabled: false, so it shows as a read-only box even though its setter is still
            // wired.
            AddSettingsField(builder, 7, "w-25", "Name", BuildingEditModel.Name, value => BuildingEditModel.Name = value, () => BuildingEditModel.Name);
            AddSettingsField(builder, 8, "w-25 px-2", "Version", BuildingEditModel.Version, value => BuildingEditModel.Version = value, () => BuildingEditModel.Version, enabled: false);
            AddSettingsField(builder, 9, "w-25 px-2", "Menu Style", BuildingEditModel.MenuStyle, value => BuildingEditModel.MenuStyle = value, () => BuildingEditModel.MenuStyle);
            AddSettingsField(builder, 10, "w-25", "ProtalLogo", BuildingEditModel.PortalLogo, value => BuildingEditModel.PortalLogo = value, () => BuildingEditModel.PortalLogo);
            // These close, in order, the flex row, the card body and the Building Settings card.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // The second layout row holds two columns. The left col-4 stacks the Reception and
            // Support cards, and the right col-8 holds the internal/external table.
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "d-flex mt-2");

            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "col-4 m-0 p-0 pr-2");

            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "card w-100");
            builder.AddMarkupContent(17, "<div class=\"card-header font-weight-bold\">Reception</div>");
            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "card-body");
            builder.OpenElement(20, "table");
            builder.AddAttribute(21, "class", "table table-sm table-valign-center");
            // AddTextBoxRow inserts its label as markup, which is why the labels below can carry
            // icon <i> tags.
            AddTextBoxRow(builder, 22, "Display Value", BuildingEditModel.Reception.DisplayValue, value => BuildingEditModel.Reception.DisplayValue = value, () => BuildingEditModel.Reception.DisplayValue);
            AddTextBoxRow(builder, 23, "Url <i class=\"fas fa-link\"></i>", BuildingEditModel.Reception.Url, value => BuildingEditModel.Reception.Url = value, () => BuildingEditModel.Reception.Url);
            AddTextBoxRow(builder, 24, "Exit Url <i class=\"fas fa-external-link-alt\"></i>", BuildingEditModel.Reception.ExitURL, value => BuildingEditModel.Reception.ExitURL = value, () => BuildingEditModel.Reception.ExitURL);
            AddTextBoxRow(builder, 25, "Synergy Base Url", BuildingEditModel.Reception.SynergyBaseURL, value => BuildingEditModel.Reception.SynergyBaseURL = value, () => BuildingEditModel.Reception.SynergyBaseURL);
            AddTextBoxRow(builder, 26, "Tawk to Id", BuildingEditModel.Reception.TawkToID, value => BuildingEditModel.Reception.TawkToID = value, () => BuildingEditModel.Reception.TawkToID);
            // Use Clock is built inline because its value cell holds a switch rather than a text
            // box. It keeps the same one-cell label and two-column value layout as AddTextBoxRow,
            // so it lines up with the rows above.
            builder.OpenElement(27, "tr");
            builder.AddMarkupContent(28, "<td colspan=\"1\">Use Clock <i class=\"fas fa-clock\"></i></td>");
            builder.OpenElement(29, "td");
            builder.AddAttribute(30, "colspan", "2");
            AddSwitch(builder, 31, BuildingEditModel.Reception.UseClock, value => BuildingEditModel.Reception.UseClock = value, () => BuildingEditModel.Reception.UseClock);
            builder.CloseElement();
            builder.CloseElement();
            // These close the table, the card body and the Reception card.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(32, "div");
            builder.AddAttribute(33, "class", "card w-100 mt-1");
            builder.AddMarkupContent(34, "<div class=\"card-header font-weight-bold\">Support</div>");
            builder.OpenElement(35, "div");
            builder.AddAttribute(36, "class", "card-body");
            builder.OpenElement(37, "table");
            builder.AddAttribute(38, "class", "table table-sm");
            AddTextBoxRow(builder, 39, "Support Phone <i class=\"fas fa-headphones\"></i>", BuildingEditModel.Reception.SupportPhone, value => BuildingEditModel.Reception.SupportPhone = value, () => BuildingEditModel.Reception.SupportPhone);
            AddTextBoxRow(builder, 40, "Support Email <i class=\"fa-envelope fas\"></i>", BuildingEditModel.Reception.SupportEmail, value => BuildingEditModel.Reception.SupportEmail = value, () => BuildingEditModel.Reception.SupportEmail);
            AddTextBoxRow(builder, 41, "Support Website <i class=\"fab fa-internet-explorer\"></i>", BuildingEditModel.Reception.SupportWebsite, value => BuildingEditModel.Reception.SupportWebsite = value, () => BuildingEditModel.Reception.SupportWebsite);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // This closes the left col-4 column, after both of its cards.
            builder.CloseElement();

            builder.OpenElement(42, "div");
            builder.AddAttribute(43, "class", "col-8 m-0 p-0");
            builder.OpenElement(44, "div");
            builder.AddAttribute(45, "class", "card w-100");
            builder.AddMarkupContent(46, "<div class=\"card-header font-weight-bold\">Internal/External Users</div>");
            builder.OpenElement(47, "div");
            builder.AddAttribute(48, "class", "card-body");
            builder.OpenElement(49, "table");
            builder.AddAttribute(50, "class", "table table-sm table-valign-center");
            // The blank first header cell sits over the label column, so "Internal" and "External"
            // line up above the two value cells in each body row.
            builder.AddMarkupContent(51, "<thead><tr><th colspan=\"1\"></th>"
                + "<th colspan=\"1\">Internal <i class=\"fas fa-home\"></i></th>"
                + "<th colspan=\"1\">External <i class=\"fas fa-external-link-alt\"></i></th></tr></thead>");
            builder.OpenElement(52, "tbody");

            // Opening region 53 restarts numbering at 0 inside it. That is why this row can reuse
            // 0–5, which were already used at the top of the method: numbers only have to be
            // unique and ascending within their region.
            builder.OpenRegion(53);
            builder.OpenElement(0, "tr");
            builder.AddMarkupContent(1, "<td colspan=\"1\">Start Page <i class=\"fas fa-home\"></i></td>");
            builder.OpenElement(2, "td");
            AddTextBox(builder, 3, BuildingEditModel.Reception.InternalStartpage, value => BuildingEditModel.Reception.InternalStartpage = value, () => BuildingEditModel.Reception.InternalStartpage);
            builder.CloseElement();
            builder.OpenElement(4, "td");
            AddTextBox(builder, 5, BuildingEditModel.Reception.ExternalStartpage, value => BuildingEditModel.Reception.ExternalStartpage = value, () => BuildingEditModel.Reception.ExternalStartpage);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();

            // The Mobile Page row has the same shape as the Start Page row, with its own region.
            builder.OpenRegion(54);
            builder.OpenElement(0, "tr");
            builder.AddMarkupContent(1, "<td colspan=\"1\">Mobile Page <i class=\"fas fa-mobile-alt\"></i></td>");
            builder.OpenElement(2, "td");
            AddTextBox(builder, 3, BuildingEditModel.Reception.InternalMobilePage, value => BuildingEditModel.Reception.InternalMobilePage = value, () => BuildingEditModel.Reception.InternalMobilePage);
            builder.CloseElement();
            builder.OpenElement(4, "td");
            AddTextBox(builder, 5, BuildingEditModel.Reception.ExternalMobilePage, value => BuildingEditModel.Reception.ExternalMobilePage = value, () => BuildingEditModel.Reception.ExternalMobilePage);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();

            // Each switch-pair row puts the first value triple in the Internal column and the
            // second in the External column. Swapping the argument groups would bind each switch
            // to the wrong flag.
            AddSwitchPairRow(builder, 55, "Replace Portal",
                BuildingEditModel.Reception.ReplaceInternalPortal, value => BuildingEditModel.Reception.ReplaceInternalPortal = value, () => BuildingEditModel.Reception.ReplaceInternalPortal,
                BuildingEditModel.Reception.ReplaceExternalPortal, value => BuildingEditModel.Reception.ReplaceExternalPortal = value, () => BuildingEditModel.Reception.ReplaceExternalPortal);
            AddSwitchPairRow(builder, 56, "Replace Has User Settings",
                BuildingEditModel.Reception.InternalPortalHasUserSettings, value => BuildingEditModel.Reception.InternalPortalHasUserSettings = value, () => BuildingEditModel.Reception.InternalPortalHasUserSettings,
                BuildingEditModel.Reception.ExternalPortalHasUserSettings, value => BuildingEditModel.Reception.ExternalPortalHasUserSettings = value, () => BuildingEditModel.Reception.ExternalPortalHasUserSettings);
            AddSwitchPairRow(builder, 57, "Panel Menu",
                BuildingEditModel.Reception.PanelMenuInternal, value => BuildingEditModel.Reception.PanelMenuInternal = value, () => BuildingEditModel.Reception.PanelMenuInternal,
                BuildingEditModel.Reception.PanelMenuExternal, value => BuildingEditModel.Reception.PanelMenuExternal = value, () => BuildingEditModel.Reception.PanelMenuExternal);
            AddSwitchPairRow(builder, 58, "Hide Menu Bar",
                BuildingEditModel.Reception.HideMenuBarInternal, value => BuildingEditModel.Reception.HideMenuBarInternal = value, () => BuildingEditModel.Reception.HideMenuBarInternal,
                BuildingEditModel.Reception.HideMenuBarExternal, value => BuildingEditModel.Reception.HideMenuBarExternal = value, () => BuildingEditModel.Reception.HideMenuBarExternal);
            AddSwitchPairRow(builder, 59, "Hide Top Bar",
                BuildingEditModel.Reception.HideTopBarInternal, value => BuildingEditModel.Reception.HideTopBarInternal = value, () => BuildingEditModel.Reception.HideTopBarInternal,
                BuildingEditModel.Reception.HideTopBarExternal, value => BuildingEditModel.Reception.HideTopBarExternal = value, () => BuildingEditModel.Reception.HideTopBarExternal);

            // These close the tbody, table, card body, card and right col-8 column. The final
            // CloseElement closes the outer d-flex row.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
        }

        /// <summary>
        /// Renders a div with the given CSS class, holding a label above one text box. The enabled
        /// flag is passed straight to AddTextBox, so the default of true leaves the box editable.
        /// </summary>
        private void AddSettingsField(RenderTreeBuilder builder, int sequence, string cssClass, string label, string value, Action<string> setValue, Expression<Func<string>> valueExpression, bool enabled = true)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", cssClass);
            // The label is interpolated into markup without encoding.
            builder.AddMarkupContent(2, $"<label>{label}</label>");
            AddTextBox(builder, 3, value, setValue, valueExpression, enabled);
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Renders a table row whose first cell holds labelMarkup as raw HTML. The second cell
        /// spans two columns and holds the bound text box, matching the layout of the inline Use
        /// Clock row.
        /// </summary>
        private void AddTextBoxRow(RenderTreeBuilder builder, int sequence, string labelMarkup, string value, Action<string> setValue, Expression<Func<string>> valueExpression)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "tr");
            builder.AddMarkupContent(1, $"<td colspan=\"1\">{labelMarkup}</td>");
            builder.OpenElement(2, "td");
            builder.AddAttribute(3, "colspan", "2");
            AddTextBox(builder, 4, value, setValue, valueExpression);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Renders one labelled row with two switches, each in its own single-column cell. The
        /// internal switch comes first, then the external one, matching the Internal/External
        /// header order.
        /// </summary>
        private void AddSwitchPairRow(RenderTreeBuilder builder, int sequence, string label,
            bool internalValue, Action<bool> setInternalValue, Expression<Func<bool>> internalValueExpression,
            bool externalValue, Action<bool> setExternalValue, Expression<Func<bool>> externalValueExpression)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "tr");
            builder.AddMarkupContent(1, $"<td colspan=\"1\">{label}</td>");
            builder.OpenElement(2, "td");
            builder.AddAttribute(3, "colspan", "1");
            AddSwitch(builder, 4, internalValue, setInternalValue, internalValueExpression);
            builder.CloseElement();
            builder.OpenElement(5, "td");
            builder.AddAttribute(6, "colspan", "1");
            AddSwitch(builder, 7, externalValue, setExternalValue, externalValueExpression);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        private void AddTextBox(RenderTreeBuilder builder, int sequence, string value, Action<string> setValue, Expression<Func<string>> valueExpression, bool enabled = true)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<SfTextBox>(0);
            // Enabled is only added when false, so an editable box leaves the component's own
            // default in place. Skipping sequence 1 in that case is allowed because the numbers
            // still ascend.
            if (!enabled)
            {
                builder.AddComponentParameter(1, "Enabled", false);
            }
            builder.AddComponentParameter(2, "Value", value);
            // With this component as the receiver, the callback is dispatched through it, so the
            // component can re-render with the value the setter just stored.
            builder.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            builder.AddComponentParameter(4, "ValueExpression", valueExpression);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Mirrors AddTextBox for a boolean SfSwitch, using the Checked, CheckedChanged and
        /// CheckedExpression parameters so that toggling the switch writes back through setValue.
        /// </summary>
        private void AddSwitch(RenderTreeBuilder builder, int sequence, bool value, Action<bool> setValue, Expression<Func<bool>> valueExpression)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<SfSwitch<bool>>(0);
            builder.AddComponentParameter(1, "Checked", value);
            builder.AddComponentParameter(2, "CheckedChanged", EventCallback.Factory.Create<bool>(this, setValue));
            builder.AddComponentParameter(3, "CheckedExpression", valueExpression);
            builder.CloseComponent();
            builder.CloseRegion();
        }
    }
}
