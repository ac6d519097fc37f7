using Microsoft.AspNetCore.Components;
using Pelvevan.Models.EditModel.Controller;

namespace Pelvevan.Blazor.Editor.Components.Solution.Controllers
{
    /// <summary>
    /// The edit area of one business controller: its sub controllers, extended methods and
    /// linked lists, one tab each, the code generator of its model and repository, and the extraction
    /// of a basic copy of it. The open tab follows the page address
    /// (/Editor/{solution}/BusinessControllers/{controller}/{tab}).
    /// </summary>
    public partial class ControllersComponent : PelvevanSolutionComponentBase
    {
        private static readonly Dictionary<string, string> Tabs = new()
        {
            ["SubController"] = "Sub controllers",
            ["ExtendedMethods"] = "Extended methods",
            ["LinkedLists"] = "Linked lists",
            ["CodeGenerator"] = "Code generator",
            ["ExtractBasic"] = "Extract basic"
        };

        [Inject] private NavigationManager navigationManager { get; set; } = null!;

        [Parameter] public BusinessControllerEditModel SBC { get; set; }

        [Parameter] public string SelectedTab { get; set; }

        [Parameter] public string Uri { get; set; }

        /// <summary>Names of the controllers' models (and "DataTable"), for the code generator tabs.</summary>
        [Parameter] public List<string> SBCStringList { get; set; }

        private string CurrentTab => SelectedTab != null && Tabs.ContainsKey(SelectedTab) ? SelectedTab : "SubController";

        private void OpenTab(string tab)
        {
            SelectedTab = tab;
            navigationManager.NavigateTo($"/Editor/{Solution.Configuration.ID}/BusinessControllers/{SBC.Name}/{tab}");
        }
    }
}
