/*
 * Drives a Blazor form that edits one lookup backed by an OleDB data source. When parameters
 * arrive, it wraps the lookup in a fresh EditContext and message store and loads the available
 * OleDB domains. If the lookup already names a domain, it also loads that domain's tables and
 * columns, and a URI segment chooses the active tab. Picking a domain and then a table reloads the
 * schema lists, and picking columns copies their data types onto the lookup. Submit clears old
 * messages, validates through HandleValidationRequested and raises OnLookupUpsert, while tab
 * clicks push the tab's ID into the URL.
 */
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Blazor.Editor.Services;
using Pelvevan.Models;
using Pelvevan.Models.Actions;
using Pelvevan.Models.EditModel;
using Pelvevan.Models.EditModel.Lookup;
using Pelvevan.Services;
using Pelvevan.Services.EditorServices;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Navigations;

namespace Pelvevan.Blazor.Editor.Components.Solution.Lookups;

public partial class LookupComponent
{
    [Parameter] public LookUpEditModel? Lookup { get; set; }
    [CascadingParameter(Name = "Lookups")] public List<LookUpEditModel>? Lookups { get; set; }
    [Inject] private IAppUriUpdate uriUpdate { get; set; } = null!;
    [Inject] private IDomainService DomainService { get; set; } = null!;
    [Inject] private IEditorService ES { get; set; } = null!;
    [Inject] private ILookupEditService LookupEs { get; set; } = null!;
    [Inject] private ISolutionService SolutionService { get; set; } = null!;

    /// <summary>
    /// Domains offered for selection; GetAvailableColumns searches this list by the lookup's
    /// current identifier, so it must be loaded before a table is picked.
    /// </summary>
    public List<OleDBEditModel>? OldbDomains { get; set; }

    [Parameter] public EventCallback<LookUpEditModel> OnLookupUpsert { get; set; }
    [Parameter] public EventCallback<LookUpEditModel> OnDiscard { get; set; }
    public List<DbTableInfo> TableInfos { get; set; } = [];
    /// <summary>
    /// Columns of the chosen table; GetSelectColumns and the data-type setters read from this list.
    /// </summary>
    public List<DbColumnInfo> TableColumns { get; set; } = [];
    [Parameter] public string? Uri { get; set; }

    //EditForm
    EditContext? editContext;
    /// <summary>
    /// Reference to the table dropdown, used to open its popup as soon as a domain's tables have
    /// been reloaded.
    /// </summary>
    private SfDropDownList<string, DbTableInfo> dataSourceAutoComplete;
    private bool isInvalid = false;
    /// <summary>
    /// Holds custom validation messages for editContext; Submit clears it before each validation so
    /// messages do not pile up across submits.
    /// </summary>
    private ValidationMessageStore? messageStore;

    protected override void OnInitialized()
    {
    }

    protected override void OnParametersSet()
    {
        if (Lookup != null)
        {
            // A new context is built on every parameter set, so a different lookup passed in
            // rebinds the form and its validation handler.
            editContext = new EditContext(Lookup);
            editContext.OnValidationRequested += HandleValidationRequested;
            messageStore = new(editContext);

            OldbDomains = DomainService.GetOldbDomainList(Solution);

            // Schema is preloaded only when an identifier is already stored, so an existing lookup
            // opens with its tables and columns filled in.
            if (!string.IsNullOrEmpty(Lookup.Domain.OleDB.Identifier))
            {
                var domain = OldbDomains?.FirstOrDefault(x => x.Identifier == Lookup.Domain.OleDB.Identifier);
                if (domain != null)
                {
                    TableInfos = DomainService.GetOledbDataBaseTableSchema(domain.ConnectionString);
                    TableColumns = SqlBuilder.GetOledbDatabaseTableColumns(Lookup.Domain.OleDB.DataSourceName, domain.ConnectionString);
                }
            }
            // Set the identifier to the first one as default
            if (OldbDomains != null && OldbDomains.Count == 1)
            {
                // This runs after the preload, so a defaulted identifier does not load tables
                // here; they load when a domain is selected in the dropdown.
                Lookup.Domain.OleDB.Identifier = OldbDomains.First().Identifier;
            }
        }

        // The sixth path segment names the tab, e.g. "/a/b/c/d/properties" splits into "", "a",
        // "b", "c", "d", "properties", and segments[5] is "properties".
        var segments = !string.IsNullOrEmpty(Uri) ? Uri.Split("/") : new string[0];
        if (segments.Count() > 5 && !string.IsNullOrEmpty(segments[5]))
        {
            ActivateTab(segments[5]);
        }
    }

    /// <summary>
    /// Offers only columns not already used as key, display code or display data, e.g. columns Id,
    /// Code, Name, Notes with those roles leave just Notes.
    /// </summary>
    private List<DbColumnInfo> GetSelectColumns()
    {
        var result = TableColumns.Where(x =>
          x.COLUMN_NAME != Lookup.Domain.OleDB.DataKeyColumnName
          && x.COLUMN_NAME != Lookup.Domain.OleDB.DisplayCodeColumnName
           && x.COLUMN_NAME != Lookup.Domain.OleDB.DisplayDataColumnName
          ).ToList();
        return result;
    }

