namespace Pelvevan.Services;

/// <summary>
/// One condition sent with a lookup: the Where entry it fills (its FieldValue), the value, and
/// the operator.
/// </summary>
public class PelvevanLookUpFilter
{
    public PelvevanLookUpFilter(string fieldValue, string value, string @operator)
    {
        FieldValue = fieldValue;
        Value = value;
        Operator = @operator;
    }

    /// <summary>The FieldValue of the lookup's Where entry this filter fills.</summary>
    public string FieldValue { get; }

    public string Value { get; }

    public string Operator { get; }
}

/// <summary>The conditions sent with a lookup.</summary>
public class PelvevanLookUpFilters : List<PelvevanLookUpFilter>
{
}
