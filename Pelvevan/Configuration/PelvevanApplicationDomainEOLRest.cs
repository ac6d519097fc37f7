namespace Pelvevan.Configuration
{
    /// <summary>
    /// One Exact Online REST connection: the app registration (client id and secret), the
    /// country and the base URL of the API.
    /// </summary>
    public class PelvevanApplicationDomainEOLRest
    {
        public string EOLClientID { get; set; }
        public string EOLClientSecret { get; set; }
        public string CountryCode { get; set; }
        public string BaseURL { get; set; }
    }
}
