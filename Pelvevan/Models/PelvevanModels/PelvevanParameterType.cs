namespace Pelvevan.Models.PelvevanModels;

/// <summary>Where a parameter's value comes from.</summary>
public enum PelvevanParameterType
{
    /// <summary>A fixed text typed by the user.</summary>
    Static,
    Constant,
    Text,
    /// <summary>A property of the business entity at hand.</summary>
    Property,
    BusinessEntity,
    BusinessEntityList,
    SbelList,
    /// <summary>A variable of the running action flow.</summary>
    ActionVariable,
    IncomingVariables,
    DynamicVariable,
    /// <summary>A value of the signed-in user (id, name, roles ...).</summary>
    Security,
    BasementCall,
}
