using System.Collections.Generic;

namespace Pelvevan.Core
{
    /// <summary>
    /// The errors collected by a platform call or service, in the order they were reported.
    /// </summary>
    public class Errors : List<Error>
    {
        public Errors()
        {
        }

        public Errors(IEnumerable<Error> errors) : base(errors ?? new List<Error>())
        {
        }
    }
}
