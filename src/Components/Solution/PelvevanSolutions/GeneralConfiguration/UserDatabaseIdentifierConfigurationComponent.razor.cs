/*
 * Renders a collapsible settings panel that edits the user-database and web-service fields of the
 * PelvevanApplicationConfiguration passed in as a parameter. BuildRenderTree writes the markup by
 * hand: a clickable header flips the private toggleCollapse flag, and a two-column body holds
 * Syncfusion text boxes and switches whose values are read from Configuration on every render.
 * Each editable control passes changes to a small private setter, which writes one property back
 * onto that same Configuration instance, so the parent holding the object sees the edit. The
 * connection string can also be filled in by a ConnectionStringBuilderPopup, whose result comes
 * back through HandleConnectionStringCreated.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.Inputs;
using Pelvevan.Blazor;
using Pelvevan.Blazor.Editor.Components.General.ConnectionString;
using Pelvevan.Blazor.Editor.Components.Solution.PelvevanSolutions;
using Pelvevan.Blazor.Users;
using Pelvevan.BusinessControllers;
using Pelvevan.Configuration;
using Pelvevan.Core;
using Pelvevan.Models;
using Syncfusion.Blazor.Grids;

namespace Pelvevan.Blazor.Editor.Components.Solution.PelvevanSolutions.GeneralConfiguration
{
    /// <summary>
    /// Builds its markup in code rather than from a Razor template, so all layout and binding lives
    /// in BuildRenderTree and the setter methods below it.
    /// </summary>
    public class UserDatabaseIdentifierConfigurationComponent : PelvevanSolutionComponentBase
    {
        /// <summary>
        /// Must be non-null before the first render, because BuildRenderTree reads its properties
        /// directly and would throw otherwise. The component changes this instance in place instead
        /// of raising a change event to the parent.
        /// </summary>
        [Parameter]
        public PelvevanApplicationConfiguration Configuration { get; set; }


        protected override void OnParametersSet()
        {
        }
        /// <summary>
        /// Starts as true, so the panel first shows only its header. The body class and the chevron
        /// icon are both derived from this one flag.
        /// </summary>
        private bool toggleCollapse = true;

        /// <summary>
        /// Sequence numbers are hand-assigned and must stay unique within this method and
        /// increasing within each element or component. Blazor diffs by them, so inserting an element means renumbering what follows
        /// rather than reusing a number.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Outer container. The three CloseElement calls at the end of the method close, in
            // order, the body card, the body and this div.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "config-container d-flex flex-column");

            // Header, toggles the body
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "conf-header");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "d-flex justify-content-center align-items-center");
            // The click handler sits on the inner header div, so a click anywhere on the title or
            // chevron toggles the panel. The callback's receiver is this component, so Blazor
            // re-renders it once ToggleCollapse returns.
            builder.AddAttribute(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleCollapse));
            builder.AddMarkupContent(7, "<div class=\"header-name-container\">\n                User Database Identifier\n            </div>\n            ");
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "d-flex justify-content-center align-items-center");
            builder.OpenElement(10, "i");
            // Example: with toggleCollapse true the class is "fas fa-xs mr-4 fa-chevron-down";
            // after one click it ends in "fa-chevron-up".
            builder.AddAttribute(11, "class", "fas fa-xs mr-4 " + (toggleCollapse ? "fa-chevron-down" : "fa-chevron-up"));
            // These four closes end the icon, its wrapper, the clickable div and the header, in
            // that order.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Body
            builder.OpenElement(12, "div");
            // When collapsed, the body gets only the "collapsed" class and loses "conf-body"; its
            // content is still built and is hidden only through styling.
            builder.AddAttribute(13, "class", toggleCollapse ? "collapsed" : "conf-body");
            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "body-card");

            // Left column
            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "col-left");
            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "w-100");

            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "form-group");
            builder.AddMarkupContent(22, "<label for=\"Configuration.WebserviceURL\">Webservice URL</label>\n                        ");
            builder.OpenComponent<SfTextBox>(23);
            // Value, ValueChanged and ValueExpression together are the hand-written form of a
            // two-way bind. The expression names the bound property so that form validation can
            // identify the field.
            builder.AddComponentParameter(24, "Value", Configuration.WebserviceURL);
            builder.AddComponentParameter(25, "ValueChanged", EventCallback.Factory.Create<string>(this, SetWebserviceURL));
            builder.AddComponentParameter(26, "ValueExpression", (Expression<Func<string>>)(() => Configuration.WebserviceURL));
            builder.CloseComponent();
            builder.AddMarkupContent(27, "<small>Defualt: https://users.userdirectory.example/201850</small>");
            builder.CloseElement();

            builder.OpenElement(28, "div");
            builder.AddAttribute(29, "class", "form-group");
            builder.OpenElement(30, "div");
            builder.AddAttribute(31, "class", "d-flex");
            builder.OpenElement(32, "div");
            builder.AddAttribute(33, "class", "w-50");
            builder.AddMarkupContent(34, "<label for=\"Configuration.UseDynamicWebserviceURL\">Use Dynamic Webservice URL</label>\n                                ");
            builder.OpenElement(35, "div");
            // Flipping this switch writes UseDynamicWebserviceURL, and on the next render the same
            // value decides whether the DynamicWebserviceURL box in the right column is enabled.
            builder.OpenComponent<SfSwitch<bool>>(36);
            builder.AddComponentParameter(37, "Checked", Configuration.UseDynamicWebserviceURL);
            builder.AddComponentParameter(38, "CheckedChanged", EventCallback.Factory.Create<bool>(this, SetUseDynamicWebserviceURL));
            builder.AddComponentParameter(39, "CheckedExpression", (Expression<Func<bool>>)(() => Configuration.UseDynamicWebserviceURL));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(40, "div");
            builder.AddAttribute(41, "class", "w-50");
            builder.AddMarkupContent(42, "<label for=\"Configuration.UsePelvevanCentralWebService\">Use PelvevanCentral WebService</label>\n                                ");
            builder.OpenElement(43, "div");
            builder.OpenComponent<SfSwitch<bool>>(44);
            // Shown for reading only: the switch is disabled and has no change callback, so it
            // reflects the configuration value without being able to change it.
            builder.AddComponentParameter(45, "Checked", Configuration.UsePelvevanCentralWebService);
            builder.AddComponentParameter(46, "Disabled", true);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(47, "div");
            builder.AddAttribute(48, "class", "form-group");
            builder.OpenElement(49, "div");
            builder.AddAttribute(50, "class", "d-flex");
            builder.OpenElement(51, "div");
            builder.AddAttribute(52, "class", "w-50");
            builder.AddMarkupContent(53, "<label for=\"Configuration.LocalUserDatabase\">Local User Database</label>\n                                ");
            builder.OpenElement(54, "div");
            // Flipping this switch writes back to Configuration through its change callback.
            builder.OpenComponent<SfSwitch<bool>>(55);
            builder.AddComponentParameter(56, "Checked", Configuration.LocalUserDatabase);
            // 113 still comes after 56 inside this component, so the sequence order stays
            // increasing here even though the number is out of line with its neighbours.
            builder.AddComponentParameter(113, "CheckedChanged", EventCallback.Factory.Create<bool>(this, SetLocalUserDatabase));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(57, "div");
            builder.AddAttribute(58, "class", "w-50");
            builder.AddMarkupContent(59, "<label for=\"Configuration.UsePelvevanCentralConnectionString\">UsePelvevanCentralConnectionString</label>\n                                ");
            builder.OpenElement(60, "div");
            // Same binding as the Local User Database switch: what it shows comes from
            // Configuration, and toggling it writes the new value back.
            builder.OpenComponent<SfSwitch<bool>>(61);
            builder.AddComponentParameter(62, "Checked", Configuration.UsePelvevanCentralConnectionString);
            builder.AddComponentParameter(114, "CheckedChanged", EventCallback.Factory.Create<bool>(this, SetUsePelvevanCentralConnectionString));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(63, "div");
            builder.AddAttribute(64, "class", "form-group");
            builder.AddMarkupContent(65, "<label for=\"Configuration.UserDatabaseIdentifier\">User Database Identifier</label>\n                        ");
            builder.OpenComponent<SfTextBox>(66);
            // Like the other text boxes, this shows whatever Configuration holds at render time,
            // and each change goes through its setter rather than being written directly.
            builder.AddComponentParameter(67, "Value", Configuration.UserDatabaseIdentifier);
            builder.AddComponentParameter(68, "ValueChanged", EventCallback.Factory.Create<string>(this, SetUserDatabaseIdentifier));
            builder.AddComponentParameter(69, "ValueExpression", (Expression<Func<string>>)(() => Configuration.UserDatabaseIdentifier));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(70, "div");
            builder.AddAttribute(71, "class", "form-group");
            builder.AddMarkupContent(72, "<label for=\"Configuration.UserDatabaseOleDBType\">User Database OleDB Type</label>\n                        ");
            builder.OpenComponent<SfTextBox>(73);
            builder.AddComponentParameter(74, "Value", Configuration.UserDatabaseOleDBType);
            builder.AddComponentParameter(75, "ValueChanged", EventCallback.Factory.Create<string>(this, SetUserDatabaseOleDBType));
            builder.AddComponentParameter(76, "ValueExpression", (Expression<Func<string>>)(() => Configuration.UserDatabaseOleDBType));
            builder.CloseComponent();
            builder.CloseElement();

            // Closes the w-100 wrapper and then the left column.
            builder.CloseElement();
            builder.CloseElement();

            // Right column
            builder.OpenElement(77, "div");
            builder.AddAttribute(78, "class", "col-right");
            builder.OpenElement(79, "div");
            builder.AddAttribute(80, "class", "w-100");

            builder.OpenElement(81, "div");
            builder.AddAttribute(82, "class", "form-group");
            builder.AddMarkupContent(83, "<label for=\"Configuration.WebserviceURL\">Webservice Host</label>\n                        ");
            builder.OpenComponent<SfTextBox>(84);
            builder.AddComponentParameter(85, "Value", Configuration.WebserviceHost);
            builder.AddComponentParameter(86, "ValueChanged", EventCallback.Factory.Create<string>(this, SetWebserviceHost));
            builder.AddComponentParameter(87, "ValueExpression", (Expression<Func<string>>)(() => Configuration.WebserviceHost));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(88, "div");
            builder.AddAttribute(89, "class", "form-group");
            builder.AddMarkupContent(90, "<label for=\"Configuration.DynamicWebserviceURL\">DynamicWebserviceURL</label>\n                        ");
            builder.OpenComponent<SfTextBox>(91);
            // Bound to the switch on the left. When UseDynamicWebserviceURL is false the box is
            // rendered disabled but still shows the stored DynamicWebserviceURL.
            builder.AddComponentParameter(92, "Enabled", Configuration.UseDynamicWebserviceURL);
            builder.AddComponentParameter(93, "Value", Configuration.DynamicWebserviceURL);
            builder.AddComponentParameter(94, "ValueChanged", EventCallback.Factory.Create<string>(this, SetDynamicWebserviceURL));
            builder.AddComponentParameter(95, "ValueExpression", (Expression<Func<string>>)(() => Configuration.DynamicWebserviceURL));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(96, "div");
            builder.AddAttribute(97, "class", "form-group");
            builder.AddMarkupContent(98, "<label for=\"Configuration.PelvevanCentralWebserviceURL\">PelvevanCentral Webservice URL</label>\n                        ");
            builder.OpenComponent<SfTextBox>(99);
            // Only Value is passed, with no change callback, so nothing typed into this box is
            // written to Configuration and the next render shows the stored value again.
            builder.AddComponentParameter(100, "Value", Configuration.PelvevanCentralWebserviceURL);
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(101, "div");
            builder.AddAttribute(102, "class", "form-group");
            builder.AddMarkupContent(103, "<label for=\"Configuration.UserDatabaseConnectionString\">User Database ConnectionString</label>\n                        ");
            builder.OpenElement(104, "div");
            builder.AddAttribute(105, "class", "d-flex");
            // The text box and the popup button sit side by side in the d-flex row, and both read
            // the same UserDatabaseConnectionString.
            builder.OpenComponent<SfTextBox>(106);
            builder.AddComponentParameter(107, "Value", Configuration.UserDatabaseConnectionString);
            builder.AddComponentParameter(108, "ValueChanged", EventCallback.Factory.Create<string>(this, SetUserDatabaseConnectionString));
            builder.AddComponentParameter(109, "ValueExpression", (Expression<Func<string>>)(() => Configuration.UserDatabaseConnectionString));
            builder.CloseComponent();
            builder.OpenComponent<ConnectionStringBuilderPopup>(110);
            // The popup receives the current connection string as its starting value, and its
            // finished string comes back through OnConnectionStringCreated.
            builder.AddComponentParameter(111, "ConnectionString", Configuration.UserDatabaseConnectionString);
            builder.AddComponentParameter(112, "OnConnectionStringCreated", EventCallback.Factory.Create<string>(this, HandleConnectionStringCreated));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            // Closes the w-100 wrapper and then the right column.
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Only flips the flag; the header and body classes derived from it update when the
        /// component re-renders after the click.
        /// </summary>
        private void ToggleCollapse() => toggleCollapse = !toggleCollapse;

        /// <summary>
        /// Each setter writes one value straight onto the shared Configuration object without
        /// checking it. An empty or null string is stored as given.
        /// </summary>
        private void SetWebserviceURL(string value) => Configuration.WebserviceURL = value;

        /// <summary>
        /// Storing the flag is enough to change the dynamic URL box, because its Enabled parameter
        /// is read from this property on each render.
        /// </summary>
        private void SetUseDynamicWebserviceURL(bool value) => Configuration.UseDynamicWebserviceURL = value;

        private void SetLocalUserDatabase(bool value) => Configuration.LocalUserDatabase = value;

        private void SetUsePelvevanCentralConnectionString(bool value) => Configuration.UsePelvevanCentralConnectionString = value;

        private void SetUserDatabaseIdentifier(string value) => Configuration.UserDatabaseIdentifier = value;

        private void SetUserDatabaseOleDBType(string value) => Configuration.UserDatabaseOleDBType = value;

        private void SetWebserviceHost(string value) => Configuration.WebserviceHost = value;

        private void SetDynamicWebserviceURL(string value) => Configuration.DynamicWebserviceURL = value;

        private void SetUserDatabaseConnectionString(string value) => Configuration.UserDatabaseConnectionString = value;

        /// <summary>
        /// Takes the string built in the popup and makes it the stored connection string, replacing
        /// whatever was typed in the text box.
        /// </summary>
        private void HandleConnectionStringCreated(string connection)
        {
            Configuration.UserDatabaseConnectionString = connection;
            // Queues a re-render through the component's dispatcher, so the text box and popup
            // pick up the new string even if the popup raises this callback from outside the
            // render context.
            InvokeAsync(StateHasChanged);
        }
    }
}
