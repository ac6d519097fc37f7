using System.ComponentModel.DataAnnotations;
using Pelvevan.BusinessControllers;
using Pelvevan.Models.EditModel.Solution;

namespace Pelvevan.Models.NewSolutionInputModels;

/// <summary>
/// What the new-solution form collects (one per circuit): the solution's name, realm and domains,
/// its first user, the package to start from, and the ids the creation hands out on the way.
/// </summary>
public class NewSolutionInputModel
{
    public Guid SolutionID { get; set; } = Guid.NewGuid();

    [Required(ErrorMessage = "Name field is empty")]
    public string SolutionName { get; set; }

    /// <summary>"{SolutionName}_Solution.xml", set when the solution is created.</summary>
    public string SolutionFileName { get; set; }

    /// <summary>The realm the solution's user names start with ("realm\user").</summary>
    [Required(ErrorMessage = "Realm field is empty")]
    public string Realm { get; set; }

    public string BaseURL { get; set; }

    public bool Active { get; set; } = true;

    public string Theme { get; set; }

    public string DefaultLanguageCode { get; set; } = "en";

    public string DateFormat { get; set; }

    public string SolutionDateTimeFormat { get; set; }

    public string SolutionTimeFormat { get; set; }

    public Guid PartnerId { get; set; }

    /// <summary>The application folder the solution is written to; set when the solution is created.</summary>
    public string RootDestination { get; set; }

    /// <summary>The application's Xml folder, where the solution file goes.</summary>
    public string XmlPath => string.IsNullOrEmpty(RootDestination) ? null : Path.Combine(RootDestination, "Xml");

    public Domains Domains { get; set; } = new Domains();

    /// <summary>The package whose models and configurations the solution starts with.</summary>
    public PelvevanPackage SelectedPackage { get; set; }

    /// <summary>The user tables created in the solution's database: business object name to table name.</summary>
    public Dictionary<string, string> SystemTables { get; set; } = new()
    {
        ["Users"] = "Users",
        ["Roles"] = "Roles",
        ["UserRoles"] = "UserRoles",
    };

    public string LogoName { get; set; }

    public byte[] LogoData { get; set; }

    // The first user of the solution.
    [Required(ErrorMessage = "User field is empty")]
    public string UserName { get; set; }

    public string Password { get; set; }

    public string Email { get; set; }

    public string FirstName { get; set; }

    public string LastName { get; set; }

    public Guid IntialUserId { get; set; }

    public string UserControllerID { get; set; }

    // The access controllers registered for the solution.
    public Guid InternalAccessControllerID { get; set; }

    public Guid ExternalAccessControllerID { get; set; }

    public Guid ConsumerAccessControllerID { get; set; }

    /// <summary>The access controller type new users get (internal or external).</summary>
    public string DefaultAccessControllerType { get; set; } = AccessControllerFacadeConstants.ACCESSCONTROLLERTYPE_INTERNALUSER;

    /// <summary>Whether the solution takes the application's mail settings (else <see cref="SolutionUserManagement"/>).</summary>
    public bool UserDefaultPelvevanUsermanagement { get; set; } = true;

    public PelvevanUserManagement SolutionUserManagement { get; set; }
}
