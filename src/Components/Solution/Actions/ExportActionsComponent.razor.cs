/*
 * Lets the user pick actions from the solution configuration and download them as one ".sab" file
 * in a two-page modal dialog. The first page shows the action list in a selection table; "Next"
 * runs PreSave, which also selects the target of the first method-caller action found under each
 * selected action. The second page asks for a file name; "Save" serializes the selected actions
 * through the template service and starts a browser download through a JavaScript function. The
 * dialog's visibility, the current page, the file name and the selection models are fields that
 * persist across renders.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using Newtonsoft.Json;
using Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionServices;
using Pelvevan.Blazor.Editor.Models;
using Pelvevan.Models;
using Pelvevan.Models.Actions;
using Syncfusion.Blazor.Popups;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions
{
    /// <summary>
    /// The render tree is built by hand. Blazor diffs on the fixed sequence numbers, so each call
    /// site keeps the same number on every render, even inside the branches.
    /// </summary>
    public class ExportFilesComponent : PelvevanSolutionComponentBase
    {
        [Parameter]
        [CascadingParameter(Name = "SolutionConfigurations")]
        public SolutionConfigurations SolutionConfigurations { get; set; }
        [Inject]
        private IActionTemplateService actionTemplateService { get; set; } = null!;
        [Inject]
        private Blazored.Toast.Services.IToastService toastService { get; set; } = null!;
        [Inject]
        private IJSRuntime jsRuntime { get; set; } = null!;
        [Parameter]
        public List<string> MainActionTypeList { get; set; } = null!;
        /// <summary>
        /// Bound two-way to the dialog's Visible; the Export button sets it to true.
        /// </summary>
        private bool expPopup = false;
        /// <summary>
        /// Page 1 selects actions and page 2 asks for the file name. Only PreSave and the Previous
        /// button change it.
        /// </summary>
        private int dialogPage = 1;
        /// <summary>
        /// Typed file name. It is cleared only after a download reports success.
        /// </summary>
        private string expFileName = "";
        /// <summary>
        /// One selection model per top-level action. The same list instance is passed to the
        /// selection table, which can flip IsSelected on these models.
        /// </summary>
        private List<ActionModel> allActionModels = new List<ActionModel>();
        private List<IAction> exportList = new List<IAction>();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "button");
            builder.AddAttribute(1, "class", "btn btn-primary");
            // Opening only sets the flag. The dialog shows whichever page dialogPage already
            // holds.
            builder.AddAttribute(2, "onclick", EventCallback.Factory.Create(this, () => expPopup = true));
            builder.AddContent(3, "Export");
            builder.CloseElement();

            builder.OpenComponent<SfDialog>(4);
            builder.AddAttribute(5, "CloseOnEscape", true);
            builder.AddAttribute(6, "IsModal", true);
            builder.AddAttribute(7, "ShowCloseIcon", true);
            builder.AddAttribute(8, "Width", "1000px");
            builder.AddAttribute(9, "Visible", expPopup);
            // Keeps expPopup in step when the dialog closes itself, such as by Escape or the close
            // icon.
            builder.AddAttribute(10, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => expPopup = value));
            builder.AddAttribute(11, "ChildContent", (RenderFragment)(dialog =>
            {
                dialog.OpenComponent<DialogTemplates>(12);
                dialog.AddAttribute(13, "Header", (RenderFragment)(header =>
                {
                    // Any page other than 1 or 2 renders an empty header and only the outer
                    // container div in the content.
                    if (dialogPage == 1)
                    {
                        header.AddMarkupContent(14, "<div class><div>Select Export items</div></div>");
                    }
                    else if (dialogPage == 2)
                    {
                        header.AddMarkupContent(15, "<div>File Information</div>");
                    }
                }));
                dialog.AddAttribute(16, "Content", (RenderFragment)(content =>
                {
                    content.OpenElement(17, "div");
                    content.AddAttribute(18, "class", "export-popup-container");
                    if (dialogPage == 1)
                    {
                        content.OpenComponent<ActionSelectionTableComponent>(19);
                        content.AddAttribute(20, "MainActionTypeList", MainActionTypeList);
                        // Passing the live list lets selections made in the table reach PreSave
                        // and SaveExport without a callback.
                        content.AddAttribute(21, "AllActionModels", allActionModels);
                        content.CloseComponent();

                        content.OpenElement(22, "div");
                        content.AddAttribute(23, "class", "button-container");
                        content.OpenElement(24, "button");
                        content.AddAttribute(25, "class", "btn btn-primary ms-auto");
                        content.AddAttribute(26, "onclick", EventCallback.Factory.Create(this, PreSave));
                        content.AddContent(27, "Next");
                        content.CloseElement();
                        content.OpenElement(28, "button");
                        content.AddAttribute(29, "class", "btn btn-warning ms-1");
                        content.AddAttribute(30, "onclick", EventCallback.Factory.Create(this, CancelExport));
                        content.AddContent(31, "Cancel");
                        content.CloseElement();
                        content.CloseElement();
                    }
                    else if (dialogPage == 2)
                    {
                        content.OpenElement(32, "div");
                        content.AddAttribute(33, "class", "d-flex");
                        content.AddMarkupContent(34, "<div style=\"width:15%\">File Name :</div>");
                        content.OpenElement(35, "div");
                        content.AddAttribute(36, "style", "width:85%");
                        content.OpenComponent<Syncfusion.Blazor.Inputs.SfTextBox>(37);
                        content.AddAttribute(38, "Value", expFileName);
                        content.AddAttribute(39, "ValueChanged", EventCallback.Factory.Create<string>(this, value => expFileName = value));
                        // SfTextBox uses ValueExpression to identify the bound field.
                        content.AddAttribute(40, "ValueExpression", (System.Linq.Expressions.Expression<Func<string>>)(() => expFileName));
                        content.CloseComponent();
                        content.CloseElement();
                        content.CloseElement();

                        content.OpenElement(41, "div");
                        content.AddAttribute(42, "class", "button-container");
                        content.OpenElement(43, "button");
                        content.AddAttribute(44, "class", "btn btn-primary ms-auto");
                        content.AddAttribute(45, "onclick", EventCallback.Factory.Create(this, SaveExport));
                        content.AddContent(46, "Save");
                        content.CloseElement();
                        content.OpenElement(47, "button");
                        content.AddAttribute(48, "class", "btn btn-warning ms-1");
                        // Going back keeps both the selections and the typed file name.
                        content.AddAttribute(49, "onclick", EventCallback.Factory.Create(this, () => dialogPage = 1));
                        content.AddContent(50, "Previous");
                        content.CloseElement();
                        content.CloseElement();
                    }
                    content.CloseElement();
                }));
                dialog.CloseComponent();

                dialog.OpenComponent<DialogEvents>(51);
                // Runs the same close logic as the Cancel button whenever the dialog closes.
                dialog.AddAttribute(52, "OnClose", EventCallback.Factory.Create<Syncfusion.Blazor.Popups.BeforeCloseEventArgs>(this, CancelExport));
                dialog.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds the selection list only once, when a configuration is present and the list is
        /// empty. Later parameter updates therefore keep the user's selections. With zero actions
        /// the list stays empty and is rebuilt on each update.
        /// </summary>
        protected override void OnParametersSet()
        {
            if (SolutionConfigurations != null)
            {
                if (allActionModels == null || allActionModels.Count == 0)
                {
                    FillAllActionModel();
                }
            }
        }
        /// <summary>
        /// Wraps every configured action, in order, as an unselected model.
        /// </summary>
        private void FillAllActionModel()
        {
            allActionModels = new List<ActionModel>();
            foreach (IAction action in SolutionConfigurations.Actions)
            {
                allActionModels.Add(new ActionModel() { Action = action, IsSelected = false });
            }
        }
        /// <summary>
        /// Runs when moving to page 2 and adds related actions to the selection. A model selected
        /// here that comes later in allActionModels is visited later in the same loop, so its own
        /// method caller is followed too. One that comes earlier is not revisited.
        /// </summary>
        private void PreSave()
        {
            List<IAction> allActionList = new List<IAction>();
            foreach (ActionModel actionModel in allActionModels)
            {
                if (actionModel.IsSelected)
                {
                    allActionList = actionModel.Action.GetAllChildActions();
                    // Only the first MethodCallerAction in the returned list is followed. Any
                    // others are not looked at.
                    var methodCallerAction = allActionList.FirstOrDefault(a => a is MethodCallerAction) as MethodCallerAction;
                    if (methodCallerAction != null)
                    {
                        // If no listed action has the matching ActionId, mc is null and nothing
                        // is selected.
                        var mc = allActionModels.FirstOrDefault(am => am.Action.ActionId == methodCallerAction.MethodId);
                        if (mc != null)
                        {
                            mc.IsSelected = true;
                        }
                    }
                }
            }
            // Page 2 is shown whether or not anything is selected.
            dialogPage = 2;
        }
        /// <summary>
        /// Collects the selected actions in list order, turns them into bytes through the template
        /// service, and asks the browser to download them. The local list is separate from the
        /// exportList field.
        /// </summary>
        private async Task SaveExport()
        {
            List<IAction> exportList = new List<IAction>();
            foreach (ActionModel actionModel in allActionModels)
            {
                if (actionModel.IsSelected)
                {
                    exportList.Add(actionModel.Action);
                }
            }
            byte[] bytes = await actionTemplateService.ConvertToJsonListData(exportList);
            // The ".sab" extension is added only when it is missing: "report" becomes
            // "report.sab", and "report.sab" stays the same. The check is case-sensitive, so
            // "report.SAB" becomes "report.SAB.sab".
            string fileName = expFileName.EndsWith(".sab") ? expFileName : expFileName + ".sab";
            // call JavaScript function to download the file ! 
            bool result = await jsRuntime.InvokeAsync<bool>("downloadFromByteArray", new
            {
                bytes = bytes,
                fileName = fileName
            });
            // The JavaScript call returns a bool. On false, the dialog stays open with the name
            // and selections unchanged, and no message is shown.
            if (result)
            {
                expFileName = "";
                toastService.ShowSuccess($"Actions Exported successfuly");
                CancelExport();
            }
        }
        /// <summary>
        /// Hides the dialog but leaves dialogPage as it is, so reopening shows the last page used.
        /// </summary>
        private void CancelExport()
        {
            StateHasChanged();
            expPopup = false;
        }
    }
}
