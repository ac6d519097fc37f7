/*
 * Offers a discard action for the cascaded copy action; Discard runs the parent-supplied OnDiscard
 * delegate directly and synchronously, so it must be set before Discard is called.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Pelvevan.Models.EditModel.CopyAction;
using Pelvevan.Services.EditorServices;

namespace Pelvevan.Blazor.Editor.Components.Solution.CopyActions
{
    public partial class CopyActionDiscardChangeComponent
    {
        [CascadingParameter(Name = "CopyAction")]
        public CopyActionEditModel CopyAction { get; set; } = null!;
        [Parameter]
        public Action OnDiscard { get; set; } = null!;
        protected override void OnParametersSet()
        {
            
        }
        public void Discard()
        {
            OnDiscard.Invoke();
        }
    }
}
