namespace Pelvevan.Models.ViewModels;

/// <summary>The sign-in form of a remote editor API (used to import projects): its address and credentials.</summary>
public class ApiAuthenticationViewModel
{
    public string Endpoint { get; set; }

    /// <summary>Null until the endpoint was tried; then whether it answered.</summary>
    public bool? IsValidEndpoint { get; set; }

    public LoginViewModel LoginViewModel { get; set; } = new();
}

/// <summary>A user name and password typed in a sign-in form.</summary>
public class LoginViewModel
{
    public string UserName { get; set; }

    public string Password { get; set; }
}
