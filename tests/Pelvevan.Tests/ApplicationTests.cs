/*
 * Exercises loading and saving of the application folder that TestApplication creates. Each test
 * loads the folder through Blazor.Startup.RestartPelvevanApplication or PelvevanApplication.Load,
 * edits the application or solution configuration, saves it, and checks either the files or a
 * fresh load. The Collection attribute puts these tests in one xUnit collection with the other
 * test classes that use it, so they do not run in parallel with them; this matters because a
 * restart replaces the shared PelvevanApplication.Instance. The last test encrypts a connection
 * string with a key derived from the solution id and expects a key from another id to fail.
 */
using System.Security.Cryptography;
using System.Xml;
using Pelvevan.Application;
using Pelvevan.Blazor.Editor.Services;
using Pelvevan.Models.EditModel.Solution;
using Pelvevan.Security;
using Xunit;

namespace Pelvevan.Tests;

/// <summary>The application folder, its solutions, saving and the connection-string encryption.</summary>
[Collection(ApplicationCollection.Name)]
public class ApplicationTests
{
    [Fact]
    public void Changed_application_and_solution_are_saved_and_loaded_again()
    {
        // The solution callback adds the Customer base entity, so the solution XML has a
        // BaseEntity element named Customer for the rename below.
        using var app = new TestApplication(solution: s => s.BaseEntities.BaseEntity.Add(TestApplication.Customer()));
        // Restarting loads the folder as a new application, which must report no errors.
        var loaded = Blazor.Startup.RestartPelvevanApplication(app.Path);
        Assert.Empty(loaded.Errors);
        var solution = app.Solution;
        Assert.Equal(app.SolutionId, solution.Configuration.ID);
        var customer = (XmlElement)solution.ConfigurationManager.ConfigurationFile.SelectSingleNode("//BaseEntities/BaseEntity[@name='Customer']");
        Assert.NotNull(customer);

        // The rename goes straight into the solution's XmlDocument and is written by the
        // solution's own SaveConfiguration. That is separate from the application save with false
        // below, which adds no backup (see the backup test).
        customer.SetAttribute("name", "Client");
        solution.ConfigurationManager.SaveConfiguration();
        loaded.Configuration.Name = "Renamed";
        // Assigning the name must mark the configuration changed before it is saved.
        Assert.True(loaded.Configuration.IsChanged);
        loaded.SaveConfiguration(false);
        Assert.Empty(solution.ConfigurationManager.Errors);

        // A second restart builds a new object that becomes PelvevanApplication.Instance. The
        // checks that follow expect both saves on disk: the new application name, the same
        // solution id, and Client in place of Customer.
        var again = Blazor.Startup.RestartPelvevanApplication(app.Path);
        Assert.NotSame(loaded, again);
        Assert.Same(again, PelvevanApplication.Instance);
        Assert.Equal("Renamed", again.Configuration.Name);
        Assert.Equal(app.SolutionId, app.Solution.Configuration.ID);
        Assert.NotNull(app.Solution.ConfigurationManager.ConfigurationFile.SelectSingleNode("//BaseEntities/BaseEntity[@name='Client']"));
        Assert.Null(app.Solution.ConfigurationManager.ConfigurationFile.SelectSingleNode("//BaseEntities/BaseEntity[@name='Customer']"));
    }

