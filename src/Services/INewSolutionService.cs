/*
 * Declares the contract for creating, configuring, validating and cleaning up a new solution, and
 * for checking name availability.
 */
using Brism;
using Pelvevan.Core;
using Pelvevan.Models;
using Pelvevan.Models.EditModel.Lookup;

namespace Pelvevan.Blazor.Editor.Services
{
    public interface INewSolutionService
    {
        Task<PelvevanActionResult> CreateNewSolution();
        Task<PelvevanActionResult> ConfigureNewSolution(string solutionID);
        Task<PelvevanActionResult> Validate();

        Task<PelvevanActionResult> ValidateSolution();
        Task CleanUpSolution(string solutionName);
        Task DropDatabase(string databaseName, string connectionString);
        public Task CleanUpTestUsers(string keyWord, string connectionString);
        /// <summary>
        /// These availability checks return PelvevanActionResult synchronously, unlike the
        /// Task-returning operations above.
        /// </summary>
        PelvevanActionResult CheckIfUserNameAvailable(string userName, string realm);
        PelvevanActionResult CheckIfRealmAvailable(string realm);
        PelvevanActionResult CheckIfSolutionAvailable(string solutionName);
        Task<PelvevanPackage> GetPelvevanUserManagementDependencies();
        /// <summary>
        /// Both progress delegates have setters, so callers assign their own handlers.
        /// </summary>
        Action OnProgressCompleted { get; set; }
        Action<int, int, string> OnProgress { get; set; }
    }
}
