namespace Pelvevan.Core
{
    /// <summary>
    /// One error reported by a platform call: the message shown to the user.
    /// </summary>
    public class Error
    {
        public Error()
        {
        }

        public Error(string message)
        {
            Message = message;
        }

        public string Message { get; set; }

        /// <summary>The kind of error; <see cref="Core.ErrorType.Error"/> unless set.</summary>
        public ErrorType ErrorType { get; set; } = ErrorType.Error;

        public override string ToString() => Message;
    }
}
