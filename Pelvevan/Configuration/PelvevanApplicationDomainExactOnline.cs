namespace Pelvevan.Configuration
{
    /// <summary>
    /// One Exact Online connection of the application: the app registration (client id and
    /// secret), the country and the base URL of the Exact Online API it reaches.
    /// </summary>
    public class PelvevanApplicationDomainExactOnline
    {
        public string EOLClientID { get; set; }
        public string EOLClientSecret { get; set; }
        public string CountryCode { get; set; }
        public string BaseURL { get; set; }
    }
}
