/*
 * Renders an editing card for one Exact Online domain: an identifier text box, a division combo
 * box, and a dropdown of authorization profiles limited to Draravik profiles for the Exact Online
 * provider. When the domain's profile id differs from the one divisions were last requested for,
 * it loads that profile's divisions through ExactOnlineDivisionService and shows the outcome as a
 * status line under the combo box. Each load owns a CancellationTokenSource held in a shared
 * field, so a newer load or Dispose cancels the older one, and only the newest load writes the
 * list and message. Deleting is refused while the domain's current or server-side name is reported
 * in use; otherwise it asks for confirmation, removes the domain from the cascaded Domains and
 * raises DomainDeleted.
 */
using System.Linq.Expressions;
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.DependencyInjection;
using Pelvevan.Blazor.Editor.Components.General.ServerStatus;
using Pelvevan.Blazor.Editor.Services;
using Pelvevan.Blazor.ExtendedServices;
using Pelvevan.BusinessControllers;
using Pelvevan.Models.Authorizations;
using Pelvevan.Models.EditModel.Solution;
using Pelvevan.Services;
using Pelvevan.Services.Authorizations;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Inputs;

namespace Pelvevan.Blazor.Editor.Components.Solution.PelvevanSolutions.DomainsComponent.DomainCard;

/// <summary>
/// Implements IDisposable so a division load still running when the card is removed gets cancelled.
/// </summary>
public class ExactOnlineDomainCardComponent : PelvevanSolutionComponentBase, IDisposable
{
    [Inject] private IToastService ToastService { get; set; } = null!;
    [Inject] private IPelvevanJsHandler JsHandler { get; set; } = null!;
    [Inject] private IServiceProvider Services { get; set; } = null!;

    /// <summary>
    /// Rebuilt on every parameter set; LoadDivisionsAsync also looks up the selected profile here,
    /// so a profile id absent from this list cannot be loaded.
    /// </summary>
    IReadOnlyList<AuthorizationProfile> exactOnlineProfiles = Array.Empty<AuthorizationProfile>();
    /// <summary>
    /// Bound as the combo box's data source; emptied at the start of each load and replaced by a
    /// fresh list when a load succeeds.
    /// </summary>
    List<ExactOnlineDivision> divisions = new();
    /// <summary>
    /// Null whenever no load is running; each load creates its own source.
    /// </summary>
    CancellationTokenSource? loadCancellation;
    /// <summary>
    /// Disables the reload button while a load is in flight.
    /// </summary>
    bool loadingDivisions;
    string? divisionMessage;
    /// <summary>
    /// Non-null means the domain is in use: the delete button is disabled and shows this text as
    /// its tooltip.
    /// </summary>
    string? usageMessage;
    string? originalIdentifier;   // the identifier as persisted on the server, before any edit
    /// <summary>
    /// Profile id divisions were last requested for; compared in OnParametersSet so a parameter set
    /// starts a load only when the profile actually changed.
    /// </summary>
    string? loadedProfileId;

    [Parameter] public Pelvevan.Models.EditModel.Solution.ExactOnline? Domain { get; set; }
    [Parameter] public EventCallback DomainDeleted { get; set; }
    [CascadingParameter(Name = "Domains")] public Domains? Domains { get; set; }
    [CascadingParameter(Name = "Solution")] public SASolutionEditModel? Solution { get; set; }
    [CascadingParameter(Name = "DomainAuthorizations")] public SolutionAuthorizations? Authorizations { get; set; }
    [CascadingParameter(Name = "DomainSolutionId")] public string? SolutionId { get; set; }

    /// <summary>
    /// Sequence numbers are fixed per source position, as Blazor diffing requires; the optional
    /// status element keeps its own numbers (67–70) so its presence or absence is diffed correctly.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "border-bottom col pb-2 pt-1");

