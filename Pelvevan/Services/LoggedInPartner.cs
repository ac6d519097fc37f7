namespace Pelvevan.Services;

/// <summary>The partner signed in on this circuit.</summary>
public class LoggedInPartner
{
    public Guid PartnerID { get; init; }

    /// <summary>The signed-in partner's key (its id), e.g. to tell whose sign-in a ticket is.</summary>
    public Guid CurrentPartner => PartnerID;

    public string Name { get; init; }

    /// <summary>The publisher under which the partner registers its solutions.</summary>
    public Guid CurrentMainPublisherID { get; init; }
}
