using Pelvevan.Core;
using Pelvevan.Models.Navigation;
using Pelvevan.Models.PelvevanModels;

namespace Pelvevan.Models.Actions;

/// <summary>Shows a toast message, optionally with a link.</summary>
public class ToastAction : BaseAction
{
    public PelvevanParameter Title { get; set; }

    public PelvevanParameter Message { get; set; } = new PelvevanParameter();

    public INotification.NotificationType ToastType { get; set; }

    /// <summary>A plain url the toast links to (older configurations).</summary>
    public string NavigationUrl { get; set; }

    public NewNavigationUrl Navigation { get; set; }
}

/// <summary>Shows an alert the user closes.</summary>
public class AlertAction : BaseAction
{
    public PelvevanParameter Title { get; set; } = new PelvevanParameter();

    public PelvevanParameter Message { get; set; } = new PelvevanParameter();
}

/// <summary>Navigates the user to another screen.</summary>
public class NavigationAction : BaseAction
{
    public NewNavigationUrl Navigation { get; set; }
}

/// <summary>Shows or hides the loading indicator.</summary>
public class LoadingAction : BaseAction
{
    public bool IsLoading { get; set; } = true;

    public PelvevanParameter LoadingText { get; set; } = new PelvevanParameter();
}

/// <summary>Asks the user for values in a form and hands them on as variables.</summary>
public class InputAction : BaseAction
{
    public PelvevanParameter Label { get; set; } = new PelvevanParameter();
}

/// <summary>Sends the browser a file to download.</summary>
public class DownloadAction : BaseAction
{
    public PelvevanParameter FileData { get; set; } = new PelvevanParameter();

    public PelvevanParameter FileName { get; set; } = new PelvevanParameter();
}

/// <summary>Sends an e-mail.</summary>
public class SendMailAction : BaseAction
{
    /// <summary>The recipients (comma-separated).</summary>
    public PelvevanParameter To { get; set; } = new PelvevanParameter();

    public PelvevanParameter Subject { get; set; } = new PelvevanParameter();

    public PelvevanParameter Body { get; set; } = new PelvevanParameter();
}
