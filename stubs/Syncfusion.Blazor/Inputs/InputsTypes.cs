// Stand-in for Syncfusion Blazor (namespace Syncfusion.Blazor.Inputs), made for this project:
// the enums and event arguments of the input components that the editor uses.
using Microsoft.AspNetCore.Components.Forms;

namespace Syncfusion.Blazor.Inputs;

/// <summary>Type of the text box's input element.</summary>
public enum InputType
{
    Text,
    Password
}

/// <summary>How the placeholder floats above the input (unset: it stays inside as a placeholder).</summary>
public enum FloatLabelType
{
    Always,
    Auto
}

/// <summary>The browser's autocomplete setting of the text box.</summary>
public enum AutoComplete
{
    Off
}

/// <summary>Arguments of SfTextBox.ValueChange: the committed text.</summary>
public class ChangedEventArgs
{
    public string Value { get; set; }
}

/// <summary>Arguments of UploaderEvents.ValueChange: the files the user picked.</summary>
public class UploadChangeEventArgs
{
    public List<UploadFiles> Files { get; set; } = new();
}

/// <summary>One picked file: the browser file and its description.</summary>
public class UploadFiles
{
    public IBrowserFile File { get; set; }
    public UploadFileInfo FileInfo { get; set; }
}

/// <summary>Name and MIME type of a picked file.</summary>
public class UploadFileInfo
{
    public string Name { get; set; }
    public string Type { get; set; }
}
