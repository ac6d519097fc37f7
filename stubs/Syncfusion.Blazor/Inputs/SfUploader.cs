// Stand-in for Syncfusion Blazor's SfUploader and UploaderEvents (Syncfusion.Blazor.Inputs), made
// for this project: a plain file input (Blazor's InputFile) that checks AllowedExtensions, lists
// the picked files and raises UploaderEvents.ValueChange with them.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;

namespace Syncfusion.Blazor.Inputs;

public class SfUploader : ComponentBase
{
    [Parameter] public bool AllowMultiple { get; set; } = true;
    /// <summary>Comma-separated extensions such as ".jpg, .png"; empty allows every file.</summary>
    [Parameter] public string AllowedExtensions { get; set; }
    [Parameter] public bool ShowFileList { get; set; } = true;
    [Parameter] public RenderFragment ChildContent { get; set; }

    internal UploaderEvents Events { get; set; }
    private readonly List<(string Name, string Status)> fileList = new();

    private string[] Extensions() => (AllowedExtensions ?? "")
        .Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
        .Select(x => x.StartsWith('.') ? x : "." + x).ToArray();

    /// <summary>
    /// Picked files are only checked, listed and handed to UploaderEvents.ValueChange; nothing is
    /// posted anywhere. Syncfusion's uploader can also send files itself to a save URL set in its
    /// AsyncSettings.
    /// </summary>
    private async Task HandleChange(InputFileChangeEventArgs e)
    {
        var picked = AllowMultiple ? e.GetMultipleFiles(int.MaxValue) : new[] { e.File };
        var allowed = Extensions();
        var args = new UploadChangeEventArgs();
        fileList.Clear();
        foreach (var file in picked)
        {
            var ok = allowed.Length == 0 || allowed.Contains(Path.GetExtension(file.Name), StringComparer.OrdinalIgnoreCase);
            fileList.Add((file.Name, ok ? "Ready to upload" : "File type is not allowed"));
            if (ok) args.Files.Add(new UploadFiles { File = file, FileInfo = new UploadFileInfo { Name = file.Name, Type = file.ContentType } });
        }
        if (args.Files.Count > 0 && Events != null) await Events.ValueChange.InvokeAsync(args);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CascadingValue<SfUploader>>(0);
        builder.AddComponentParameter(1, "Value", this);
        builder.AddComponentParameter(2, "IsFixed", true);
        builder.AddComponentParameter(3, "ChildContent", ChildContent);
        builder.CloseComponent();
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "e-upload e-control-wrapper");
        builder.OpenComponent<InputFile>(6);
        builder.AddComponentParameter(7, "OnChange", EventCallback.Factory.Create<InputFileChangeEventArgs>(this, HandleChange));
        builder.AddComponentParameter(8, "AdditionalAttributes", new Dictionary<string, object>
        {
            ["class"] = "e-control e-uploader e-lib",
            ["multiple"] = AllowMultiple,
            ["accept"] = string.Join(",", Extensions())
        });
        builder.CloseComponent();
        if (ShowFileList && fileList.Count > 0)
        {
            builder.OpenElement(9, "ul");
            builder.AddAttribute(10, "class", "e-upload-files");
            foreach (var (name, status) in fileList)
            {
                builder.OpenElement(11, "li");
                builder.AddAttribute(12, "class", "e-upload-file-list");
                builder.OpenElement(13, "span");
                builder.AddAttribute(14, "class", "e-file-name");
                builder.AddContent(15, name);
                builder.CloseElement();
                builder.AddContent(16, " ");
                builder.OpenElement(17, "span");
                builder.AddAttribute(18, "class", "e-file-status");
                builder.AddContent(19, status);
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
        }
        builder.CloseElement();
    }
}

/// <summary>Events of SfUploader, registered with the uploader it sits in.</summary>
public class UploaderEvents : ComponentBase
{
    [CascadingParameter] private SfUploader Parent { get; set; }
    [Parameter] public EventCallback<UploadChangeEventArgs> ValueChange { get; set; }

    protected override void OnInitialized()
    {
        if (Parent != null) Parent.Events = this;
    }
}
