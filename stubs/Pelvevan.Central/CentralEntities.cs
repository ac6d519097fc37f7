// Stand-in for the Pelvevan Central sign-in service: the records its registry keeps.
using System;
using System.Text.Json.Serialization;

namespace Pelvevan.Central
{
    public class CentralPartner
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public Guid MainPublisherId { get; set; }
    }

    public class CentralUser
    {
        public Guid Id { get; set; }
        /// <summary>Solution users are named "realm\name".</summary>
        public string UserName { get; set; }
        public string Email { get; set; }
        public Guid? AccessControllerId { get; set; }
        /// <summary>Set for a partner login.</summary>
        public Guid? PartnerId { get; set; }
        public string LanguageCode { get; set; }
        public DateTime? ExpirationDate { get; set; }
        /// <summary>The key of the user's row in the solution's own database.</summary>
        public string UserControllerId { get; set; }
        public bool Active { get; set; }
        [JsonInclude] internal byte[] PasswordSalt { get; set; }
        [JsonInclude] internal byte[] PasswordHash { get; set; }
    }

    public class CentralSolution
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Realm { get; set; }
        public string BaseUrl { get; set; }
        public Guid PublisherId { get; set; }
        public Guid OwnerId { get; set; }
        public bool Active { get; set; }
    }

    public class CentralAccessController
    {
        public Guid Id { get; set; }
        public string Solution { get; set; }
        /// <summary>"I" internal users, "E" external users, "C" consumers.</summary>
        public string Type { get; set; }
        public string SingularName { get; set; }
        public string PluralName { get; set; }
        public bool IsDefault { get; set; }
    }

    public class CentralRoleLink
    {
        public Guid Id { get; set; }
        public Guid UserId { get; set; }
        public string Role { get; set; }
    }
}
