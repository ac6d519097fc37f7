/*
 * Shows navigation for the cascaded copy action. On each parameter set it looks up the business
 * entity named by the action's Target, and ShowDialog opens the dialog of the child
 * NavigationUrlComponent.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Pelvevan.Blazor.Editor.Components.General.Navigation;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Models.EditModel.CopyAction;
using Pelvevan.Services.EditorServices;
using Syncfusion.Blazor.Inputs;

namespace Pelvevan.Blazor.Editor.Components.Solution.CopyActions
{
    public partial class CopyActionNavigationComponent
    {
        [Inject]
        private IEditorService ES { get; set; } = null!;
        [Inject]
        private IBusinessEntityEditService beService { get; set; } = null!;
        [CascadingParameter(Name = "CopyAction")]
        public CopyActionEditModel CopyAction { get; set; } = null!;
        [CascadingParameter(Name = "BeList")]
        public List<BusinessEntityEditModel> BeList { get; set; } = null!;
        NavigationUrlComponent navComp = null!;
        BusinessEntityEditModel be = null!;

        private void ShowDialog()
        {
            navComp.ShowDialog = true;
        }

        protected override void OnParametersSet()
        {
            if (BeList != null)
            {
                if (!string.IsNullOrEmpty(CopyAction.Target))
                {
                    // Names are compared in lower case, so "Order" matches a Target of "order"; be
                    // becomes null when nothing matches and keeps its old value when BeList is
                    // null or Target is empty.
                    be = BeList.FirstOrDefault(x => x.Name.ToLower() == CopyAction.Target.ToLower());
                    // The re-render is queued through InvokeAsync so the looked-up entity shows
                    // up.
                    InvokeAsync(StateHasChanged);
                }
                
            }

        }
        private void HandleValidSubmit()
        {
            StateHasChanged();
        }
    }
}
