namespace Pelvevan.Core
{
    /// <summary>The kind of an <see cref="Error"/>.</summary>
    public enum ErrorType
    {
        /// <summary>A plain error (the default).</summary>
        Error = 0,
        General,
        Logic,
        Warning,
        Failure,
        Critical,
    }
}