    private void ValidateName(ChangeEventArgs arg)
    {
    }

    /// <summary>
    /// Validate raises OnValidationRequested, which refills the store, and returns false if any
    /// message is present; the upsert callback is not awaited.
    /// </summary>
    private void Submit(EditContext context)
    {
        messageStore?.Clear();

        if (context.Validate())
        {
            OnLookupUpsert.InvokeAsync(Lookup);
        }
    }

    /// <summary>
    /// Adds one message per failed rule, keyed to the field it concerns so the form shows it beside
    /// that input.
    /// </summary>
    private void HandleValidationRequested(object? sender, ValidationRequestedEventArgs args)
    {
        if (string.IsNullOrWhiteSpace(Lookup.Name))
        {
            messageStore?.Add(() => Lookup.Name, "Name is required!");
        }
        // A name counts as taken when another lookup with a different Id has the exact same name;
        // the string comparison is case-sensitive.
        if (Lookups.Any(x => x.Name == Lookup.Name && x.Id != Lookup.Id))
        {
            messageStore?.Add(() => Lookup.Name, "Lookup Name Already exists!");
        }
        if (string.IsNullOrWhiteSpace(Lookup.Domain.OleDB.Identifier))
        {
            messageStore?.Add(() => Lookup.Domain.OleDB.Identifier, "Field is required!");
        }
        if (string.IsNullOrWhiteSpace(Lookup.Domain.OleDB.DataSourceName))
        {
            messageStore?.Add(() => Lookup.Domain.OleDB.DataSourceName, "Field is required!");
        }
        if (string.IsNullOrWhiteSpace(Lookup.Domain.OleDB.DataKeyColumnName))
        {
            messageStore?.Add(() => Lookup.Domain.OleDB.DataKeyColumnName, "Field is required!");
        }
        if (string.IsNullOrWhiteSpace(Lookup.Domain.OleDB.DisplayDataColumnName))
        {
            messageStore?.Add(() => Lookup.Domain.OleDB.DisplayDataColumnName, "Field is required!");
        }
        // The header is required only while the calculated display option is switched on.
        if (Lookup.Domain.OleDB.UseCalculatedDisplayData && string.IsNullOrWhiteSpace(Lookup.Domain.OleDB.CalculatedDisplayDataHeader))
        {
            messageStore?.Add(() => Lookup.Domain.OleDB.CalculatedDisplayDataHeader, "Calculated display header is required!");
        }
        // Each appended row is checked separately, and the message is keyed to that row's own
        // property so only the empty row is flagged.
        foreach (var select in Lookup.Domain.OleDB.QueryExtensions.Select.Append)
        {
            if (string.IsNullOrWhiteSpace(select.FieldName))
            {
                messageStore?.Add(() => select.FieldName, "Field cannot be empty!");
            }
        }
        foreach (var where in Lookup.Domain.OleDB.QueryExtensions.Where.Append)
        {
            if (string.IsNullOrWhiteSpace(where.FieldName))
            {
                messageStore?.Add(() => where.FieldName, "Field cannot be empty!");
            }
            if (string.IsNullOrWhiteSpace(where.Operator))
            {
                messageStore?.Add(() => where.Operator, "Field cannot be empty!");
            }
            if (string.IsNullOrWhiteSpace(where.FieldValue))
            {
                messageStore?.Add(() => where.FieldValue, "Field cannot be empty!");
            }
        }
        foreach (var order in Lookup.Domain.OleDB.QueryExtensions.OrderBy.Append)
        {
            if (string.IsNullOrWhiteSpace(order.FieldName))
            {
                messageStore?.Add(() => order.FieldName, "Field cannot be empty!");
            }
        }
    }

    /// <summary>
    /// Selecting a domain reloads the tables from that domain's connection string, then opens the
    /// table dropdown so the next choice follows at once.
    /// </summary>
    private async Task GetAvailableTableNames(SelectEventArgs<OleDBEditModel> args)
    {
        TableInfos = DomainService.GetOledbDataBaseTableSchema(args.ItemData.ConnectionString);
        await this.dataSourceAutoComplete.ShowPopupAsync();
    }

    private void GetAvailableColumns(SelectEventArgs<DbTableInfo> args)
    {
        // The domain is found by the identifier already bound on the lookup, not by the event; if
        // none matches, the columns stay as they were.
        var domain = OldbDomains.FirstOrDefault(x => x.Identifier == Lookup.Domain.OleDB.Identifier);
        if (domain == null) return;
        TableColumns = SqlBuilder.GetOledbDatabaseTableColumns(args.ItemData.FullTableName, domain.ConnectionString);

        //Auto Set data column as Key
        foreach (var item in TableColumns)
        {
            // Only the first key column found is used; if no column is a key, the existing key
            // column name is left unchanged.
            if (item.IsKey)
            {
                Lookup.Domain.OleDB.DataKeyColumnName = item.COLUMN_NAME;
                break;
            }
        }
    }