    [Fact]
    public void Missing_application_file_is_the_not_found_error()
    {
        // A fresh folder per run, named with a GUID in N format (32 hex digits, no hyphens), so
        // runs do not share it. The finally block deletes it recursively even when an assertion
        // fails.
        var empty = Path.Combine(Path.GetTempPath(), "pelvevan-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(empty);
        try
        {
            var application = Blazor.Startup.RestartPelvevanApplication(empty);
            // Loading a folder without the application file does not throw: the result carries an
            // error whose message ends with the file name, and it has no solutions.
            Assert.Contains(application.Errors, e => e.Message.EndsWith("PelvevanApplication.xml not found!"));
            Assert.Empty(application.Solutions);
        }
        finally
        {
            Directory.Delete(empty, true);
        }
    }

    [Fact]
    public void Save_with_backup_keeps_the_previous_file_and_save_without_adds_none()
    {
        using var app = new TestApplication();
        var application = PelvevanApplication.Load(app.Path);
        var before = File.ReadAllText(app.ApplicationFile);
        // Backups are expected in a Backup folder beside the XML, named PelvevanApplication_*.xml.
        var backups = Path.Combine(app.XmlFolder, "Backup");

        application.Configuration.Name = "First";
        application.SaveConfiguration(true);
        // With backup true exactly one backup appears, holding the text the file had before this
        // save, while the file itself now has the new name.
        var backup = Assert.Single(Directory.GetFiles(backups, "PelvevanApplication_*.xml"));
        Assert.Equal(before, File.ReadAllText(backup));
        Assert.Contains("<Name>First</Name>", File.ReadAllText(app.ApplicationFile));

        application.Configuration.Name = "Second";
        application.SaveConfiguration(false);
        // Counting every file in Backup, not just the pattern, shows that saving with false adds
        // nothing at all.
        Assert.Single(Directory.GetFiles(backups));
    }

    [Fact]
    public void A_saved_solution_entry_is_in_the_held_application_document_beside_the_general_edits()
    {
        using var app = new TestApplication();
        var application = PelvevanApplication.Load(app.Path);
        application.Configuration.Name = "Edited";
        var entry = application.EditModel.Solutions.Solution.Single();
        entry.PelvevanTheme = "Dark";
        // The edit service is built with a null dependency; SaveSolution writes this entry's
        // changed theme into the application configuration held in memory.
        new Services.EditorServices.ConfigurationEditService(null).SaveSolution(entry);
        // The variable is added after SaveSolution, and only the solution's SaveConfiguration
        // follows. So the last assertion expects that save to carry the entry's current state into
        // the held document too.
        entry.SolutionVariables.Variables.Add(new SolutionVariable { Name = "Tax", Value = "21" });
        app.Solution.ConfigurationManager.SaveConfiguration();

        // Name is checked beside the entry to show that writing the entry kept the general edit
        // made before it.
        var held = application.Configuration.ApplicationDocument.DocumentElement;
        Assert.Equal("Edited", held["Name"]?.InnerText);
        Assert.Equal("Dark", held.SelectSingleNode("Solutions/Solution/PelvevanTheme")?.InnerText);
        Assert.Equal("21", held.SelectSingleNode("Solutions/Solution/SolutionVariables/Variable/Value")?.InnerText);
    }

    [Fact]
    public void Connection_string_encrypted_with_the_solution_key_is_read_back_by_the_domain_service_and_not_by_another_key()
    {
        const string connectionString = "Provider=MSOLEDBSQL;Data Source=localhost;Initial Catalog=Sales";
        var solutionId = Guid.NewGuid().ToString();
        // The key comes from the solution id and 1; the encrypted text must not show the catalog
        // name in plain text.
        var encrypted = new Encryptor(SecurityUtils.GenerateKey(solutionId, 1)).Encrypt(connectionString);
        Assert.DoesNotContain("Sales", encrypted);

        // The entry carries the same solution id the key was derived from, and holds the encrypted
        // text as its only OleDB domain.
        using var app = new TestApplication(entry: e =>
        {
            e.SolutionID = solutionId;
            e.Domains = new Domains { OleDBDomains = new OleDBDomainsSection() };
            e.Domains.OleDBDomains.OleDB.Add(new OleDB { Identifier = "Main", ConnectionString = encrypted, Type = "MSSQLSERVER" });
        });
        PelvevanApplication.Load(app.Path);

        // DomainService is built with null dependencies. The single domain it lists must have the
        // plain connection string, so listing decrypts with the solution's key.
        var domain = Assert.Single(new DomainService(null, null).GetOldbDomainList(app.Solution));
        Assert.Equal("Main", domain.Identifier);
        Assert.Equal(connectionString, domain.ConnectionString);

        // A key from another GUID must fail to decrypt; ThrowsAny also accepts types derived from
        // CryptographicException.
        var otherKey = new Decryptor(SecurityUtils.GenerateKey(Guid.NewGuid().ToString(), 1));
        Assert.ThrowsAny<CryptographicException>(() => otherKey.Decrypt(encrypted));
    }
}
