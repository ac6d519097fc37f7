/*
 * Collects server, database and sign-in details for a connection string, validates them, and
 * passes the finished database connection string to the parent component. When a ConnectionString
 * parameter arrives, its keys are parsed back into the ConnectionStringBuilder model, which the
 * EditContext wraps for validation. CreateConnectionString builds a test string from the model and
 * asks the OLE DB service for table names in the background. The result fills either the table
 * list or the two server messages. DatabaseConnectionCreat runs validation through
 * HandleValidation, and only when that passes does it raise OnConnectionStringCreated and close
 * the dialog.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Pelvevan.Blazor.Editor.Services;
using Pelvevan.Core;
using Pelvevan.Models.ViewModels;
using Syncfusion.Blazor.DropDowns;

namespace Pelvevan.Blazor.Editor.Components.General.ConnectionString;
public partial class ConnectionStringBuilderPopup : PelvevanSolutionComponentBase
{
    [Inject] private IOledbService oledbService { get; set; }

    public ConnectionStringBuilderModel ConnectionStringBuilder { get; set; } = new();

    private ValidationMessageStore messageStore;

    private string formId = Guid.NewGuid().ToString();

    private string databaseConnectionString;
    private string connectionString = "";

    private bool showDialogBox = false;

    public EditContext EditContext { get; set; }

    private List<string> availableTables = new List<string>();
    public SfComboBox<string?, string?> ComboBox { get; set; }
    private string? ServerConnectionMessage { get; set; }
    private string? ServerConnectionErrorMessage { get; set; }

    [Parameter]
    public EventCallback<string> OnConnectionStringCreated { get; set; }

    [Parameter] public string ConnectionString { get; set; }

    protected override async Task OnParametersSetAsync()
    {
        // Each parameter update creates a new EditContext and message store, so earlier validation
        // messages are dropped and the handler is attached to the new context.
        EditContext = new EditContext(ConnectionStringBuilder);
        EditContext.OnValidationRequested += HandleValidation;
        messageStore = new ValidationMessageStore(EditContext);

        // A null parameter leaves the model's current values in place. An empty string is still
        // parsed, which empties every field and selects SQL sign-in.
        if (ConnectionString != null)
        {
            ConnectionStringValues();
        }

    }

    async Task CreateConnectionString()
    {
        connectionString = ConnectionStringBuilder.BuildConnectionString(2);
        // Old messages and tables are cleared and rendered before the lookup starts, so the dialog
        // does not show results from a previous attempt.
        ServerConnectionMessage = null;
        ServerConnectionErrorMessage = null;
        availableTables.Clear();
        await InvokeAsync(StateHasChanged);

        // The lookup is not awaited, so the method returns at once. The background task writes the
        // fields and then re-renders through InvokeAsync.
        _ = Task.Run(async () =>
        {
            var tableNames = await oledbService.GetAvailableTables(connectionString);

            if (tableNames.Result == PelvevanActionResult.PelvevanActionsResults.Valid)
                availableTables = tableNames.ResultObject as List<string>;
            else
            {
                // For any result other than Valid, MainMessage supplies the headline and the first
                // error supplies the detail.
                var error = tableNames.Errors.FirstOrDefault();
                ServerConnectionMessage = tableNames.MainMessage;
                ServerConnectionErrorMessage = error.Message;
            }

            await InvokeAsync(StateHasChanged);
        });
    }

    /// <summary>
    /// Runs when EditContext.Validate is called. Each call clears the store and then adds one
    /// message per blank field. Values are trimmed before the length check, so a field holding only
    /// spaces counts as blank.
    /// </summary>
    private void HandleValidation(object sender, ValidationRequestedEventArgs args)
    {
        if (ConnectionStringBuilder != null)
        {
            messageStore.Clear();

            if (ConnectionStringBuilder.Server == null || ConnectionStringBuilder.Server.Trim().Count() < 1)
            {
                messageStore?.Add(() => ConnectionStringBuilder.Server, "Server name field is empty");
            }

            // Username and password are checked only for SQL sign-in. With Windows sign-in they
            // may stay empty.
            if (!ConnectionStringBuilder.IsWindowsAuthenticated)
            {
                if (ConnectionStringBuilder.UserName == null || ConnectionStringBuilder.UserName.Trim().Count() < 1)
                {
                    messageStore?.Add(() => ConnectionStringBuilder.UserName, "Username field is empty");
                }

                if (ConnectionStringBuilder.Password == null || ConnectionStringBuilder.Password.Trim().Count() < 1)
                {
                    messageStore?.Add(() => ConnectionStringBuilder.Password, "Password field is empty");
                }
            }

            if (ConnectionStringBuilder.DatabaseName == null ||
                ConnectionStringBuilder.DatabaseName.Trim().Count() < 1)
            {
                messageStore?.Add(() => ConnectionStringBuilder.DatabaseName, "Database name field is empty");
            }
        }

        // Re-renders so the new messages appear. The call is discarded because this event handler
        // is synchronous.
        _ = InvokeAsync(StateHasChanged);
    }

    private void DatabaseConnectionCreat()
    {
        // Validate raises OnValidationRequested, so HandleValidation fills the store before the
        // result is read. Any stored message makes it return false.
        if (EditContext.Validate())
        {
            databaseConnectionString = ConnectionStringBuilder.BuildDatabaseConnectionString();
            OnConnectionStringCreated.InvokeAsync(databaseConnectionString);
            showDialogBox = false;
        }
    }

    /// <summary>
    /// Copies the known keys into the model, and any missing key becomes an empty string. For
    /// example, "Data Source=db1;Initial Catalog=Sales;Integrated Security=SSPI" gives Server db1,
    /// DatabaseName Sales, Windows sign-in, and an empty user and password.
    /// </summary>
    private void ConnectionStringValues()
    {
        // Parsed with the provider-neutral builder (same keys, case-insensitive): the OleDb one
        // throws PlatformNotSupportedException off Windows.
        var connectionString = new System.Data.Common.DbConnectionStringBuilder { ConnectionString = this.ConnectionString };
        object? databaseName;
        connectionString.TryGetValue("initial catalog", out databaseName);
        object? databaseServer;
        connectionString.TryGetValue("Data Source", out databaseServer);
        object? username;
        connectionString.TryGetValue("user id", out username);
        object? password;
        connectionString.TryGetValue("password", out password);
        object? isWindowsAuthenticated;
        connectionString.TryGetValue("integrated security", out isWindowsAuthenticated);

        // Any non-empty integrated security value other than false or no counts as Windows sign-in;
        // an absent key means SQL sign-in.
        var integratedSecurity = isWindowsAuthenticated?.ToString()?.Trim();
        ConnectionStringBuilder.IsWindowsAuthenticated = !string.IsNullOrEmpty(integratedSecurity)
            && !string.Equals(integratedSecurity, "false", StringComparison.OrdinalIgnoreCase)
            && !string.Equals(integratedSecurity, "no", StringComparison.OrdinalIgnoreCase);
        ConnectionStringBuilder.DatabaseName = databaseName != null ? databaseName.ToString() : "";
        ConnectionStringBuilder.Server = databaseServer != null ? databaseServer.ToString() : "";
        ConnectionStringBuilder.UserName = username != null ? username.ToString(): "";
        ConnectionStringBuilder.Password = password != null ? password.ToString() : "";
    }

}
