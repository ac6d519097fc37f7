/*
 * Editor form for one dynamic menu: it lets the user add, clone and rename its items, choose the
 * menu type and save the menu through the OnMenuUpsert callback. The menu's change tracker is
 * subscribed on initialization and released in Dispose, so edits made elsewhere re-render this
 * form. Each parameter set rebuilds the EditContext and its message store. On save, Submit runs
 * that context's validation, and HandleValidationRequested adds errors for names already taken by
 * other menus in the cascaded solution configuration.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using System.Text.RegularExpressions;
using Pelvevan.Blazor.Models;
using Pelvevan.Core;
using Pelvevan.Models.ViewModels;
using Pelvevan.Models.EditModel;
using Pelvevan.Blazor.Components.DynamicMenus.PelvevanDynamicMenu;
using Pelvevan.Blazor.Components.DynamicMenus.PelvevanDynamicAccordion;
using Pelvevan.Models;
using Pelvevan.Models.PelvevanMenus;
using Pelvevan.Blazor.ExtendedServices;

namespace Pelvevan.Blazor.Editor.Components.Solution.Buildings.DynamicMenu;

public partial class DynamicMenuComponent : PelvevanSolutionComponentBase, IDisposable
{
    [CascadingParameter(Name = "SolutionConfigurations")]
    public SolutionConfigurations SolutionConfigurations { get; set; }
    [Parameter] 
    public PelvevanDynamicMenu Menu { get; set; }
    public List<CustomComponentInfo> CustomComponentList { get; set; }
    private PelvevanDynamicMenuComponent preview;
    private PelvevanDynamicMenuAccordionComponent accordionPreviewComp;
    /// <summary>
    /// Display text and value pairs for the type picker; CheckMenuType compares against the value
    /// strings, such as "UserMenu".
    /// </summary>
    private readonly List<PelvevanComboBoxModel> menuTypeList = new List<PelvevanComboBoxModel>() {
        new PelvevanComboBoxModel("Menu Bar","MenuBar"),
        new PelvevanComboBoxModel("Menu Column","MenuColumn"),
        new PelvevanComboBoxModel("Accordion","Accordion"),
        new PelvevanComboBoxModel("User Menu","UserMenu"),
    };
    
    [Parameter] 
    public EventCallback<PelvevanDynamicMenu> OnMenuUpsert { get; set; }
    [Parameter] 
    public EventCallback<PelvevanDynamicMenu> OnDiscard { get; set; }


    private bool toggleOrder = false;
    private bool toggleDelete = false;
    /// <summary>
    /// Submit only saves while this is true; OnKeyDown drops it for 100 ms after Enter, so a submit
    /// fired by that key press is ignored.
    /// </summary>
    private bool prevent = true;
    private bool visibilityBasementCall = false;
    private DynamicMenuItemComponent menuItemComponent;
    /// <summary>
    /// Name the menu had before "User Menu" was chosen, restored when the type changes away again.
    /// </summary>
    private string cacheMenuName = default;
    private bool isInvalid = false;
    private bool collapseAll = false;
    private EditContext editContext;
    private ValidationMessageStore? messageStore;
    private IChangeTracker? tracker;

    /// <summary>
    /// Subscribes only once, at initialization, so a Menu swapped in later through parameters keeps
    /// the first menu's tracker.
    /// </summary>
    protected override void OnInitialized()
    {
        if (Menu != null)
        {
            if (tracker != null)
            {
                tracker.Changed -= OnTrackerChanged;
            }
            tracker = Menu.ChangeTracker;
            tracker.Changed += OnTrackerChanged;
        }
    }

    // The menu's tracker is shared by every circuit: re-render on this component's own dispatcher.
    private void OnTrackerChanged() => InvokeAsync(StateHasChanged);

    /// <summary>
    /// A fresh EditContext is built on every parameter set, so validation messages never carry over
    /// between menus.
    /// </summary>
    protected override void OnParametersSet()
    {
        if (Menu != null)
        {
            editContext = new EditContext(Menu);
            editContext.OnValidationRequested += HandleValidationRequested;
            messageStore = new ValidationMessageStore(editContext);
        }

        // Uses the service's cached component list when it has entries and otherwise asks the
        // service for the embeddable components.
        CustomComponentList ??= new();
        if (this.componentService.AvailableComponents.Count == 0)
        {
            this.CustomComponentList = this.componentService.GetEmbeddableComponents();

        }
        else
        {
            this.CustomComponentList =  this.componentService.AvailableComponents;
        }
    }
    /// <summary>
    /// Searches for a free numbered name: if "New Item" and "New Item1" exist, counter reaches 2
    /// and the result is the item's Name plus "2". The loop runs at most once per existing item.
    /// </summary>
    private string CheckNewItemName(PelvevanMenuItem menuItem)
    {
        var parentName = menuItem.Name;
        if (parentName.Contains("Seperator"))
        {
            parentName = Regex.Replace(parentName, "Seperator", "New Item");
        }

        var counter = 0;
        if (Menu.Items.Any(x => x.Name == parentName))
        {
            var itemCount = Menu.Items.Count;
            while (itemCount > 0)
            {
                counter++;
                if (Menu.Items.Any(x => x.Name == (parentName + counter)) == false) break;
                itemCount--;
            };
            // The counter is appended to menuItem.Name, not to the replaced parentName.
            parentName = $"{menuItem.Name}{counter}";

        }

        return parentName;
    }
    /// <summary>
    /// Refreshes whichever preview component reference is currently bound, bar or accordion.
    /// </summary>
    async Task NotifyPreview()
    {
        if (preview != null)
        {
            await preview.ChangeState();
        }
        if (accordionPreviewComp != null)
        {
            await accordionPreviewComp.ChangeState();
        }
    }

    async Task AddNewItem()
    {
        var newItem = new PelvevanMenuItem();
        newItem.Name = CheckNewItemName(newItem);
        if (newItem.Name.Contains("Seperator"))
        {
            newItem.Name = Regex.Replace(newItem.Name, "Seperator", "New Item");
        }
        this.Menu.Items.Add(newItem);
        return;
    }
    /// <summary>
    /// Clones only after the user confirms, naming the copy "X (Copy)", then "X (Copy)1", "X
    /// (Copy)2" until no item has that name, and inserts it right after the original.
    /// </summary>
    async Task Duplicate(PelvevanMenuItem menuItem)
    {
        bool res = await jsHandler.Confirm("Do you really want to clone this item?");
        if (res)
        {
            var duplicated = menuItem.Clone();
            var name = menuItem.Name + " (Copy)";
            var counter = 0;

            var exists = Menu.Items.Any(x=>x.Name == name);
            if (exists)
            {
                while (Menu.Items.Any(x => x.Name == name))
                {
                    counter++;
                    name = menuItem.Name + " (Copy)" + counter.ToString();
                }
            }
            duplicated.Name = name;
            duplicated.Target = menuItem.Target;
            var index = Menu.Items.IndexOf(menuItem);
            Menu.Items.Insert(index + 1, duplicated);
        }
    }

    async Task Submit(EditContext context)
    {
        if (prevent)
        {
            // Clears messages from the previous attempt before validating, because the store
            // belongs to the current EditContext.
            messageStore?.Clear();
            var state = context.Validate();
            if (state)
            {
                // A new menu gets its Id here, before the upsert callback sees it.
                if (Menu.Id == Guid.Empty) Menu.Id = Guid.NewGuid();
                await OnMenuUpsert.InvokeAsync(Menu);
                userService.GetLoggedInUser().SetNotification(new Core.Notification()
                {
                    TypeOfNotification = INotification.NotificationType.Success,
                    Message = Menu.Name + " has successfully updated.",
                    Title = "Dynamic Menu Updated"
                });
            }
        }
    }
    void HandleValidationRequested(object? sender, ValidationRequestedEventArgs args)
    {
        // Menus are compared by Name but the one being edited is excluded by Id, so saving it
        // again does not flag its own name.
        if (SolutionConfigurations.Building.DynamicMenus.Menus.Any(x=>x.Name == Menu.Name && x.Id != Menu.Id))
        {
            messageStore?.Add(() => Menu.Name, $"Name exists!");
        }

        if (SolutionConfigurations.Building.DynamicMenus.Menus.Any(x => x.Name == "UserMenu" && x.Id != Menu.Id))
        {
            messageStore?.Add(() => Menu.Name, $"You can only add one User Menu!");
        }
    }
    /// <summary>
    /// The delay keeps prevent false long enough for the form submit raised by Enter to run and be
    /// skipped.
    /// </summary>
    async Task OnKeyDown(KeyboardEventArgs args)
    {

        if (args.Key == "Enter")
        {
            prevent = false;
        }
        await Task.Delay(100);
        prevent = true;
    }

    void NavigateToPreview()
    {
        var id = Menu.Id.ToString();
        // Strips the base URI to get the current relative path; "a/b" becomes "/a/b/Preview/{id}".
        var fix = Navigation.Uri.Replace(Navigation.BaseUri, "");
        Navigation.NavigateTo($"/{fix}/Preview/{id}", false, false);
    }

    /// <summary>
    /// Choosing User Menu renames the menu to "User Menu". If another menu already has that name,
    /// the old name is restored, the type falls back to MenuBar and the user gets a warning.
    /// </summary>
    void CheckMenuType(Syncfusion.Blazor.DropDowns.ChangeEventArgs<string, PelvevanComboBoxModel> args)
    {
        if (args.Value == "UserMenu")
        {
            cacheMenuName = this.Menu.Name;
            Menu.Name = "User Menu";
            if (this.SolutionConfigurations.Building.DynamicMenus.Menus.Any(x => x.Name == "User Menu" && x.Id.ToString() != this.Menu.Id.ToString()) && args.Value == "UserMenu")
            {
                this.Menu.Name = cacheMenuName;
                this.Menu.Type = "MenuBar";
                userService.GetLoggedInUser().SetNotification(new Core.Notification()
                {
                    Message = $"You can only add one 'User Menu' item to your dynamic menu list.",
                    Title = "not allowed",
                    TypeOfNotification = INotification.NotificationType.Warning

                });
            }
        }
        else
        {
            // Switching away from User Menu restores the cached name, but only if the user has not
            // renamed the menu since.
            if (cacheMenuName != null && Menu.Name == "User Menu") Menu.Name = cacheMenuName;
        }
    }

    void Discard()
    {
        // The callback's task is not awaited.
        OnDiscard.InvokeAsync(Menu);
    }

    void IDisposable.Dispose()
    {
        // The tracker is shared across circuits, so the handler must be removed or the tracker
        // would keep this disposed component alive and keep calling it.
        if (tracker != null) tracker.Changed -= OnTrackerChanged;
        Menu?.DetachTracker();
    }

}
