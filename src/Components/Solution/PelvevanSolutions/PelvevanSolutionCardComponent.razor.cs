/*
 * Shows one solution as a card and, while expanded, edits a deep copy of it rather than the bound
 * parameter. OnParametersSet builds or drops that copy when a different SolutionItem arrives or
 * the card expands, and ResetEditModel subscribes ModelChanged to the copy's change tracker so
 * edits re-render. Saving validates authorization profiles, stores the copy through the
 * configuration edit service, tells the parent and app state, then copies again. Logo uploads are
 * written under the web root's content folder for the solution name.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Newtonsoft.Json;
using Pelvevan.Models.EditModel.Solution;
using Pelvevan.Models.EditModel;
using Pelvevan.Application;
using Pelvevan.Extensions;
using Pelvevan.Services;
using Pelvevan.Blazor.Editor.Data;
using System.Web;
using Syncfusion.Blazor.Inputs;
using System.Text.RegularExpressions;
using Pelvevan.Models.Authorizations;
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Hosting;
using Pelvevan.Services.EditorServices;

namespace Pelvevan.Blazor.Editor.Components.Solution.PelvevanSolutions;

public partial class PelvevanSolutionCardComponent : PelvevanSolutionComponentBase, IDisposable
{
    /// <summary>
    /// Editable copy of SolutionItem, null while the card is collapsed; every edit, save and upload
    /// works on this object.
    /// </summary>
    private SASolutionEditModel originalSolution;
    /// <summary>
    /// Last SolutionItem seen, compared with != so a re-render with the same item keeps unsaved
    /// edits.
    /// </summary>
    private SASolutionEditModel? loadedSolutionItem;
    /// <summary>
    /// Matching runtime solution by ID; FirstOrDefault leaves it null when no configuration
    /// matches.
    /// </summary>
    private PelvevanSolution cardSolution = new PelvevanSolution();
    private SolutionDirectory? sDirectory;

    /// <summary>
    /// Filled by the last validation and cleared on every reset.
    /// </summary>
    private List<string> authorizationErrors = new List<string>();

    [Inject]
    private ISolutionService? solutionService { get; set; }

    [Inject]
    private IToastService? toastService { get; set; }

    [Inject]
    private IWebHostEnvironment? host { get; set; }

    [Inject]
    private IEditorAppState? appState { get; set; }

    [Inject]
    private IConfigurationEditService? ceService { get; set; }


    [Parameter]
    public SASolutionEditModel? SolutionItem { get; set; }

    [Parameter]
    public bool IsExpanded { get; set; } = false;

    [Parameter]
    public EventCallback<string> ToggleExpanded { get; set; }

    [Parameter]
    public Action<SASolutionEditModel>? SaveSolution { get; set; }

    #region Initialization
    protected override void OnParametersSet()
    {
        if (loadedSolutionItem != SolutionItem)
        {
            loadedSolutionItem = SolutionItem;

            cardSolution = Pelvevan.Application.PelvevanApplication.Instance.Solutions.FirstOrDefault(x => x.Configuration.ID == SolutionItem?.SolutionID);

            if (IsExpanded == true)
            {
                ResetEditModel();
            }
            else
            {
                // Unsubscribe before dropping the copy so its tracker no longer triggers
                // re-renders of this card.
                if (originalSolution?.ChangeTracker != null)
                {
                    originalSolution.ChangeTracker.Changed -= ModelChanged;
                }

                originalSolution = null!;
            }
        }
        else
        {
            // Same item, but the card was expanded after the copy was dropped, so a copy is built
            // now.
            if (IsExpanded == true && originalSolution == null)
            {
                ResetEditModel();
            }
        }
    }

    private Task Toggle()
    {
        // Assumes SolutionItem is set; the parent receives the solution ID to decide which card is
        // expanded.
        return ToggleExpanded.InvokeAsync(this.SolutionItem.SolutionID);
    }
    #endregion

    #region Methods
    private void SaveSolutionEditModel()
    {
        // validate authorizations
        this.authorizationErrors = AuthorizationProfileValidation.Validate(this.originalSolution.Authorizations);
        // Any validation error aborts the save with the copy left as edited.
        if (this.authorizationErrors.Count > 0)
            return;

        try
        {
            this.ceService.SaveSolution(this.originalSolution);
        }
        catch (Exception)
        {
            // On failure SolutionItem and the copy stay unchanged, so the user can correct and
            // retry.
            this.toastService.ShowError(
                "The solution could not be saved. Check the configuration and try again.");
            return;
        }

        SaveSolution?.Invoke(originalSolution);
        // The saved copy becomes the card's item until the parent passes a new one.
        SolutionItem = originalSolution;

        // May yield null when no runtime solution has this ID; that value is still handed to
        // AddPendingSolution.
        var actualSolutionItem = Pelvevan.Application.PelvevanApplication.Instance.Solutions.FirstOrDefault(x => x.Configuration.ID == this.originalSolution.SolutionID);
        this.appState.AddPendingSolution(actualSolutionItem);

        // reset viewmodel
        this.appState.InvokeSuccessNotification("Property Changes applied!");
        // Matching loadedSolutionItem to the saved object keeps the next OnParametersSet from
        // treating it as new, and ResetEditModel then takes a fresh copy so later edits do not
        // alter the saved one.
        this.loadedSolutionItem = SolutionItem;
        ResetEditModel();
    }

    private void Discard()
    {
        ResetEditModel();
        this.StateHasChanged();
    }

    private void ResetEditModel()
    {
        if (this.originalSolution?.ChangeTracker != null)
        {
            this.originalSolution.ChangeTracker.Changed -= ModelChanged;
        }

        // A JSON round trip gives a deep copy, so nested authorization profiles are not shared
        // with SolutionItem; members Newtonsoft does not serialize are not carried over.
        var serialized = JsonConvert.SerializeObject(SolutionItem);
        this.originalSolution = JsonConvert.DeserializeObject<SASolutionEditModel>(serialized);
        this.originalSolution.Authorizations ??= new SolutionAuthorizations();

        // Null sub-settings are filled so the editor can bind to each profile's nested fields.
        foreach (var profile in this.originalSolution.Authorizations.Profiles)
        {
            profile.OAuth2 ??= new OAuth2AuthorizationSettings();
            profile.ApiKey ??= new ApiKeyAuthorizationSettings();
            profile.Test ??= new AuthorizationTestSettings();
            profile.AppCredentials ??= new AuthorizationCredentials();
        }

        this.originalSolution.AttachTracker(new ChangeTracker(), true);
        this.originalSolution.ChangeTracker.Changed += ModelChanged;
        this.authorizationErrors.Clear();
    }

    private void ModelChanged()
    {
        // Changed may be raised outside the renderer's context, so the re-render is marshalled
        // through InvokeAsync.
        this.InvokeAsync(this.StateHasChanged);
    }

    private async Task UploaderChange(UploadChangeEventArgs args)
    {
        var file = args.Files.FirstOrDefault();
        if (file != null)
        {
            // Combining with the solution name can leave the content folder, for example a name of
            // "../x", which IsWithinDirectory rejects.
            var contentRoot = Path.GetFullPath(Path.Combine(this.host.WebRootPath, "content"));
            var directoryPath = Path.GetFullPath(Path.Combine(contentRoot, this.originalSolution.Name));
            if (!IsWithinDirectory(contentRoot, directoryPath))
            {
                this.toastService.ShowError("The solution name cannot be used as a content folder.");
                return;
            }

            if (Directory.Exists(directoryPath) == false)
            {
                Directory.CreateDirectory(directoryPath);
                Console.WriteLine($"Directory created for " + this.originalSolution.Name + ".");
            }

            var originalName = HttpUtility.UrlPathEncode(file.FileInfo.Name);
            // Sanitize the file name to remove invalid characters
            originalName = new Regex("[<%>:\"/\\|?*]").Replace(originalName, "_");
            var fullPath = Path.GetFullPath(Path.Combine(directoryPath, originalName));
            // The resolved file must sit directly in the solution folder, not in a subfolder or
            // outside it.
            if (!string.Equals(Path.GetDirectoryName(fullPath), directoryPath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar), StringComparison.Ordinal))
            {
                this.toastService.ShowError("The file name cannot be used for the portal logo.");
                return;
            }

            // FileMode.Create overwrites an existing file of the same name.
            using (FileStream fillStream = new FileStream(fullPath, FileMode.Create, FileAccess.Write))
            {
                try
                {
                    // PortalLogo is set before copying, so it keeps the new path even when the
                    // copy below fails.
                    this.originalSolution.PortalLogo = $@"content/{this.originalSolution.Name}/{originalName}";
                    // long.MaxValue lifts the stream's default size limit, so any upload size is
                    // accepted.
                    await file.File.OpenReadStream(long.MaxValue).CopyToAsync(fillStream);
                }
                catch (UnauthorizedAccessException ex)
                {
                    this.toastService.ShowError($"Unauthorized not found: {ex.Message}");
                    Console.WriteLine($"Unauthorized access: {ex.Message}");
                }
                catch (IOException ex)
                {
                    this.toastService.ShowError($"IO exception occurred: {ex.Message}");
                    Console.WriteLine($"IO exception occurred: {ex.Message}");
                }
                catch (NotSupportedException ex)
                {
                    this.toastService.ShowError($"Operation not supported: {ex.Message}");
                    Console.WriteLine($"Operation not supported: {ex.Message}");
                }
            }

            await this.InvokeAsync(StateHasChanged);
        }
    }

    private static bool IsWithinDirectory(string basePath, string path)
    {
        var relative = Path.GetRelativePath(basePath, path);
        // A rooted result means a different root such as another drive; a leading ".." segment
        // means the path climbs above basePath.
        return !Path.IsPathRooted(relative)
            && relative != ".."
            && !relative.StartsWith(".." + Path.DirectorySeparatorChar, StringComparison.Ordinal)
            && !relative.StartsWith(".." + Path.AltDirectorySeparatorChar, StringComparison.Ordinal);
    }

    public void Dispose()
    {
        // Detaches the handler so the tracker does not call StateHasChanged on a disposed
        // component.
        if (this.originalSolution?.ChangeTracker != null)
        {
            this.originalSolution.ChangeTracker.Changed -= ModelChanged;
        }
    }

    #endregion
}
