namespace Pelvevan.Models.ViewModels;

/// <summary>The parts of a SQL Server connection string as the connection string builder edits them.</summary>
public class ConnectionStringBuilderModel
{
    public string Server { get; set; }

    public string DatabaseName { get; set; }

    public string UserName { get; set; }

    public string Password { get; set; }

    /// <summary>Signs in with the Windows account instead of UserName/Password.</summary>
    public bool IsWindowsAuthenticated { get; set; }

    /// <summary>
    /// An OLE DB connection string to the server, without a database, so the server can be tried
    /// before a database is chosen. <paramref name="connectTimeoutSeconds"/> keeps the try short.
    /// </summary>
    public string BuildConnectionString(int connectTimeoutSeconds)
    {
        var parts = new List<string> { "Provider=SQLOLEDB", $"Data Source={Server}" };
        parts.AddRange(Credentials());
        parts.Add($"Connect Timeout={connectTimeoutSeconds}");
        return string.Join(";", parts) + ";";
    }

    /// <summary>The OLE DB connection string to the chosen database.</summary>
    public string BuildDatabaseConnectionString()
    {
        var parts = new List<string> { "Provider=SQLOLEDB", $"Data Source={Server}", $"Initial Catalog={DatabaseName}" };
        parts.AddRange(Credentials());
        return string.Join(";", parts) + ";";
    }

    private IEnumerable<string> Credentials()
    {
        if (IsWindowsAuthenticated)
        {
            yield return "Integrated Security=SSPI";
        }
        else
        {
            yield return $"User ID={UserName}";
            yield return $"Password={Password}";
        }
    }
}
