/*
 * Edits the application-wide configuration object in place. On initialization the page takes the
 * configuration, copies its default logo path and subscribes to its PropertyChanged event so every
 * change re-renders the page. Dispose marks the page as gone and unsubscribes. Adding and removing
 * domain entries changes the configuration's list directly.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Newtonsoft.Json;
using Pelvevan.Blazor.Editor.Components.Shared;
using Pelvevan.Configuration;
using Pelvevan.Models;
using Pelvevan.Services;
using System;

namespace Pelvevan.Blazor.Editor.Components.Pages;

[Layout(typeof(EditorMainLayoutOnlyPartnerAuthentication))]
[Route("/Editor/ApplicationConfiguration")]
public partial class ApplicationConfiguration: IDisposable
{
    private PelvevanApplicationConfiguration Configuration { get; set; }
    private bool disposed = false;

    [Inject]
    private Data.IEditorAppState appState { get; set; }

    public bool BackupBeforeSave = true;

    private string defaultLogoPath = "";

    protected override void OnInitialized()
    {
        Configuration = Application.PelvevanApplication.Instance.Configuration;
        if(Configuration != null && Configuration.DefaultLogo != null)
        {
            defaultLogoPath = Configuration.DefaultLogo;
        }
        Configuration.PropertyChanged += ConfigurationPropertyChanged;
    }

    private void ConfigurationPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
    {
        // Property changes may be raised off the renderer's thread, so InvokeAsync is used to run
        // the refresh on the component's dispatcher.
        InvokeAsync(() =>
        {
            if (! this.disposed) StateHasChanged();
        });
    }

    public void Dispose()
    {
        // The flag is set first so that a refresh already queued by InvokeAsync skips
        // StateHasChanged on the disposed component.
        this.disposed = true;
        if(Configuration != null) this.Configuration.PropertyChanged -= ConfigurationPropertyChanged;
    }

    private void SubmitConfiguration()
    {
    }

    private void RemoveExactOnline(PelvevanApplicationDomainExactOnline ExactOnline)
    {
        this.Configuration.DomainsExactOnline.Remove(ExactOnline);
    }

    private void AddExactOnline()
    {
        this.Configuration.DomainsExactOnline.Add(new PelvevanApplicationDomainExactOnline());
    }

    /// <summary>
    /// Only swipe-triggered tab selections are cancelled, so clicked tabs still switch.
    /// </summary>
    public void DisableSwiping(Syncfusion.Blazor.Navigations.SelectingEventArgs args)
    {
        if (args.IsSwiped) { args.Cancel = true; }
    }
}
