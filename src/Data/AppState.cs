/*
 * Holds editor-wide state and serves as an event hub. Components subscribe to the events here and
 * raise them through the Invoke methods, because a C# event can only be raised inside its
 * declaring class. It tracks search hits and the names of solutions with unsaved changes. Saving a
 * solution writes its configuration, clears its pending mark, restarts the application and
 * announces a reload. Clone gives edit forms deep copies that carry a fresh change tracker.
 */
using Newtonsoft.Json;
using Pelvevan.Application;
using Pelvevan.Configuration;
using Pelvevan.Core;
using Pelvevan.Extensions;
using Pelvevan.Models.EditModel;
using Pelvevan.Services.EditorServices;
using Syncfusion.Blazor.Navigations;
using System.Text.Json;

namespace Pelvevan.Blazor.Editor.Data;

public class AppState : IEditorAppState
{
    /// <summary>
    /// The same settings are used for both halves of Clone, so serialization and deserialization
    /// agree.
    /// </summary>
    private readonly JsonSerializerSettings jsonSerializerSettings;
    /// <summary>
    /// The subscription is made once per instance; after that, each OnSolutionChanged from the
    /// service marks that solution as pending here, by name.
    /// </summary>
    public AppState(JsonSerializerSettings jsonSerializerSettings, IPelvevanBusinessEntityEditService sbeService)
    {
        this.jsonSerializerSettings = jsonSerializerSettings;
        // The platform's orphan deletion changes the solution's XML, which then waits to be saved.
        sbeService.OnSolutionChanged += AddPendingSolution;
    }
    /// <summary>
    /// Null until the first AddSearchResult call, so readers must allow for null; it holds distinct
    /// ids in the order they were added.
    /// </summary>
    public List<Guid> SearchResultFound { get; set; }

    public void AddSearchResult(Guid id)
    {
        if (this.SearchResultFound == null)
            SearchResultFound = new();

        // Duplicates are skipped, so adding the same id twice leaves a single entry.
        if (!this.SearchResultFound.Any(x => x == id))
            this.SearchResultFound.Add(id);
    }

    public event Action<MenuItem> OnMenuItemClick;
    public event Action<string> OnSuccessNotification;
    public event Action<string> OnErrorNotification;
    public event Action OnProjectUpdate;
    public event Action OnSolutionUpdate;
    public event Action OnApplicationReload;

    public PelvevanApplication AppInstance => PelvevanApplication.Instance;

    public void ClickMenuItem(MenuItem menuItem)
    {
        OnMenuItemClick?.Invoke(menuItem);
    }

    public void SaveApplicationConfiguration(bool saveBackup)
    {
        PelvevanApplication.Instance.SaveConfiguration(saveBackup);
    }


    #region Control Update
    public event Action BSEBaseEntityUpdated;
    public event Action BSEListUpdated;
    public event Action BSEMethodUpdated;
    public event Action BSESecurityUpdated;

    public event Action SBCMethodUpdated;
    public event Action SBCListUpdated;

    public event Action BEPromoted;
    public event Action BSEPromoted;

    public event Action DataTypeChanged;

    public event Action BasementCallChanged;

    #endregion

    #region BusinessGenerator

    public event Action<bool> BListAccordionSelected;

    public event Action<bool> GPropertyTabSelected;

    public event Action<bool> GModelAccordionSelected;
    #endregion


    /// <summary>
    /// None of these flags is read or written by any method in this class; they are plain values
    /// shared by components that hold this instance.
    /// </summary>
    public bool BaseEntityListUpdated { get; set; }
    public bool BusinessEntityListUpdated { get; set; }
    public bool BusinessControllerListUpdated { get; set; }
    public bool LookupListUpdated { get; set; }
    public bool PelvevanBusinessEntityListUpdated { get; set; }
    public event Action OnBusinessDashboardSave;

    public event Action<string> SolutionPended;

    /// <summary>
    /// Entries are solution names, not ids, so two solutions with the same name share one pending
    /// mark.
    /// </summary>
    public List<string> PendingSolutions { get; set; } = new List<string>();
    public void AddPendingSolution(PelvevanSolution solution)
    {
        this.AddPendingSolution(solution.Configuration.Name);
    }

    /// <summary>
    /// Besides returning the answer, it raises SolutionPended with the name whenever the solution
    /// is pending, so calling it notifies subscribers.
    /// </summary>
    public bool IsSolutionPending(string solutionName)
    {
        var exists = this.PendingSolutions.Any(x => x == solutionName);
        if (exists)
            this.SolutionPended?.Invoke(solutionName);
        return exists;
    }

