/*
 * Renders a fixed, compact login form: two labelled Syncfusion text boxes for user name and
 * password and a Login button, all inside one wrapper div.
 */
using Pelvevan.Application;
using Pelvevan.Core;
using Pelvevan.Models;
using Pelvevan.Models.EditModel;
using Pelvevan.Models.Template;
using Pelvevan.Services;
using Pelvevan.Services.EditorServices;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Configuration.UserSecrets;
using Microsoft.Extensions.Primitives;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Layouts;
using System.Collections.Generic;
using Pelvevan.Blazor.Editor.Components.Shared;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Blazor.Editor.Components.Solution.Cards.Containers;
using Microsoft.AspNetCore.Components.Web;
using Pelvevan.Blazor.ExtendedServices;
using Syncfusion.Blazor.Buttons;
using Pelvevan.Blazor.Components.User;

namespace Pelvevan.Blazor.Editor.Components.Pages
{
    public class CompactLoginForm : PelvevanSolutionComponentBase, IEmbbedableComponent
    {

        [Parameter] public List<string> CityList { get; set; }

        [Parameter] public List<int> AgeList { get; set; }

        public string ComponentName { get; set; }
        public string ComponentDescription { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // No parameter or property of the class feeds into this markup, so every render
            // produces the same form.
            builder.OpenElement(0, "div");

            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "form-group");
            builder.AddMarkupContent(3, "<label>User Name</label>");
            // The text boxes get no Value, binding or callbacks, so what is typed stays inside
            // each SfTextBox and the class does not read it.
            builder.OpenComponent<SfTextBox>(4);
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "form-group");
            builder.AddMarkupContent(8, "<label>Password</label>");
            builder.OpenComponent<SfTextBox>(9);
            builder.CloseComponent();
            builder.CloseElement();

            // The button group is added as one markup string, so Blazor treats it as a single
            // static block instead of separate elements.
            builder.AddMarkupContent(11, "<div class=\"form-group\"><button class=\"btn btn-primary\">\n            Login\n        </button></div>");

            builder.CloseElement();
        }
    }
}
