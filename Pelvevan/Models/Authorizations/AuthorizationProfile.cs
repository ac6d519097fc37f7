using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Pelvevan.Models.EditModel;

namespace Pelvevan.Models.Authorizations;

/// <summary>The authorization profiles of a solution (kept in the solution's XML).</summary>
public class SolutionAuthorizations : BaseEditModel
{
    private ObservableCollection<AuthorizationProfile> _profiles = new();

    public SolutionAuthorizations()
    {
        _profiles.CollectionChanged += ObservableCollectionChanged;
    }

    [XmlElement(ElementName = "Profile")]
    public ObservableCollection<AuthorizationProfile> Profiles
    {
        get => _profiles;
        set => SetObservableCollection(ref _profiles, value, ObservableCollectionChanged);
    }
}

/// <summary>
/// How the solution authorizes its calls to an outside service: the kind
/// (<see cref="Type"/>), its settings (OAuth 2.0, API key, app credentials), who the
/// authorization belongs to (<see cref="Scope"/>) and an endpoint to test it with.
/// </summary>
public class AuthorizationProfile : BaseEditModel
{
    private string _profileId = Guid.NewGuid().ToString();
    private string _name;
    private AuthorizationType _type = AuthorizationType.OAuth2;
    private AuthorizationProvider _provider = AuthorizationProvider.Custom;
    private AuthorizationScope _scope = AuthorizationScope.PerApp;
    private OAuth2AuthorizationSettings _oauth2 = new();
    private ApiKeyAuthorizationSettings _apiKey = new();
    private AuthorizationCredentials _appCredentials = new();
    private AuthorizationTestSettings _test = new();

    /// <summary>The id domains refer to the profile by.</summary>
    [XmlAttribute(AttributeName = "profileId")]
    public string ProfileId { get => _profileId; set => SetValue(ref _profileId, value); }

    [XmlAttribute(AttributeName = "name")]
    public string Name { get => _name; set => SetValue(ref _name, value); }

    [XmlAttribute(AttributeName = "type")]
    public AuthorizationType Type { get => _type; set => SetValue(ref _type, value); }

    [XmlAttribute(AttributeName = "provider")]
    public AuthorizationProvider Provider { get => _provider; set => SetValue(ref _provider, value); }

    [XmlAttribute(AttributeName = "scope")]
    public AuthorizationScope Scope { get => _scope; set => SetValue(ref _scope, value); }

    [XmlElement(ElementName = "OAuth2")]
    public OAuth2AuthorizationSettings OAuth2 { get => _oauth2; set => SetValue(ref _oauth2, value); }

    [XmlElement(ElementName = "ApiKey")]
    public ApiKeyAuthorizationSettings ApiKey { get => _apiKey; set => SetValue(ref _apiKey, value); }

    /// <summary>The credentials of the application itself (Basic, Bearer, API key value).</summary>
    [XmlElement(ElementName = "AppCredentials")]
    public AuthorizationCredentials AppCredentials { get => _appCredentials; set => SetValue(ref _appCredentials, value); }

    [XmlElement(ElementName = "Test")]
    public AuthorizationTestSettings Test { get => _test; set => SetValue(ref _test, value); }

    /// <summary>Whether someone has to sign in at the provider: OAuth 2.0 with the authorization code grant.</summary>
    [XmlIgnore]
    [JsonIgnore]
    public bool RequiresUserAuthorization =>
        Type == AuthorizationType.OAuth2 && (OAuth2?.GrantType ?? OAuth2GrantType.AuthorizationCode) == OAuth2GrantType.AuthorizationCode;
}

/// <summary>The OAuth 2.0 settings of a profile.</summary>
public class OAuth2AuthorizationSettings : BaseEditModel
{
    private OAuth2GrantType _grantType = OAuth2GrantType.AuthorizationCode;
    private OAuth2ClientAuthentication _clientAuthentication = OAuth2ClientAuthentication.ClientSecretPost;
    private string _clientId;
    private string _clientSecret;
    private string _authorizationEndpoint = string.Empty;
    private string _tokenEndpoint = string.Empty;
    private string _scopes = string.Empty;
    private bool _usePkce = true;

    [XmlAttribute(AttributeName = "grantType")]
    public OAuth2GrantType GrantType { get => _grantType; set => SetValue(ref _grantType, value); }

    [XmlAttribute(AttributeName = "clientAuthentication")]
    public OAuth2ClientAuthentication ClientAuthentication { get => _clientAuthentication; set => SetValue(ref _clientAuthentication, value); }

    [XmlAttribute(AttributeName = "clientId")]
    public string ClientId { get => _clientId; set => SetValue(ref _clientId, value); }

    [XmlAttribute(AttributeName = "clientSecret")]
    public string ClientSecret { get => _clientSecret; set => SetValue(ref _clientSecret, value); }

    [XmlAttribute(AttributeName = "authorizationEndpoint")]
    public string AuthorizationEndpoint { get => _authorizationEndpoint; set => SetValue(ref _authorizationEndpoint, value); }

    [XmlAttribute(AttributeName = "tokenEndpoint")]
    public string TokenEndpoint { get => _tokenEndpoint; set => SetValue(ref _tokenEndpoint, value); }

    /// <summary>Space-separated scopes.</summary>
    [XmlAttribute(AttributeName = "scopes")]
    public string Scopes { get => _scopes; set => SetValue(ref _scopes, value); }

    [XmlAttribute(AttributeName = "usePkce")]
    public bool UsePkce { get => _usePkce; set => SetValue(ref _usePkce, value); }
}

/// <summary>The name and place of an API key (its value is in the app credentials).</summary>
public class ApiKeyAuthorizationSettings : BaseEditModel
{
    private string _key;
    private ApiKeyPlacement _placement = ApiKeyPlacement.Header;

    /// <summary>The header or query parameter name.</summary>
    [XmlAttribute(AttributeName = "key")]
    public string Key { get => _key; set => SetValue(ref _key, value); }

    [XmlAttribute(AttributeName = "placement")]
    public ApiKeyPlacement Placement { get => _placement; set => SetValue(ref _placement, value); }
}

/// <summary>Credentials: user name and password, a bearer token or an API key value.</summary>
public class AuthorizationCredentials : BaseEditModel
{
    private string _username;
    private string _password;
    private string _bearerToken;
    private string _apiKeyValue;

    [XmlAttribute(AttributeName = "username")]
    public string Username { get => _username; set => SetValue(ref _username, value); }

    [XmlAttribute(AttributeName = "password")]
    public string Password { get => _password; set => SetValue(ref _password, value); }

    [XmlAttribute(AttributeName = "bearerToken")]
    public string BearerToken { get => _bearerToken; set => SetValue(ref _bearerToken, value); }

    [XmlAttribute(AttributeName = "apiKeyValue")]
    public string ApiKeyValue { get => _apiKeyValue; set => SetValue(ref _apiKeyValue, value); }
}

/// <summary>The protected, read-only endpoint a profile is tested with (GET).</summary>
public class AuthorizationTestSettings : BaseEditModel
{
    private string _endpoint = string.Empty;

    [XmlAttribute(AttributeName = "endpoint")]
    public string Endpoint { get => _endpoint; set => SetValue(ref _endpoint, value); }
}

