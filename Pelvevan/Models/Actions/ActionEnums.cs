namespace Pelvevan.Models.Actions;

/// <summary>How an event action is triggered.</summary>
public enum EventActionType
{
    Create,
    Update,
    Delete,
    API,
}

/// <summary>When a background action runs: once per start or on a schedule.</summary>
public enum BackgroundWorkerType
{
    Startup,
    Scheduled,
}

/// <summary>The unit of a background action's repeat interval (RecurrentValue).</summary>
public enum BackgroundWorkerRecurrentTypes
{
    Minutes,
    Hours,
    Days,
    Weeks,
    Months,
    Years,
}

/// <summary>How a user action runs for the selected items.</summary>
public enum ActionRunType
{
    Single,
    Bulk,
    Background,
}

/// <summary>How a get-entity action finds the entity.</summary>
public enum TargetType
{
    Identifier,
    Constraints,
}

/// <summary>Where a data parser action reads its input.</summary>
public enum DataParserInputTypes
{
    Variable,
    RequestBody,
    File,
    FormFile,
    Regex,
}

public enum WebServiceMethods
{
    GET,
    POST,
    PUT,
    PATCH,
    DELETE,
}

public enum RequestContentType
{
    Json,
    TextJson,
    Xml,
    TextXml,
    FormData,
}

public enum ResponseContentType
{
    Json,
    Xml,
    Text,
    File,
}

/// <summary>What the user chose at a breakpoint while debugging an action flow.</summary>
public enum BreakpointResult
{
    Continue,
    Step,
    StepIn,
    StepOut,
    NextAction,
    Stop,
}
