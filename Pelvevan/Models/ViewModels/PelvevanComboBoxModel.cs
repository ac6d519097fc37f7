namespace Pelvevan.Models.ViewModels;

/// <summary>
/// One entry of a dropdown or combo box: the text shown, the value (also as a string, which the
/// field settings bind), an optional group and extra data the caller attaches.
/// </summary>
public class PelvevanComboBoxModel
{
    public PelvevanComboBoxModel()
    {
    }

    public PelvevanComboBoxModel(string text, string value)
    {
        Text = text;
        Value = value;
        StringValue = value;
    }

    /// <summary>An entry for a number (e.g. a page size); the value is kept as its text.</summary>
    public PelvevanComboBoxModel(string text, int value)
        : this(text, value.ToString(System.Globalization.CultureInfo.InvariantCulture))
    {
    }

    public PelvevanComboBoxModel(string text, string value, string groupBy, Dictionary<string, object> additionalData = null)
        : this(text, value)
    {
        GroupBy = groupBy;
        AdditionalData = additionalData;
    }

    public string Text { get; set; }

    public string Value { get; set; }

    public string StringValue { get; set; }

    public string GroupBy { get; set; }

    /// <summary>The business entity the entry belongs to, when it stands for a property.</summary>
    public string BusinessEntityName { get; set; }

    public Dictionary<string, object> AdditionalData { get; set; } = new();

    /// <summary>
    /// The data types a property can have: the name shown and the value stored in the
    /// property's DataType.
    /// </summary>
    public static List<PelvevanComboBoxModel> GetListOfTypes() => new()
    {
        new PelvevanComboBoxModel("String", "string"),
        new PelvevanComboBoxModel("Integer", "int"),
        new PelvevanComboBoxModel("Float", "float"),
        new PelvevanComboBoxModel("Boolean", "bool"),
        new PelvevanComboBoxModel("Datetime", "datetime"),
        new PelvevanComboBoxModel("Date", "date"),
        new PelvevanComboBoxModel("Time", "time"),
        new PelvevanComboBoxModel("uniqueidentifier", "guid"),
        new PelvevanComboBoxModel("BLOB", "oledbimage"),
    };

    public override string ToString() => Text;
}
