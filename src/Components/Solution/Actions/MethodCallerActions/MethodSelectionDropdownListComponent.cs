using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Models.Actions;
using Pelvevan.Services;
using Syncfusion.Blazor.DropDowns;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.MethodCallerActions
{
    /// <summary>
    /// Picks the method (method action) a call runs; the value is the method's ActionId. The list
    /// can be narrowed to methods that return a value (IgnoreVoidMethods) or that return a variable
    /// of one of MethodTypes (the visibility and enable checks ask for a boolean).
    /// </summary>
    public class MethodSelectionDropdownListComponent : PelvevanSolutionComponentBase
    {
        [Inject] private ISolutionService solutionService { get; set; } = null!;

        [Parameter] public bool Enable { get; set; } = true;

        [Parameter] public bool IgnoreVoidMethods { get; set; }

        [Parameter] public List<ActionVariableTypes?> MethodTypes { get; set; }

        /// <summary>Set for the base caller of a method caller popup; it does not narrow the list.</summary>
        [Parameter] public bool IsBaseMethodSelection { get; set; }

        [Parameter] public EventCallback<MethodAction> OnInputSelect { get; set; }

        private string value;

        [Parameter]
        public string Value
        {
            get => value;
            set
            {
                if (!string.IsNullOrEmpty(value) && this.value != value) ValueChanged?.Invoke(value);
                this.value = value;
            }
        }

        [Parameter] public Action<string> ValueChanged { get; set; }

        private List<MethodAction> methods = new();

        protected override void OnParametersSet()
        {
            var all = Solution == null ? Enumerable.Empty<MethodAction>() : solutionService.GetSolutionConfigurations(Solution)?.Actions?.OfType<MethodAction>() ?? Enumerable.Empty<MethodAction>();
            methods = all.Where(Fits).OrderBy(x => x.GroupName).ThenBy(x => x.Name).ToList();
        }

        private bool Fits(MethodAction method)
        {
            var returns = method.ReturnVariablesMeta ?? new List<ActionVariableMeta>();
            if (IgnoreVoidMethods && returns.Count == 0) return false;
            if (MethodTypes != null && MethodTypes.Count > 0 && !returns.Any(r => MethodTypes.Contains(r.Type))) return false;
            return true;
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfDropDownList<string, MethodAction>>(0);
            builder.AddComponentParameter(1, "DataSource", (IEnumerable<MethodAction>)methods);
            builder.AddComponentParameter(2, "Enabled", Enable);
            builder.AddComponentParameter(3, "AllowFiltering", true);
            builder.AddComponentParameter(4, "FilterType", FilterType.Contains);
            builder.AddComponentParameter(5, "Placeholder", "Select method");
            builder.AddComponentParameter(6, "Value", Value);
            builder.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<string>(this, async (string id) =>
            {
                // The caller hears of the choice before ValueChanged stores the id: it compares the
                // chosen method with the one stored.
                await OnInputSelect.InvokeAsync(methods.FirstOrDefault(x => x.ActionId == id));
                Value = id;
            }));
            builder.AddAttribute(8, "ChildContent", (RenderFragment)(child =>
            {
                child.OpenComponent<DropDownListFieldSettings>(9);
                child.AddComponentParameter(10, "Value", "ActionId");
                child.AddComponentParameter(11, "Text", "Name");
                child.AddComponentParameter(12, "GroupBy", "GroupName");
                child.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