        // Header: delete button and credential status
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "d-flex justify-content-between m-0 mt-1 p-0");
        builder.OpenElement(4, "span");
        builder.AddAttribute(5, "title", usageMessage ?? "Delete ExactOnline domain");
        builder.OpenElement(6, "button");
        builder.AddAttribute(7, "type", "button");
        builder.AddAttribute(8, "class", "btn btn-sm");
        builder.AddAttribute(9, "disabled", usageMessage is not null);
        // The button is also disabled while usageMessage is set, but DeleteDomain checks usage
        // again itself.
        builder.AddAttribute(10, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, DeleteDomain));
        builder.AddMarkupContent(11, "<i class=\"fa fa-trash text-danger\"></i>");
        builder.CloseElement();
        builder.CloseElement();
        builder.OpenComponent<AuthorizationCredentialStatus>(12);
        builder.AddComponentParameter(13, "DomainType", "ExactOnline");
        // Domain is required: this first dereference throws if the parameter was not supplied.
        builder.AddComponentParameter(14, "AuthorizationProfileId", Domain!.AuthorizationProfileId);
        builder.CloseComponent();
        builder.CloseElement();

        // Identifier
        builder.OpenElement(20, "div");
        builder.AddAttribute(21, "class", "row p-0 mt-1");
        builder.AddMarkupContent(22, "<div class=\"col-4 align-self-center\">Identifier</div>");
        builder.OpenElement(23, "div");
        builder.AddAttribute(24, "class", "col-8");
        builder.OpenComponent<SfTextBox>(25);
        builder.AddComponentParameter(26, "Value", Domain.Identifier);
        builder.AddComponentParameter(27, "ValueChanged",
            EventCallback.Factory.Create<string>(this, value => Domain.Identifier = value));
        // ValueExpression identifies the bound field to the text box; edits go straight into
        // Domain.Identifier.
        builder.AddComponentParameter(28, "ValueExpression", (Expression<Func<string>>)(() => Domain.Identifier));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        // Division
        builder.OpenElement(40, "div");
        builder.AddAttribute(41, "class", "row p-0 mt-1");
        builder.AddMarkupContent(42, "<div class=\"col-4 align-self-center\">Division</div>");
        builder.OpenElement(43, "div");
        builder.AddAttribute(44, "class", "col-8");
        builder.OpenElement(45, "div");
        builder.AddAttribute(46, "class", "d-flex align-items-center gap-2");
        builder.OpenComponent<SfComboBox<string, ExactOnlineDivision>>(47);
        builder.AddComponentParameter(48, "DataSource", (IEnumerable<ExactOnlineDivision>)divisions);
        // Custom values let the user type a division code that is not in the loaded list, which
        // the status messages call entering a division manually.
        builder.AddComponentParameter(49, "AllowCustom", true);
        builder.AddComponentParameter(50, "AllowFiltering", true);
        builder.AddComponentParameter(51, "Placeholder", "Select or enter a division");
        builder.AddComponentParameter(52, "Value", Domain.Division);
        builder.AddComponentParameter(53, "ValueChanged",
            EventCallback.Factory.Create<string>(this, value => Domain.Division = value));
        builder.AddComponentParameter(54, "ValueExpression", (Expression<Func<string>>)(() => Domain.Division));
        builder.AddAttribute(55, "ChildContent", (RenderFragment)(child =>
        {
            // Shows each division's Display text and stores its Code, so Domain.Division holds the
            // code.
            child.OpenComponent<ComboBoxFieldSettings>(56);
            child.AddComponentParameter(57, "Text", "Display");
            child.AddComponentParameter(58, "Value", "Code");
            child.CloseComponent();
        }));
        builder.CloseComponent();
        builder.OpenElement(60, "button");
        builder.AddAttribute(61, "class", "btn btn-outline-secondary btn-sm");
        builder.AddAttribute(62, "type", "button");
        builder.AddAttribute(63, "disabled", loadingDivisions);
        builder.AddAttribute(64, "title", "Reload divisions");
        // The reload button runs a full load, first cancelling any load already running.
        builder.AddAttribute(65, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, LoadDivisionsAsync));
        builder.AddMarkupContent(66, "<i class=\"fas fa-sync-alt\" aria-hidden=\"true\"></i>");
        builder.CloseElement();
        builder.CloseElement();
        if (!string.IsNullOrWhiteSpace(divisionMessage))
        {
            builder.OpenElement(67, "small");
            builder.AddAttribute(68, "class", "text-muted d-block");
            builder.AddAttribute(69, "role", "status");
            builder.AddContent(70, divisionMessage);
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();

        // Authentication
        builder.OpenElement(80, "div");
        builder.AddAttribute(81, "class", "row p-0 mt-1");
        builder.AddMarkupContent(82, "<div class=\"col-4 align-self-center\">Authentication</div>");
        builder.OpenElement(83, "div");
        builder.AddAttribute(84, "class", "col-8");
        builder.OpenComponent<SfDropDownList<string, AuthorizationProfile>>(85);
        builder.AddComponentParameter(86, "DataSource", (IEnumerable<AuthorizationProfile>)exactOnlineProfiles);
        // One-way value: selections reach the model only through the ValueChange event handled by
        // AuthorizationChanged.
        builder.AddComponentParameter(87, "Value", Domain.AuthorizationProfileId);
        builder.AddComponentParameter(88, "Placeholder", "Select Exact Online authentication");
        builder.AddComponentParameter(89, "ShowClearButton", true);
        builder.AddAttribute(90, "ChildContent", (RenderFragment)(child =>
        {
            child.OpenComponent<DropDownListFieldSettings>(91);
            child.AddComponentParameter(92, "Text", "Name");
            child.AddComponentParameter(93, "Value", "ProfileId");
            child.CloseComponent();
            child.OpenComponent<DropDownListEvents<string, AuthorizationProfile>>(94);
            child.AddComponentParameter(95, "ValueChange",
                EventCallback.Factory.Create<ChangeEventArgs<string, AuthorizationProfile>>(this, AuthorizationChanged));
            child.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
    }

    protected override void OnParametersSet()
    {
        // Only Draravik profiles for the Exact Online provider are offered. With no cascaded
        // authorizations the list is empty and the dropdown has no options.
        exactOnlineProfiles = Authorizations?.Profiles
            .Where(profile => profile.Type == AuthorizationType.Draravik &&
                              profile.Provider == AuthorizationProvider.ExactOnline).ToList() ?? new();

        // Capture the name as stored on the server (only on the first parameter set; re-renders
        // while the identifier is being edited must not reset the baseline).
        originalIdentifier ??= Domain?.Identifier;
        usageMessage = GetUsage();

        // Example: on the first set loadedProfileId is null; if the domain has profile "p1" they
        // differ and a load starts, while a domain with no profile compares null to null and loads
        // nothing.
        if (loadedProfileId != Domain?.AuthorizationProfileId)
        {
            loadedProfileId = Domain?.AuthorizationProfileId;
            // Runs without awaiting, so OnParametersSet stays synchronous; the card re-renders
            // once the load has finished.
            _ = InvokeAsync(async () =>
            {
                await LoadDivisionsAsync();
                StateHasChanged();
            });
        }
    }

    /// <summary>
    /// Records the new id in loadedProfileId before loading, so a later parameter set with the same
    /// id does not start a second load. The division is cleared so a code chosen under the previous
    /// profile is not kept; a blank id leaves the list empty with no message.
    /// </summary>
    async Task AuthorizationChanged(ChangeEventArgs<string, AuthorizationProfile> args)
    {
        Domain!.AuthorizationProfileId = args.Value;
        Domain.Division = null;
        loadedProfileId = args.Value;
        divisions.Clear();
        await LoadDivisionsAsync();
    }

    async Task LoadDivisionsAsync()
    {
        // Cancelling first makes any earlier load stop at its cancellation check, and resets
        // loadingDivisions, which the early returns below rely on.
        CancelLoad();
        divisions.Clear();
        divisionMessage = null;

        // No profile selected: empty list and no status message.
        if (string.IsNullOrWhiteSpace(Domain?.AuthorizationProfileId))
            return;

        // A profile id not among the filtered profiles, or a missing solution id, yields the
        // manual-entry hint instead of a request.
        var profile = exactOnlineProfiles.FirstOrDefault(item => item.ProfileId == Domain.AuthorizationProfileId);
        if (profile is null || string.IsNullOrWhiteSpace(SolutionId))
        {
            divisionMessage = "Select a saved Exact Online authorization, or enter a division manually.";
            return;
        }

        // A fresh source per load, so cancelling this one affects no later load.
        loadCancellation = new();
        var cancellationToken = loadCancellation.Token;
        loadingDivisions = true;
        divisionMessage = "Loading divisions…";

        try
        {
            // The user id may be null when nobody is logged in; it is passed on unchanged.
            var userId = Services.GetRequiredService<IUserService>().GetLoggedInUser()?.LoggedInUserID.ToString();
            var outgoingAuthorization = Services.GetRequiredService<OutgoingAuthorizationService>();
            var result = await new ExactOnlineDivisionService(outgoingAuthorization)
                .LoadAsync(SolutionId, profile, userId, cancellationToken);

            // A load replaced by a newer one or by Dispose stops here, so only the newest load
            // writes the divisions and the loaded-count message.
            cancellationToken.ThrowIfCancellationRequested();
            // Example: three divisions returned give "3 divisions loaded."; none returned gives
            // the manual-entry message.
            divisions = result.ToList();
            divisionMessage = divisions.Count == 0
                ? "No divisions returned. Enter a division manually."
                : $"{divisions.Count} divisions loaded.";
        }
        catch (OperationCanceledException) { }
        catch (AuthorizationRequiredException)
        {
            // Profile not yet authorized: the list stays empty and the user is told to authorize
            // and reload. Cancellation exceptions, including the check above, are swallowed so a
            // superseded load writes nothing.
            divisionMessage = "Authorize this profile, then reload divisions, or enter one manually.";
        }
        catch (Exception ex)
        {
            // Any other failure shows its exception message; manual entry still works.
            divisionMessage = $"Could not load divisions: {ex.Message} Enter one manually.";
        }
        finally
        {
            // Example: load A runs, reload starts load B; CancelLoad clears the flag and B sets it
            // again. When A resumes cancelled it must not clear the flag, or the button would
            // re-enable while B is still loading.
            if (!cancellationToken.IsCancellationRequested)
                loadingDivisions = false;
        }
    }

    /// <summary>
    /// Usage is recomputed at click time, since the rendered button state reflects only the last
    /// parameter set.
    /// </summary>
    async Task DeleteDomain()
    {
        usageMessage = GetUsage();
        if (usageMessage is not null)
        {
            ToastService.ShowError(usageMessage);
            return;
        }

        // The domain is removed from the cascaded Domains only after the user confirms; Domains
        // must be cascaded.
        if (await JsHandler.Confirm($"Delete ExactOnline domain '{Domain!.Identifier}'?"))
        {
            Domains!.ExactOnlineDomains.ExactOnline.Remove(Domain);
            await DomainDeleted.InvokeAsync();
        }
    }

    /// <summary>
    /// Example: saved as "A", renamed to "B". If "B" is used that result is returned; otherwise "A"
    /// is checked. With the name unchanged, one lookup suffices.
    /// </summary>
    string? GetUsage()
    {
        // Check the name as the user currently sees it, then as it was on the server — so a rename
        // whose new name is used elsewhere is still blocked.
        var current = DomainUsageInspector.FindUsage(Solution?.Name, "ExactOnline", Domain?.Identifier);
        if (current is not null || originalIdentifier == Domain?.Identifier)
            return current;

        return DomainUsageInspector.FindUsage(Solution?.Name, "ExactOnline", originalIdentifier);
    }

    /// <summary>
    /// Cancels, disposes and drops the current source, so repeated calls are harmless, and clears
    /// the loading flag so the button re-enables even when no new load follows.
    /// </summary>
    void CancelLoad()
    {
        loadCancellation?.Cancel();
        loadCancellation?.Dispose();
        loadCancellation = null;
        loadingDivisions = false;
    }

    /// <summary>
    /// Cancelling here makes a load still awaiting its result write nothing when it resumes.
    /// </summary>
    public void Dispose() => CancelLoad();
}
