using Microsoft.AspNetCore.Components;
using Pelvevan.Models.EditModel.Solution;

namespace Pelvevan.Blazor.Editor.Components.Solution.PelvevanSolutions.DomainsComponent.DomainEditForms;

/// <summary>
/// Form for a new OleDB (database) domain of the solution: an identifier, the database type and
/// the connection string. The new domain goes to OledbAdded.
/// </summary>
public partial class AddOledb : PelvevanSolutionComponentBase
{
    private static readonly List<string> Types = new() { "SqlServer", "OleDb" };

    [Parameter] public EventCallback<OleDB> OledbAdded { get; set; }

    private string identifier;
    private string type = "SqlServer";
    private string connectionString;
    private bool ShowErrors;

    private async Task Add()
    {
        ShowErrors = true;
        if (string.IsNullOrWhiteSpace(identifier) || string.IsNullOrWhiteSpace(connectionString)) return;
        await OledbAdded.InvokeAsync(new OleDB
        {
            Identifier = identifier.Trim(),
            Type = type,
            ConnectionString = connectionString.Trim()
        });
        identifier = connectionString = null;
        ShowErrors = false;
    }
}
