// Stand-in for Syncfusion Blazor's SfDialogProvider (Syncfusion.Blazor.Popups), made for this project.
// Renders the dialogs that SfDialogService opens, one at a time in the order they were asked for.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Syncfusion.Blazor.Popups;

public class SfDialogProvider : ComponentBase, IDisposable
{
    private readonly Queue<Request> pending = new();

    [Inject] private SfDialogService DialogService { get; set; }

    protected override void OnInitialized() => DialogService.Attach(this);

    internal Task<bool> ConfirmAsync(string content, string title, DialogOptions options)
    {
        var request = new Request(content, title, options);
        _ = InvokeAsync(() =>
        {
            pending.Enqueue(request);
            StateHasChanged();
        });
        return request.Answer.Task;
    }

    private void Answer(Request request, bool value)
    {
        if (!request.Answer.TrySetResult(value))
        {
            return;
        }
        if (pending.Count > 0 && ReferenceEquals(pending.Peek(), request))
        {
            pending.Dequeue();
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (pending.Count == 0)
        {
            return;
        }
        var request = pending.Peek();
        builder.OpenComponent<SfDialog>(0);
        builder.SetKey(request);
        builder.AddComponentParameter(1, "Visible", true);
        builder.AddComponentParameter(2, "IsModal", true);
        builder.AddComponentParameter(3, "ShowCloseIcon", true);
        builder.AddComponentParameter(4, "Width", "400px");
        builder.AddComponentParameter(5, "Header", request.Title);
        builder.AddComponentParameter(6, "ChildContent", (RenderFragment)(dialog =>
        {
            dialog.OpenComponent<DialogEvents>(0);
            dialog.AddComponentParameter(1, "OnClose", EventCallback.Factory.Create<BeforeCloseEventArgs>(this, () => Answer(request, false)));
            dialog.CloseComponent();

            dialog.OpenComponent<DialogTemplates>(2);
            dialog.AddComponentParameter(3, "Content", (RenderFragment)(text => text.AddContent(0, request.Content)));
            dialog.CloseComponent();

            dialog.OpenComponent<DialogButtons>(4);
            dialog.AddComponentParameter(5, "ChildContent", (RenderFragment)(buttons =>
            {
                buttons.OpenComponent<DialogButton>(0);
                buttons.AddComponentParameter(1, "IsPrimary", true);
                buttons.AddComponentParameter(2, "Content", request.Options?.PrimaryButtonOptions?.Content ?? "OK");
                buttons.AddComponentParameter(3, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Answer(request, true)));
                buttons.CloseComponent();

                buttons.OpenComponent<DialogButton>(4);
                buttons.AddComponentParameter(5, "Content", request.Options?.CancelButtonOptions?.Content ?? "Cancel");
                buttons.AddComponentParameter(6, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Answer(request, false)));
                buttons.CloseComponent();
            }));
            dialog.CloseComponent();
        }));
        builder.CloseComponent();
    }

    public void Dispose()
    {
        DialogService.Detach(this);
        // Dialogs still waiting when the layout goes away count as cancelled.
        foreach (var request in pending)
        {
            request.Answer.TrySetResult(false);
        }
        pending.Clear();
    }

    private sealed class Request(string content, string title, DialogOptions options)
    {
        public string Content { get; } = content;
        public string Title { get; } = title;
        public DialogOptions Options { get; } = options;
        public TaskCompletionSource<bool> Answer { get; } = new(TaskCreationOptions.RunContinuationsAsynchronously);
    }
}
