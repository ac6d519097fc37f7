namespace Pelvevan.Core
{
    /// <summary>
    /// Outcome of a platform action: the result, the errors that made it fail, a main message for
    /// the user and an optional object the action produced.
    /// </summary>
    public class PelvevanActionResult
    {
        /// <summary>
        /// The callers use several spellings of the same two outcomes; each spelling of success
        /// has the value of SUCCESS and each spelling of failure the value of FAIL, so comparisons
        /// between spellings hold.
        /// </summary>
        public enum PelvevanActionsResults
        {
            SUCCESS = 0,
            Success = SUCCESS,
            success = SUCCESS,
            OK = SUCCESS,
            Ok = SUCCESS,
            Valid = SUCCESS,
            FAIL = 1,
            Fail = FAIL,
            failed = FAIL,
        }

        /// <summary>A successful result without errors.</summary>
        public PelvevanActionResult()
        {
            Result = PelvevanActionsResults.SUCCESS;
            Errors = new Errors();
        }

        public PelvevanActionResult(PelvevanActionsResults result, Errors errors)
            : this(result, errors, null, null)
        {
        }

        public PelvevanActionResult(PelvevanActionsResults result, Errors errors, string mainMessage)
            : this(result, errors, mainMessage, null)
        {
        }

        public PelvevanActionResult(PelvevanActionsResults result, Errors errors, string mainMessage, object resultObject)
        {
            Result = result;
            Errors = errors ?? new Errors();
            MainMessage = mainMessage;
            ResultObject = resultObject;
        }

        public PelvevanActionsResults Result { get; set; }

        public Errors Errors { get; set; }

        public string MainMessage { get; set; }

        public object ResultObject { get; set; }
    }
}
