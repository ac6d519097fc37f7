/*
 * Renders one clickable card for a single icon: an icon element styled by the model's Icon value,
 * followed by a span showing its IconName. Clicking anywhere on the card passes the model to the
 * IconSelected callback, so the parent decides what the choice means. While IconViewModel is null
 * nothing is rendered at all, so the card appears only once a parent supplies a model.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using static Pelvevan.Blazor.Editor.Components.General.IconPicker.IconPicker;

namespace Pelvevan.Blazor.Editor.Components.General.IconPicker
{
    public class IconCardComponent : PelvevanSolutionComponentBase
    {
        bool isLoading = true;

        [Parameter] public FaViewModel IconViewModel { get; set; }
        [Parameter] public EventCallback<FaViewModel> IconSelected { get; set; }
        protected override async Task OnParametersSetAsync()
        {
            base.OnParametersSet();
        }
        /// <summary>
        /// Hands the chosen icon to the parent through IconSelected; the task returned by the
        /// callback is not awaited here.
        /// </summary>
        void SelectIcon(FaViewModel icon)
        {
            IconSelected.InvokeAsync(icon);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (IconViewModel != null)
            {
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", "card d-flex justify-content-between icon-card");
                // The lambda reads IconViewModel when the click happens, so it passes the model
                // current at that moment rather than one captured at render time.
                builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SelectIcon(IconViewModel)));

                builder.OpenElement(3, "div");
                builder.AddAttribute(4, "class", "align-self-center h-50 d-flex");
                builder.OpenElement(5, "i");
                // The Icon string is spliced into the class list and also used as id and tooltip;
                // for example an Icon of "fa fa-home" yields the classes "align-self-center fa
                // fa-home fa-2x".
                builder.AddAttribute(6, "class", $"align-self-center {IconViewModel.Icon} fa-2x");
                builder.AddAttribute(7, "id", IconViewModel.Icon);
                builder.CloseElement();
                builder.CloseElement();

                builder.AddMarkupContent(8, "\n        ");

                builder.OpenElement(9, "div");
                builder.AddAttribute(10, "class", "h-50 align-self-center item-name");
                builder.AddAttribute(11, "title", IconViewModel.Icon);
                builder.OpenElement(12, "span");
                builder.AddAttribute(13, "class");
                builder.AddContent(14, IconViewModel.IconName);
                builder.CloseElement();
                builder.CloseElement();

                builder.CloseElement();
            }
        }
    }
}
