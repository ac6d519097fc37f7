/*
 * Edits an authorization profile as a detached copy and commits it into a solution's profile list
 * only after the whole resulting list passes validation. Add or Edit opens a draft, Save commits
 * it, and Cancel discards it; Save also ends the draft when it succeeds. The draft remembers the
 * original object it came from so that Save can find and replace that object.
 */
namespace Pelvevan.Blazor.Editor.Components.Solution.PelvevanSolutions.Authorizations;

using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Pelvevan.Models.Authorizations;

public sealed class AuthorizationProfileDraft
{
    private AuthorizationProfile original;

    public AuthorizationProfile Profile { get; private set; }

    public bool IsNew => this.original == null;

    /// <summary>
    /// Starts numbering at the current count plus one and steps upward past names already in use.
    /// For example, with two profiles named "Authorization 1" and "Authorization 3", the count
    /// gives 3, which is taken, so the new name is "Authorization 4".
    /// </summary>
    public void Add(SolutionAuthorizations profiles)
    {
        var number = profiles.Profiles.Count + 1;
        while (profiles.Profiles.Any(profile => profile.Name == "Authorization " + number))
        {
            number++;
        }

        this.original = null;
        this.Profile = Normalize(new AuthorizationProfile { Name = "Authorization " + number });
    }

    public void Edit(AuthorizationProfile profile)
    {
        this.original = profile;
        // The edits happen on a copy, so the stored profile stays unchanged until Save succeeds or
        // Cancel is called.
        this.Profile = Normalize(Clone(profile));
    }

    public bool Save(SolutionAuthorizations profiles, out List<string> errors)
    {
        errors = [];
        if (this.Profile == null)
        {
            errors.Add("Open a profile before saving.");
            return false;
        }

        // The original is located by IndexOf; if it is no longer in the list, Save refuses to
        // write.
        var index = this.original == null ? -1 : profiles.Profiles.IndexOf(this.original);
        if (this.original != null && index < 0)
        {
            errors.Add("This profile has changed or been removed. Reopen it before saving.");
            return false;
        }

        // Validate the outcome before mutating the draft's source collection.
        var candidate = new SolutionAuthorizations();
        foreach (var profile in profiles.Profiles)
        {
            if (!ReferenceEquals(profile, this.original))
            {
                candidate.Profiles.Add(Clone(profile));
            }
        }

        // The edited copy is appended last in the candidate list, even though Save later puts it
        // back at its original index.
        candidate.Profiles.Add(Clone(this.Profile));
        errors = AuthorizationProfileValidation.Validate(candidate);
        if (errors.Count > 0)
        {
            return false;
        }

        // A fresh copy is stored so that later changes to the draft object never reach the saved
        // list.
        var saved = Clone(this.Profile);
        if (this.original == null)
        {
            profiles.Profiles.Add(saved);
        }
        else
        {
            profiles.Profiles[index] = saved;
        }

        this.Cancel();
        return true;
    }

    public void Cancel()
    {
        this.Profile = null;
        this.original = null;
    }

    /// <summary>
    /// A deep copy made by a Json.NET round trip; it carries over only what Json.NET serializes.
    /// </summary>
    private static AuthorizationProfile Clone(AuthorizationProfile profile)
        => JsonConvert.DeserializeObject<AuthorizationProfile>(JsonConvert.SerializeObject(profile));

    /// <summary>
    /// Fills in null sub-objects so the editor can bind to them without null checks.
    /// </summary>
    private static AuthorizationProfile Normalize(AuthorizationProfile profile)
    {
        profile.OAuth2 ??= new();
        profile.ApiKey ??= new();
        profile.Test ??= new();
        profile.AppCredentials ??= new();
        // Editor tracking is attached only to the disposable draft, never the underlying solution.
        profile.AttachTracker(new Pelvevan.Models.EditModel.ChangeTracker(), true);
        return profile;
    }
}
