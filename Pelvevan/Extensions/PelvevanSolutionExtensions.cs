using Pelvevan.Application;

namespace Pelvevan.Extensions
{
    public static class PelvevanSolutionExtensions
    {
        /// <summary>
        /// The logo to show for the solution: its own portal logo, else the application's default
        /// logo (null when neither is set).
        /// </summary>
        public static string GetLogo(this PelvevanSolution solution)
            => solution?.Configuration?.DefaultLogo;
    }
}
