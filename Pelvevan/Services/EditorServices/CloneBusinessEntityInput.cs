using Pelvevan.Core;

namespace Pelvevan.Services.EditorServices;

/// <summary>What the clone dialog asks for when a business entity is cloned.</summary>
public class CloneBusinessEntityInput
{
    /// <summary>The name of the new business entity.</summary>
    public string BusinessEntityName { get; set; }

    /// <summary>The name shown for the new business entity (its label).</summary>
    public string BusinessEntityUiName { get; set; }

    /// <summary>When set, a business controller is made for the clone as well.</summary>
    public bool IncludeController { get; set; }

    /// <summary>The validation errors of the input; the clone is made only when it is empty.</summary>
    public Errors Errors { get; set; } = new Errors();
}
