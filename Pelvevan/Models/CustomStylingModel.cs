using Newtonsoft.Json;
using Pelvevan.Models.EditModel;

namespace Pelvevan.Models;

/// <summary>
/// A style sheet (or script) of the solution written in the editor, kept in the solution
/// configurations. Changes are recorded by the attached change tracker.
/// </summary>
public class CustomStylingModel : BaseComponentEditModel
{
    private string _id = Guid.NewGuid().ToString();
    private string _name;
    private string _content;
    private string _stylingType = "css";

    public string Id { get => _id; set => SetValue(ref _id, value); }

    public string Name { get => _name; set => SetValue(ref _name, value); }

    /// <summary>The text of the style sheet.</summary>
    public string Content { get => _content; set => SetValue(ref _content, value); }

    /// <summary>The language of <see cref="Content"/> ("css", "scss" ...).</summary>
    public string StylingType { get => _stylingType; set => SetValue(ref _stylingType, value); }

    /// <summary>Whether the styling is ticked in a selection list (export, package); not stored.</summary>
    [JsonIgnore]
    public bool IsSelected { get; set; }

    /// <summary>A copy made through JSON with the given settings; the copy has no change tracker.</summary>
    public CustomStylingModel Clone(JsonSerializerSettings settings) =>
        JsonConvert.DeserializeObject<CustomStylingModel>(JsonConvert.SerializeObject(this, settings), settings);
}
