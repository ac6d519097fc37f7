/*
 * Builds the editor for a toast action by writing the render tree by hand. Two cards edit the
 * title and the message as parameters. A third card sets an optional navigation target and picks
 * the toast style. Each optional part of the action (title, message, navigation) is switched
 * between null and a new object by plus and cross buttons, and every render branches on that null
 * check. Parameter editing is passed to ParameterRowComponent inside a cascading value named
 * SuggestionVariables, filled from the action edit service. The navigation dialog is shown while
 * isNavigation is true: EditNaviation sets it and NavigationValidSubmit clears it.
 */
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Pelvevan.Blazor.Editor.Components.General.Navigation;
using Pelvevan.Blazor.Editor.Components.General.ParametersAndConditions;
using Pelvevan.Core;
using Pelvevan.Models.Actions;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Models.Navigation;
using Pelvevan.Models.PelvevanModels;
using Pelvevan.Services.EditorServices;
using System.Collections.Generic;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.ToastActions
{
    /// <summary>
    /// Edits the ToastAction parameter in place, because every button and child component writes
    /// directly to that object or to its members.
    /// </summary>
    public class ToastEditComponent : PelvevanSolutionComponentBase
    {

        /// <summary>
        /// Supplies the suggestion lists that are cascaded to the title and message parameter
        /// editors.
        /// </summary>
        [Inject] IActionEditService actionEditService { get; set; } 
        [Parameter] public ToastAction ToastAction { get; set; }
        [Inject] private IToastService toastService { get; set; }

        /// <summary>
        /// Received from an ancestor as the cascading value named BusinessEntity and passed
        /// unchanged to each ParameterRowComponent.
        /// </summary>
        [CascadingParameter(Name = "BusinessEntity")] public BusinessEntityEditModel BSE { get; set; }

        /// <summary>
        /// Builds the markup directly on the builder. The integer in each call is the sequence
        /// number Blazor uses to match frames between renders, so each call site must keep its own
        /// fixed literal.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "edit-card");
            builder.AddMarkupContent(2, "<div class=\"card-header\"><div><label class=\"d-flex w-100\">Title :</label></div></div>");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "card-element");
            // A null Title means the action has no title. The plus button assigns an empty
            // PelvevanParameter, and because the callback is created with this component as
            // receiver, the component re-renders and shows the else branch with the editor.
            if (ToastAction.Title == null)
            {
                builder.OpenElement(5, "div");
                builder.AddAttribute(6, "class", "button-icon");
                builder.OpenElement(7, "button");
                builder.AddAttribute(8, "class", "btn btn-sm p-0 text-success");
                builder.AddAttribute(9, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ToastAction.Title = new PelvevanParameter()));
                builder.AddMarkupContent(10, "<i class=\"fas fa-plus\"></i>");
                builder.CloseElement();
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(11, "div");
                builder.AddAttribute(12, "class", "button-icon");
                builder.OpenElement(13, "button");
                builder.AddAttribute(14, "class", "btn btn-sm p-0 text-danger");
                // Removes the title by setting it back to null, which also drops the editor on the
                // next render.
                builder.AddAttribute(15, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ToastAction.Title = null));
                builder.AddMarkupContent(16, "<i class=\"fas fa-times\"></i>");
                builder.CloseElement();
                builder.CloseElement();
                // The suggestion list is computed again on each render and cascaded by name, so
                // only descendants that declare a cascading parameter named SuggestionVariables
                // receive it.
                builder.OpenComponent<CascadingValue<List<MonacoSuggestionModel>>>(18);
                builder.AddComponentParameter(19, "Name", "SuggestionVariables");
                // Passes the solution, the action and the single name ToastTitle; the message card
                // passes ToastMessage instead.
                builder.AddComponentParameter(20, "Value", actionEditService.GetSuggestions(Solution, ToastAction, new List<string> { "ToastTitle" }));
                // The child fragment writes through its own builder, content, but keeps unique
                // sequence numbers. The row is value-only, unlabelled and not a constraint, and it
                // edits the Title object directly.
                builder.AddComponentParameter(21, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenElement(22, "table");
                    content.AddAttribute(23, "class", "table table-sm parameter-table");
                    content.AddMarkupContent(24, "<thead><tr><th>Type</th><th>Value</th></tr></thead>");
                    content.OpenElement(25, "tbody");
                    content.OpenComponent<ParameterRowComponent>(26);
                    content.AddComponentParameter(27, "BSE", BSE);
                    content.AddComponentParameter(28, "ValueOnly", true);
                    content.AddComponentParameter(29, "Parameter", ToastAction.Title);
                    content.AddComponentParameter(30, "ShowLabel", false);
                    content.AddComponentParameter(31, "IsConstraint", false);
                    content.CloseComponent();
                    content.CloseElement();
                    content.CloseElement();
                }));
                builder.CloseComponent();
            }
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(33, "div");
            builder.AddAttribute(34, "class", "edit-card");
            builder.AddMarkupContent(35, "<div class=\"card-header\"><div><label class=\"d-flex w-100\">Message :</label></div></div>");
            builder.OpenElement(36, "div");
            builder.AddAttribute(37, "class", "card-element");
            // Unlike the title and the navigation, the message has an add button but no remove
            // button. OnParametersSet also creates an empty Message each time parameters are
            // applied.
            if (ToastAction.Message == null)
            {
                builder.OpenElement(38, "div");
                builder.AddAttribute(39, "class", "button-icon");
                builder.OpenElement(40, "button");
                builder.AddAttribute(41, "class", "btn btn-sm p-0 text-success");
                builder.AddAttribute(42, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ToastAction.Message = new PelvevanParameter()));
                builder.AddMarkupContent(43, "<i class=\"fas fa-plus\"></i>");
                builder.CloseElement();
                builder.CloseElement();
            }
            else
            {
                builder.OpenComponent<CascadingValue<List<MonacoSuggestionModel>>>(44);
                builder.AddComponentParameter(45, "Name", "SuggestionVariables");
                builder.AddComponentParameter(46, "Value", actionEditService.GetSuggestions(Solution, ToastAction, new List<string> { "ToastMessage" }));
                builder.AddComponentParameter(47, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenElement(48, "table");
                    content.AddAttribute(49, "class", "table table-sm parameter-table");
                    content.AddMarkupContent(50, "<thead><tr><th>Type</th><th>Value</th></tr></thead>");
                    content.OpenElement(51, "tbody");
                    content.OpenComponent<ParameterRowComponent>(52);
                    content.AddComponentParameter(53, "BSE", BSE);
                    content.AddComponentParameter(54, "ValueOnly", true);
                    content.AddComponentParameter(55, "Parameter", ToastAction.Message);
                    content.AddComponentParameter(56, "ShowLabel", false);
                    content.AddComponentParameter(57, "IsConstraint", false);
                    content.CloseComponent();
                    content.CloseElement();
                    content.CloseElement();
                }));
                builder.CloseComponent();
            }
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(59, "div");
            builder.AddAttribute(60, "class", "edit-card");
            builder.AddMarkupContent(61, "<div class=\"card-header\"><div><label>Navigation and Toast Style : </label></div></div>");
            builder.OpenElement(62, "div");
            builder.AddAttribute(63, "class", "card-element");
            builder.OpenElement(64, "table");
            builder.AddAttribute(65, "class", "table table-sm");
            builder.OpenElement(66, "tbody");

            builder.OpenElement(67, "tr");
            builder.OpenElement(68, "td");
            builder.AddAttribute(69, "width", "70%");
            builder.AddAttribute(70, "class", "d-flex");
            builder.AddMarkupContent(71, "<strong>Navigation</strong>");
            // Navigation follows the same null toggle: plus assigns a new NewNavigationUrl and the
            // cross in the else branch sets it back to null.
            if (ToastAction.Navigation == null)
            {
                builder.OpenElement(72, "span");
                builder.AddAttribute(73, "class", "ms-auto");
                builder.OpenElement(74, "button");
                builder.AddAttribute(75, "class", "btn btn-sm p-0 text-success");
                builder.AddAttribute(76, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ToastAction.Navigation = new NewNavigationUrl()));
                builder.AddMarkupContent(77, "<i class=\"fas fa-plus\"></i>");
                builder.CloseElement();
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(78, "span");
                builder.AddAttribute(79, "class", "ms-auto");
                builder.OpenElement(80, "button");
                builder.AddAttribute(81, "class", "btn btn-sm p-0 text-danger");
                builder.AddAttribute(82, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ToastAction.Navigation = null));
                builder.AddMarkupContent(83, "<i class=\"fas fa-times\"></i>");
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
            // The Toast Style heading is emitted as raw markup in the same header row as the
            // Navigation cell, so the two columns split 70% and 30%.
            builder.AddMarkupContent(85, "<td width=\"30%\"><strong>Toast Style</strong></td>");
            builder.CloseElement();

            builder.OpenElement(87, "tr");
            builder.OpenElement(88, "td");
            // The navigation cell holds an Edit button, a truncated viewer of the current URL and
            // the NavigationUrlComponent dialog, and stays empty while Navigation is null.
            if (ToastAction.Navigation != null)
            {
                bool hasNavigation = ToastAction.Navigation != null;
                builder.OpenElement(89, "div");
                builder.AddAttribute(90, "class", "d-flex  p-0 m-0");
                builder.OpenElement(91, "button");
                builder.AddAttribute(92, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, EditNaviation));
                builder.AddAttribute(93, "class", "btn btn-primary mr-1");
                builder.AddContent(94, hasNavigation ? "Edit" : "Set");
                builder.CloseElement();
                if (hasNavigation)
                {
                    builder.OpenComponent<NavigationUrlViewer>(95);
                    builder.AddComponentParameter(96, "Navigation", ToastAction.Navigation);
                    builder.AddComponentParameter(97, "Truncate", true);
                    builder.CloseComponent();
                }
                builder.CloseElement();
                // The dialog is visible while isNavigation is true, is titled with the action's
                // Name and edits the same Navigation object the viewer shows.
                builder.OpenComponent<NavigationUrlComponent>(99);
                builder.AddComponentParameter(100, "OnValidSubmit", EventCallback.Factory.Create(this, NavigationValidSubmit));
                builder.AddComponentParameter(101, "ShowDialog", isNavigation);
                builder.AddComponentParameter(102, "Title", ToastAction.Name);
                builder.AddComponentParameter(103, "NavigateUrl", ToastAction.Navigation);
                builder.CloseComponent();
            }
            builder.CloseElement();
            builder.OpenElement(105, "td");
            // The dropdown reports a style name as a string, and SetToasStyle maps that name onto
            // ToastType; no current value is passed to the dropdown here.
            builder.OpenComponent<ToastTypeDropdownComponent>(106);
            builder.AddComponentParameter(107, "OnValueSelect", EventCallback.Factory.Create<string>(this, SetToasStyle));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Runs each time the parent applies parameters. It gives the action a non-null Message so
        /// the message editor appears, while Title stays optional. A null ToastAction is left
        /// alone.
        /// </summary>
        protected override void OnParametersSet()
        {
            if (ToastAction is not null)
            {
                ToastAction.Message ??= new PelvevanParameter();

            }
        }


        #region Toast Style

        /// <summary>
        /// Lower-cases the name, so Success and SUCCESS both give NotificationType.Success. Any
        /// string outside the four cases leaves ToastType unchanged, and a null style throws at
        /// ToLower.
        /// </summary>
        void SetToasStyle(string style)
        {
            switch (style.ToLower())
            {
                case "success":
                    ToastAction.ToastType = INotification.NotificationType.Success;
                    break;
                case "error":
                    ToastAction.ToastType = INotification.NotificationType.Error;
                    break;
                case "warning":
                    ToastAction.ToastType = INotification.NotificationType.Warning;
                    break;
                case "info":
                    ToastAction.ToastType = INotification.NotificationType.Info;
                    break;
            }
        }
        /// <summary>
        /// Shows the message text through the Blazored toast service, using the method that matches
        /// ToastType. A type outside the four cases shows nothing. Reading Message.Value requires a
        /// non-null Message.
        /// </summary>
        void CreateToast()
        {
            switch (ToastAction.ToastType)
            {
                case INotification.NotificationType.Success:
                    toastService.ShowSuccess(ToastAction.Message.Value);
                    break;
                case INotification.NotificationType.Warning:
                    toastService.ShowWarning(ToastAction.Message.Value);
                    break;
                case INotification.NotificationType.Error:
                    toastService.ShowError(ToastAction.Message.Value);
                    break;
                case INotification.NotificationType.Info:
                    toastService.ShowInfo(ToastAction.Message.Value);
                    break;
            }
        }
        #endregion
        #region Navigation




        /// <summary>
        /// Closes the navigation dialog after a valid submit by clearing the flag and asking for a
        /// re-render.
        /// </summary>
        void NavigationValidSubmit()
        {
            isNavigation = false;
            StateHasChanged();
        }
        /// <summary>
        /// Passed to the dialog as ShowDialog on each render.
        /// </summary>
        bool isNavigation = false;
        void EditNaviation()
        {

            // Makes sure a navigation object exists before the dialog opens, then raises the flag;
            // the callback's re-render passes the new flag to the dialog.
            ToastAction.Navigation ??= new NewNavigationUrl();
            isNavigation = true;
        }
        #endregion


    }
}
