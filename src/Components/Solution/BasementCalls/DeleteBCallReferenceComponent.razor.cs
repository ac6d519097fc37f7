/*
 * Renders a modal confirmation dialog for deleting one named BasementCall, built by hand with
 * RenderTreeBuilder. The parent supplies the name, the references it found, a loading flag and the
 * callbacks, and this component only chooses what to show and raises those callbacks. The content
 * shows a spinner while loading, a plain confirmation when no references exist, or one block for
 * each referencing controller or entity. The footer offers Clear and Replace with only when
 * references exist, and Delete stays disabled while loading or while any reference remains. The
 * only local state is whether the replace selector is open and the value picked in it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.Spinner;
using Pelvevan.Blazor.Editor.Components.General.BasementCalls;
using Pelvevan.Models.EditModel;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Models.EditModel.Controller;

namespace Pelvevan.Blazor.Editor.Components.Solution.BasementCalls
{
    public class DeleteBCallReferenceComponent : PelvevanSolutionComponentBase
    {
        [Parameter] public string BCallName { get; set; }
        /// <summary>
        /// May mix types, but only BusinessControllerEditModel and BusinessEntityEditModel items
        /// produce output and any other item is skipped. Null and an empty list are treated the
        /// same way.
        /// </summary>
        [Parameter] public List<BaseEditModel> DeleteBCallReferences { get; set; }

        /// <summary>
        /// Takes precedence over the references in the content area and also disables Delete.
        /// </summary>
        [Parameter] public bool IsLoading { get; set; }

        [Parameter] public EventCallback DeleteBCall { get; set; }
        [Parameter] public EventCallback CloseDialog { get; set; }
        [Parameter] public EventCallback ClearBCall { get; set; }
        /// <summary>
        /// Receives the replacement name chosen in the selector, which is still null if nothing was
        /// picked.
        /// </summary>
        [Parameter] public EventCallback<string> ApplyReplaceBCall { get; set; }

        /// <summary>
        /// Switches the footer between the Replace with button and the selector with Apply and
        /// Cancel.
        /// </summary>
        private bool showReplaceBCall = false;
        /// <summary>
        /// Keeps the selector's value across renders. Cancel does not reset it, so reopening the
        /// selector shows the earlier pick.
        /// </summary>
        private string localBCallValue = null;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Returning before anything is opened leaves the dialog out of the tree entirely, so
            // the parent shows or hides it by setting or clearing BCallName.
            if (string.IsNullOrEmpty(BCallName))
                return;

            // Sequence numbers are fixed literals per call site, which the diffing relies on. The
            // same numbers repeat on each pass of the reference loop, which is expected for loops.
            builder.OpenComponent<SfDialog>(0);
            builder.AddComponentParameter(1, "IsModal", true);
            builder.AddComponentParameter(2, "Width", "550px");
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(dialogBuilder =>
            {
                dialogBuilder.OpenComponent<DialogEvents>(4);
                // Closing from the dialog itself goes through the same CloseDialog callback as the
                // footer Cancel button.
                dialogBuilder.AddComponentParameter(5, "OnClose", EventCallback.Factory.Create<BeforeCloseEventArgs>(this, () => CloseDialog.InvokeAsync()));
                dialogBuilder.CloseComponent();
                dialogBuilder.AddMarkupContent(6, "\n        ");
                dialogBuilder.OpenComponent<DialogTemplates>(7);
                dialogBuilder.AddAttribute(8, "Header", (RenderFragment)BuildHeader);
                dialogBuilder.AddAttribute(14, "Content", (RenderFragment)BuildContent);
                dialogBuilder.AddAttribute(53, "FooterTemplate", (RenderFragment)BuildFooter);
                dialogBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void BuildHeader(RenderTreeBuilder builder)
        {
            builder.OpenElement(9, "div");
            builder.AddContent(10, "The ");
            builder.OpenElement(11, "strong");
            builder.AddContent(12, BCallName);
            builder.CloseElement();
            builder.AddContent(13, " BasementCall will remove");
            builder.CloseElement();
        }

        private void BuildContent(RenderTreeBuilder builder)
        {
            // While loading, the references list is ignored entirely and only the spinner is
            // shown.
            if (IsLoading)
            {
                builder.OpenElement(47, "div");
                builder.AddAttribute(48, "class", "position-relative text-nowrap");
                builder.AddAttribute(49, "style", "height: 65px;");
                builder.OpenComponent<SfSpinner>(50);
                builder.AddComponentParameter(51, "Label", "Gathering Information...");
                builder.AddComponentParameter(52, "Visible", true);
                builder.CloseComponent();
                builder.CloseElement();
                return;
            }

            if (DeleteBCallReferences == null || DeleteBCallReferences.Count == 0)
            {
                builder.OpenElement(43, "div");
                builder.AddContent(44, "Found no reference, do you confirm to delete BasementCall ");
                builder.OpenElement(45, "strong");
                builder.AddContent(46, BCallName);
                builder.CloseElement();
                builder.CloseElement();
                return;
            }

            builder.OpenElement(15, "h5");
            builder.AddContent(16, "Found ");
            // Counts every item in the list, including ones that render nothing. For example,
            // three items where one is neither a controller nor an entity give "Found 3" but only
            // two blocks.
            builder.AddContent(17, DeleteBCallReferences.Count);
            builder.AddContent(18, " reference. These references will remove as well.");
            builder.CloseElement();

            foreach (BaseEditModel reference in DeleteBCallReferences)
            {
                var controller = reference as BusinessControllerEditModel;
                // A controller is listed only when ShowController finds an exact match. With
                // BCallName "Audit", "BasementCall:Audit" matches, but "basementcall:Audit" and
                // "BasementCall:Audit2" do not.
                if (controller != null && ShowController(controller))
                {
                    builder.OpenElement(19, "div");
                    builder.AddMarkupContent(20, "\n                                    The Controller ");
                    builder.OpenElement(21, "strong");
                    builder.AddContent(22, controller.Name);
                    builder.CloseElement();
                    builder.AddContent(23, " has reference to ");
                    builder.OpenElement(24, "strong");
                    builder.AddContent(25, BCallName);
                    builder.CloseElement();
                    builder.AddMarkupContent(26, ".\n                                ");
                    builder.CloseElement();

                    if (controller.ExtendedMethods != null && controller.ExtendedMethods.ExtendedMethod != null)
                    {
                        builder.OpenElement(27, "ul");
                        foreach (ExtendedMethod method in controller.ExtendedMethods.ExtendedMethod)
                        {
                            // Uses the same test as ShowController, so a listed controller shows
                            // at least one item here. Keep the two tests identical, or a
                            // controller could appear with an empty list.
                            if (method.Security != null && !string.IsNullOrEmpty(method.Security.Method) && method.Security.Method == "BasementCall:" + BCallName)
                            {
                                builder.OpenElement(28, "li");
                                builder.AddMarkupContent(29, "\n                                                    Found reference in ");
                                builder.OpenElement(30, "strong");
                                builder.AddContent(31, method.Name);
                                builder.CloseElement();
                                builder.AddContent(32, "  ");
                                builder.AddMarkupContent(33, "<span>&#8594;</span> ");
                                builder.AddMarkupContent(34, "<strong> ExtendedMethod</strong>.\n                                                ");
                                builder.CloseElement();
                            }
                        }
                        builder.CloseElement();
                    }
                }

                // Tested independently of the controller cast. An entity block names only the
                // entity and has no per-method detail.
                var entity = reference as BusinessEntityEditModel;
                if (entity != null)
                {
                    builder.OpenElement(35, "div");
                    builder.AddMarkupContent(36, "\n                                    The BusinessEntityEditModel ");
                    builder.OpenElement(37, "strong");
                    builder.AddContent(38, entity.Name);
                    builder.CloseElement();
                    builder.AddContent(39, " has reference to ");
                    builder.OpenElement(40, "strong");
                    builder.AddContent(41, BCallName);
                    builder.CloseElement();
                    builder.AddMarkupContent(42, ".\n                                ");
                    builder.CloseElement();
                }
            }
        }

        private void BuildFooter(RenderTreeBuilder builder)
        {
            // Computed once per footer render. It decides both whether the reference-only buttons
            // appear and whether Delete is disabled.
            bool hasReferences = DeleteBCallReferences != null && DeleteBCallReferences.Count > 0;

            builder.OpenElement(54, "div");
            builder.AddAttribute(55, "class", "d-flex justify-content-between");
            builder.OpenElement(56, "div");
            builder.AddAttribute(57, "class", "d-flex justify-content-between");
            if (hasReferences)
            {
                builder.OpenElement(58, "div");
                builder.AddAttribute(59, "class", "mr-2");
                builder.OpenElement(60, "button");
                builder.AddAttribute(61, "type", "button");
                builder.AddAttribute(62, "class", "btn btn-danger mr-2");
                // Only forwards to the parent, which decides what clearing the references means.
                builder.AddAttribute(63, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ClearBCall.InvokeAsync()));
                builder.AddContent(64, "Clear");
                builder.CloseElement();
                if (!showReplaceBCall)
                {
                    builder.OpenElement(65, "button");
                    builder.AddAttribute(66, "type", "button");
                    builder.AddAttribute(67, "class", "btn btn-outline-dark");
                    // Only flips the local flag. The EventCallback is created with this component
                    // as receiver, so this component is the one notified after the click.
                    builder.AddAttribute(68, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => showReplaceBCall = true));
                    builder.AddContent(69, "Replace with");
                    builder.CloseElement();
                }
                else
                {
                    builder.OpenElement(70, "button");
                    builder.AddAttribute(71, "type", "button");
                    builder.AddAttribute(72, "class", "btn btn-outline-dark");
                    builder.AddAttribute(73, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => showReplaceBCall = false));
                    builder.AddContent(74, "Cancel");
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.AddMarkupContent(75, "\n                            ");
                builder.OpenElement(76, "div");
                builder.AddAttribute(77, "class", "d-flex");
                if (showReplaceBCall)
                {
                    builder.OpenComponent<BasementCallSelector>(78);
                    // Keeps the BasementCall being deleted out of the list of replacement choices.
                    builder.AddComponentParameter(79, "ExcludedBCall", new string[] { BCallName ?? "" });
                    builder.AddComponentParameter(80, "Value", localBCallValue);
                    // A plain Action stores the pick without going through EventCallback dispatch.
                    // The value is read only when Apply is clicked and when the selector is
                    // rebuilt.
                    builder.AddComponentParameter(81, "ValueChanged", new Action<string>(value => localBCallValue = value));
                    builder.CloseComponent();
                    builder.AddMarkupContent(82, "\n                                    ");
                    builder.OpenElement(83, "button");
                    builder.AddAttribute(84, "type", "button");
                    builder.AddAttribute(85, "class", "btn btn-primary ml-2");
                    builder.AddAttribute(86, "style", "max-height:28.6px;");
                    builder.AddAttribute(87, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
                    {
                        // The parent callback is started but not awaited, so the selector closes
                        // at once whatever the parent does with the replacement.
                        ApplyReplaceBCall.InvokeAsync(localBCallValue);
                        showReplaceBCall = false;
                    }));
                    builder.AddContent(88, "Apply");
                    builder.CloseElement();
                }
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.AddMarkupContent(89, "\n                    ");
            builder.OpenElement(90, "div");
            builder.OpenElement(91, "button");
            builder.AddAttribute(92, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => CloseDialog.InvokeAsync()));
            builder.AddAttribute(93, "class", "btn btn-outline-dark mr-2");
            builder.AddAttribute(94, "type", "button");
            builder.AddContent(95, "Cancel");
            builder.CloseElement();
            builder.AddMarkupContent(96, "\n                        ");
            builder.OpenElement(97, "button");
            builder.AddAttribute(98, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteBCall.InvokeAsync()));
            builder.AddAttribute(99, "class", "btn btn-danger");
            builder.AddAttribute(100, "type", "button");
            // Delete is enabled only when loading is finished and the list is null or empty.
            builder.AddAttribute(101, "disabled", IsLoading || hasReferences);
            builder.AddContent(102, "Delete");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Returns true only for a non-null controller with a non-null method collection that
        /// contains at least one method whose Security.Method equals "BasementCall:" plus
        /// BCallName. Any null along the way gives false.
        /// </summary>
        private bool ShowController(BusinessControllerEditModel controllerInUse)
        {
            if (controllerInUse != null)
            {
                if (controllerInUse.ExtendedMethods != null && controllerInUse.ExtendedMethods.ExtendedMethod != null && controllerInUse.ExtendedMethods.ExtendedMethod.Any(x => x.Security != null && !string.IsNullOrEmpty(x.Security.Method) && x.Security.Method == "BasementCall:" + BCallName))
                    return true;
            }

            return false;
        }
    }
}
