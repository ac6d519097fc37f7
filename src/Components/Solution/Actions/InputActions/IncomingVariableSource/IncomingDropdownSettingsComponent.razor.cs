/*
 * Fills the option list for a dropdown source from the target variable's type. Image gives three
 * entries, File and Lookup give four each, and any other type gives an empty list. The list is
 * rebuilt on each parameter set, so switching the target variable replaces the old options.
 * InputActionParameter and SourceBaseSettings are accepted but not read here.
 */
using Microsoft.AspNetCore.Components;
using Pelvevan.Models.Actions;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.InputActions.IncomingVariableSource;

public partial class IncomingDropdownSettingsComponent
{
    /// <summary>
    /// An Id and display Name pair for one dropdown option.
    /// </summary>
    private class DataSources
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }
    List<DataSources> dataSources = new List<DataSources>();

    [Parameter]
    public InputActionParameter InputActionParameter { get; set; }

    [Parameter]
    public SourceBaseSettings SourceBaseSettings { get; set; }

    [Parameter]
    public ActionVariableMeta TargetActionVariable { get; set; }

    protected override void OnParametersSet()
    {
        // A new list each time keeps entries from piling up when parameters are set again.
        dataSources = new List<DataSources>();
        // TargetActionVariable must be non-null, because its Type is read without a check.
        if (TargetActionVariable.Type == ActionVariableTypes.Image)
        {
            dataSources.Add(new DataSources() { Id = "1", Name = "First" });
            dataSources.Add(new DataSources() { Id = "2", Name = "Second" });
            dataSources.Add(new DataSources() { Id = "3", Name = "Third" });
        }
        else if (TargetActionVariable.Type == ActionVariableTypes.File)
        {
            dataSources.Add(new DataSources() { Id = "1", Name = "File1" });
            dataSources.Add(new DataSources() { Id = "2", Name = "File2" });
            dataSources.Add(new DataSources() { Id = "3", Name = "File3" });
            dataSources.Add(new DataSources() { Id = "4", Name = "File4" });
        }
        else if (TargetActionVariable.Type == ActionVariableTypes.Lookup)
        {
            dataSources.Add(new DataSources() { Id = "1", Name = "First Name" });
            dataSources.Add(new DataSources() { Id = "2", Name = "Last Name" });
            dataSources.Add(new DataSources() { Id = "3", Name = "Description" });
            // Ids are strings and need not be consecutive; this entry uses "5".
            dataSources.Add(new DataSources() { Id = "5", Name = "Age" });
        }
    }
}
