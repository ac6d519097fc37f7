using Blazored.Toast;
using Blazored.Toast.Configuration;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Application;
using Pelvevan.Blazor.Components.User;

namespace Pelvevan.Blazor.Components.Shared;

/// <summary>
/// The platform's page shell: a top bar with the application's name and the user menu, the page,
/// the toasts and the outgoing-authorization panel.
/// </summary>
public class PelvevanMainLayout : LayoutComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "pelvevan-main-layout d-flex flex-column min-vh-100");

        builder.OpenElement(2, "header");
        builder.AddAttribute(3, "class", "pelvevan-top-bar d-flex align-items-center justify-content-between px-3 py-2 border-bottom");
        builder.OpenElement(4, "span");
        builder.AddAttribute(5, "class", "pelvevan-application-name fw-bold");
        // Falls back to "Pelvevan" while no application or configuration is loaded.
        builder.AddContent(6, PelvevanApplication.Instance?.Configuration?.Name ?? "Pelvevan");
        builder.CloseElement();
        // ShowUserMenu turns the user's name into a menu with the theme choice.
        builder.OpenComponent<LogOut>(7);
        builder.AddComponentParameter(8, nameof(LogOut.ShowUserMenu), true);
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(9, "main");
        builder.AddAttribute(10, "class", "flex-grow-1");
        builder.OpenElement(11, "article");
        builder.AddAttribute(12, "class", "h-100");
        builder.AddContent(13, Body);
        builder.CloseElement();
        builder.CloseElement();

        // One panel in the layout serves every page; its fixed position puts it in the corner
        // wherever it sits in the markup.
        builder.OpenComponent<OutgoingAuthorizationPanel>(14);
        builder.CloseComponent();

        // At most five toasts show at once.
        builder.OpenComponent<BlazoredToasts>(15);
        builder.AddComponentParameter(16, "Position", ToastPosition.BottomRight);
        builder.AddComponentParameter(17, "MaxToastCount", 5);
        builder.CloseComponent();

        builder.CloseElement();
    }
}
