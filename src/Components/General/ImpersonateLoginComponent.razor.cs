/*
 * Lets the user pick a name from a fixed, hard-coded list in a dropdown and passes that name to
 * the user service to impersonate it.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Components;
using Pelvevan.Services;
using System.Threading.Tasks;

namespace Pelvevan.Blazor.Editor.Components.General;

public partial class ImpersonateLoginComponent : PelvevanSolutionComponentBase
{
    [Inject]
    IUserService userService { get; set; }

    private string selectedUser { get; set; }

    private List<string> userModels { get; set; } = new List<string>()
    {
        "Admin",
        "Alex",
        "Robin"
    };

    protected override async Task OnParametersSetAsync()
    {
        // Each parameter update queues a re-render through the component's dispatcher.
        await InvokeAsync(StateHasChanged);
    }
    
    private void SelectUser(Syncfusion.Blazor.DropDowns.ChangeEventArgs<string, string> args)
    {
        selectedUser = args.ItemData;
    }

    private void ImpersonateLogin()
    {
        // selectedUser stays null until the dropdown raises a change, so a click before any
        // selection passes null.
        userService.ImpersonateUser(selectedUser);
    }
}
