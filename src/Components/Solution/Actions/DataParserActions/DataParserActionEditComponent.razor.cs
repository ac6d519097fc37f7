using Microsoft.AspNetCore.Components;
using Pelvevan.Models.Actions;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.DataParserActions;

/// <summary>
/// Edits a data parser: where its input comes from (a variable or file by ID, the request body,
/// an uploaded file or a text matched by regular expressions) and the values it reads from it,
/// each into a named variable.
/// </summary>
public partial class DataParserActionEditComponent : PelvevanSolutionComponentBase
{
    [Parameter] public DataParserAction DataParserAction { get; set; } = null!;

    private string PathTitle => DataParserAction.InputType == DataParserInputTypes.Regex ? "Regular expression" : "Path (JSON/XML path or column)";

    protected override void OnParametersSet()
    {
        DataParserAction.InputParameter ??= new();
        DataParserAction.ParseParameters ??= new();
    }

    private void AddParameter()
    {
        var index = DataParserAction.ParseParameters.Count + 1;
        DataParserAction.ParseParameters.Add(new ParserParameter { Name = $"value{index}" });
    }
}
