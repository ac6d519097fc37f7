/*
 * Rebuilds the offered variables each time parameters change and reports a choice through two
 * callbacks. An explicit DataSource is used as given. Without one, the action's own variables are
 * filtered, and collection mode takes priority over data-source mode. With IncludeTextFiles and a
 * DataSource, the action's file, stream and text variables are appended. The final list drops
 * nulls and keeps the first variable for each ID.
 */
using Microsoft.AspNetCore.Components;
using Pelvevan.Models.Actions;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions
{
    /// <summary>
    /// Picks one of the variables an action can read; the value is the variable's ID. With no
    /// DataSource the action's own variables are offered, narrowed by IsDataSource (variables that
    /// can feed a list: tables, lists, entities), IsCollectionSource (collections only) and
    /// IncludeTextFiles (files and streams too).
    /// </summary>
    public partial class ActionVariableDropdownList : PelvevanSolutionComponentBase
    {
        /// <summary>
        /// These are the types accepted in collection mode; a variable with no Type never counts as
        /// a collection.
        /// </summary>
        private static readonly ActionVariableTypes[] collectionTypes =
        {
            ActionVariableTypes.DataTable, ActionVariableTypes.DataSet, ActionVariableTypes.List, ActionVariableTypes.StringList,
            ActionVariableTypes.StringArray, ActionVariableTypes.NumberArray, ActionVariableTypes.Array, ActionVariableTypes.JArray,
            ActionVariableTypes.KeyValuePairList, ActionVariableTypes.LookUpList, ActionVariableTypes.BusinessEntityList,
            ActionVariableTypes.BusinessEntityCollection, ActionVariableTypes.BusinessEntityArray, ActionVariableTypes.IncomingBusinessEntityList,
            ActionVariableTypes.PARAMETER_SBEL
        };

        private static readonly ActionVariableTypes[] fileTypes =
        {
            ActionVariableTypes.File, ActionVariableTypes.Stream, ActionVariableTypes.Text
        };

        [Parameter] public IAction Action { get; set; } = null!;

        /// <summary>The variables to offer; null offers the action's own variables.</summary>
        [Parameter] public List<ActionVariableMeta>? DataSource { get; set; }

        [Parameter] public bool IsDataSource { get; set; }

        [Parameter] public bool IsCollectionSource { get; set; }

        [Parameter] public bool IncludeTextFiles { get; set; }

        [Parameter] public bool Enabled { get; set; } = true;

        [Parameter] public string? PlaceHolder { get; set; }

        [Parameter] public string? Value { get; set; }

        [Parameter] public EventCallback<string> ValueChanged { get; set; }

        /// <summary>Raised with the chosen variable (null when cleared).</summary>
        [Parameter] public EventCallback<ActionVariableMeta> OnInputSelect { get; set; }

        private List<ActionVariableMeta> Variables { get; set; } = new();

        protected override void OnParametersSet()
        {
            IEnumerable<ActionVariableMeta> source = DataSource ?? Action?.GetActionVariables() ?? new List<ActionVariableMeta>();
            if (DataSource is null && IsCollectionSource)
            {
                source = source.Where(x => x.Type is { } t && collectionTypes.Contains(t));
            }
            else if (DataSource is null && IsDataSource)
            {
                // Data-source mode drops only File and Stream variables, and only when
                // IncludeTextFiles is off. Variables without a Type are kept, and Text is never
                // excluded here.
                source = source.Where(x => x.Type is not { } t
                    || (t != ActionVariableTypes.File && t != ActionVariableTypes.Stream)
                    || IncludeTextFiles);
            }
            if (IncludeTextFiles && DataSource != null && Action != null)
            {
                // Files are appended only to an explicit DataSource, which the filters above never
                // narrow, so a variable present in both is deduplicated below.
                source = source.Concat(Action.GetActionVariables().Where(x => x.Type is { } t && fileTypes.Contains(t)));
            }
            // For duplicate IDs the first occurrence wins, so DataSource entries beat appended
            // file variables; for example, IDs a, b, a become a, b.
            Variables = source.Where(x => x != null).GroupBy(x => x.ID).Select(x => x.First()).ToList();
        }

        private async Task SelectVariable(string value)
        {
            Value = value;
            await ValueChanged.InvokeAsync(value);
            // The chosen ID is looked up in the built list; an ID not found there raises
            // OnInputSelect with null.
            await OnInputSelect.InvokeAsync(Variables.FirstOrDefault(x => x.ID == value));
        }
    }
}
