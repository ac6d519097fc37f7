using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.DropDowns;

namespace Pelvevan.Blazor.Editor.Components.General
{
    /// <summary>
    /// Picks a property of the signed-in user (its id, name, e-mail, roles ...) as the value of a
    /// security parameter; the runtime fills it from the user who runs the flow.
    /// </summary>
    public class SecurityPropertiesDropdown : PelvevanSolutionComponentBase
    {
        private static readonly List<string> SecurityProperties = new()
        {
            "UserId", "UserName", "Email", "FirstName", "LastName", "FullName", "Roles", "Language", "SolutionId", "PartnerId"
        };

        private string value;

        [Parameter]
        public string Value
        {
            get => value;
            set
            {
                if (!string.IsNullOrEmpty(value) && this.value != value)
                {
                    ValueChanged?.Invoke(value);
                }
                this.value = value;
            }
        }

        [Parameter] public Action<string> ValueChanged { get; set; }

        /// <summary>Raised with the chosen property after a user pick.</summary>
        [Parameter] public EventCallback<string> ValueHasChanged { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfDropDownList<string, string>>(0);
            builder.AddComponentParameter(1, "DataSource", (IEnumerable<string>)SecurityProperties);
            builder.AddComponentParameter(2, "Placeholder", "Select user property");
            builder.AddComponentParameter(3, "Value", Value);
            builder.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<string>(this, async (string selected) =>
            {
                Value = selected;
                await ValueHasChanged.InvokeAsync(selected);
            }));
            builder.CloseComponent();
        }
    }
}