    /// <summary>
    /// Copies the matching column's type onto the lookup; a name not found in TableColumns leaves
    /// the stored type unchanged.
    /// </summary>
    private void SetDataKeyDataType(string value)
    {
        var item = TableColumns.Where(x => x.COLUMN_NAME == value).FirstOrDefault();
        if (item != null)
        {
            Lookup.Domain.OleDB.DataKeyDataType = item.GetPelvevanDataType();
        }
    }

    private void SetDisplayCodeDataType(string value)
    {
        var item = TableColumns.Where(x => x.COLUMN_NAME == value).FirstOrDefault();
        if (item != null)
        {
            Lookup.Domain.OleDB.DisplayCodeDataType = item.GetPelvevanDataType();
        }
    }

    /// <summary>
    /// Both values are cleared together so no data type is left behind for a display code column
    /// that no longer exists.
    /// </summary>
    private void RemoveDisplayCode()
    {
        Lookup.Domain.OleDB.DisplayCodeColumnName = "";
        Lookup.Domain.OleDB.DisplayCodeDataType = "";
    }

    /// <summary>
    /// Index of the tab to show, set from the URL by ActivateTab.
    /// </summary>
    private int selectedItem;
    private SfTab? lookupTab;

    /// <summary>
    /// The clicked tab's ID goes into the URL as the lookup's section, so reloading that URL
    /// reopens the same tab.
    /// </summary>
    private void HandleTabSelection(SelectEventArgs args)
    {
        //When user clicks, the selected tab
        string selectedSection = lookupTab.GetTabItemByIndex(args.SelectedIndex).ID;

        // update URL
        var uriInfo = new UriInfo(false, false, UriInfo.UriEntityType.Lookups, Lookup.Name, new List<string>() { selectedSection });
        uriUpdate.InvokeLookupUriUpdate(uriInfo);
    }

    private void ActivateTab(string value)
    {
        // Spaces are removed and case is lowered, so "Properties" gives index 0 and "Assignee"
        // gives 1; any other value also falls back to 0.
        value = value.Replace(" ", "").ToLower();
        switch (value)
        {
            case "properties":
                selectedItem = 0;
                break;
            case "assignee":
                selectedItem = 1;
                break;
            default:
                selectedItem = 0;
                break;
        }
    }

    private void Discard()
    {
        OnDiscard.InvokeAsync();
    }

    /// <summary>
    /// Only swipe-started tab changes are cancelled; clicks still switch tabs.
    /// </summary>
    public void DisableSwiping(SelectingEventArgs args)
    {
        if (args.IsSwiped)
        {
            args.Cancel = true;
        }
    }

    /// <summary>
    /// Method to get the suggestions available in the Editor.
    /// </summary>
    private List<MonacoSuggestionModel> GetSuggestions()
    {
        // Builds suggestions from the key column, the display data column and the appended select
        // fields; a name used twice appears twice.
        var suggestion = new List<MonacoSuggestionModel>();

        if (!string.IsNullOrEmpty(Lookup.Domain.OleDB.DataKeyColumnName))
        {
            // In this interpolated string "$$" is literal, so a key column "Id" gives InsertText
            // "$$Id$$" and Name "select:Id".
            suggestion.Add(
            new MonacoSuggestionModel
            {
                Documentation = $"DataBase key column name",
                InsertText = $"$${Lookup.Domain.OleDB.DataKeyColumnName}$$",
                Kind = "monaco.languages.CompletionItemKind.Field",
                Name = $"select:{Lookup.Domain.OleDB.DataKeyColumnName}"
            });
        }
        if (!string.IsNullOrEmpty(Lookup.Domain.OleDB.DisplayDataColumnName))
        {
            suggestion.Add(
            new MonacoSuggestionModel
            {
                Documentation = $"DataBase display data column name",
                InsertText = $"$${Lookup.Domain.OleDB.DisplayDataColumnName}$$",
                Kind = "monaco.languages.CompletionItemKind.Field",
                Name = $"select:{Lookup.Domain.OleDB.DisplayDataColumnName}"
            });
        }

        // Blank field names are skipped, so unfinished select rows add no suggestion.
        if (Lookup.Domain.OleDB.QueryExtensions.Select != null)
        {
            foreach (var field in Lookup.Domain.OleDB.QueryExtensions.Select.Append)
            {
                if (!string.IsNullOrEmpty(field.FieldName))
                {
                    suggestion.Add(
                       new MonacoSuggestionModel
                       {
                           Documentation = $"DataBase Query Select FieldName",
                           InsertText = $"$${field.FieldName}$$",
                           Kind = "monaco.languages.CompletionItemKind.Field",
                           Name = $"select:{field.FieldName}"
                       });
                }
            }
        }

        return suggestion;
    }
}