    /// <summary>
    /// OnSolutionUpdate fires only when the name is newly added; adding "Sales" twice raises it
    /// once.
    /// </summary>
    public void AddPendingSolution(string solutionName)
    {
        if (!this.PendingSolutions.Any(x => x == solutionName))
        {
            this.PendingSolutions.Add(solutionName);
            OnSolutionUpdate?.Invoke();
        }
    }

    /// <summary>
    /// Raises no event, unlike adding. List.Remove drops only the first matching name and ignores a
    /// name that is not present.
    /// </summary>
    public void RemovePendingSolution(string solutionName)
    {
        this.PendingSolutions.Remove(solutionName);
    }

    /// <summary>
    /// Finds the loaded solution whose Configuration.ID matches and passes it to the overload
    /// below.
    /// </summary>
    public void SaveSolution(string solutionId)
    {
        var solution = Pelvevan.Application.PelvevanApplication.Instance.Solutions.FirstOrDefault(x => x.Configuration.ID == solutionId);
        SaveSolution(solution);
    }
    /// <summary>
    /// Success is judged by the configuration manager's Errors after the save. On success, the
    /// steps run in order: notify, clear the pending mark, restart the application from the
    /// solution's directory, then InvokeProjectUpdate so listeners reload after the restart. On
    /// failure, each error message goes out as its own error notification, and the solution stays
    /// pending.
    /// </summary>
    public void SaveSolution(PelvevanSolution solution)
    {
        solution.ConfigurationManager.SaveConfiguration();

        if (solution.ConfigurationManager.Errors.Count == 0)
        {
            OnSuccessNotification?.Invoke(solution.Configuration.Name + " is saved successfully!");
            this.RemovePendingSolution(solution.Configuration.Name);
            Pelvevan.Blazor.Startup.RestartPelvevanApplication(solution.Configuration.ApplicationDirectory);
            this.InvokeProjectUpdate();
        }
        else
        {
            foreach (var error in solution.ConfigurationManager.Errors)
            {
                OnErrorNotification?.Invoke(error.Message);
            }
        }
    }

    public void InvokeSuccessNotification(string msg)
    {
        OnSuccessNotification?.Invoke(msg);
    }
    public void InvokeErrorNotification(string msg)
    {
        OnErrorNotification?.Invoke(msg);
    }

    public void InvokeSolutionUpdate()
    {
        OnSolutionUpdate?.Invoke();
    }

    /// <summary>
    /// OnApplicationReload is raised before OnProjectUpdate, so reload handlers run first.
    /// </summary>
    public void InvokeProjectUpdate()
    {
        this.OnApplicationReload?.Invoke();
        OnProjectUpdate?.Invoke();
    }

    public void InvokeListAccordionSelected(bool state)
    {
        this.BListAccordionSelected?.Invoke(state);
    }
    public void InvokeGPropertyTabSelected(bool state)
    {
        this.GPropertyTabSelected?.Invoke(state);
    }
    public void InvokeGModelAccordionSelected(bool state)
    {
        this.GModelAccordionSelected?.Invoke(state);
    }
    public void InvokeBSEMethodUpdated()
    {
        this.BSEMethodUpdated?.Invoke();
    }

    public void InvokeBSESecurityUpdated()
    {
        this.BSESecurityUpdated?.Invoke();
    }

    public void InvokeBSEListUpdated()
    {
        this.BSEListUpdated?.Invoke();
    }

    public void InvokeBSEBaseEntityUpdated()
    {
        this.BSEBaseEntityUpdated?.Invoke();
    }

    public void InvokeSBCMethodUpdated()
    {
        this.SBCMethodUpdated?.Invoke();
    }

    public void InvokeSBCListUpdated()
    {
        this.SBCListUpdated?.Invoke();
    }

    public void InvokeBEPromoted()
    {
        this.BEPromoted?.Invoke();
    }

    public void InvokeBSEPromoted()
    {
        this.BSEPromoted?.Invoke();
    }

    public void InvokeDataTypeChanged()
    {
        this.DataTypeChanged?.Invoke();
    }

    public void InvokeBasementCallChanged()
    {
        this.BasementCallChanged?.Invoke();
    }

    /// <summary>
    /// Deep copy by JSON round trip with the shared settings: only what those settings serialize is
    /// copied. An edit model copy gets a new ChangeTracker attached, so its changes are tracked
    /// apart from the original's.
    /// </summary>
    public T Clone<T>(T obj)
    {
        var inputAsString = Newtonsoft.Json.JsonConvert.SerializeObject(obj, this.jsonSerializerSettings);
        var output = Newtonsoft.Json.JsonConvert.DeserializeObject<T>(inputAsString, this.jsonSerializerSettings);
        if (output is IBaseEditModel castedEditModel)
            castedEditModel.AttachTracker(new ChangeTracker(), true);

        return output;

    }
}
