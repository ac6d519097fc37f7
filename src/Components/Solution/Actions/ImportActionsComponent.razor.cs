/*
 * Lets the user import actions from ".sab" files found in the Downloads folder under the user
 * profile, through a two-page modal dialog. Clicking Import lists those files. "Next" extracts the
 * JSON from each checked file, converts it to actions, and builds one selection model per distinct
 * ActionId. "Import" passes the chosen actions to the parent through OnImport and then resets the
 * dialog. The folder path, the file list, the extracted JSON, the imported actions and the
 * selection models are fields shared by these steps, which must run in that order.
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
using System.IO;
using System.Linq;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions
{
    /// <summary>
    /// The render tree is built by hand with fixed sequence numbers for Blazor's diffing. The
    /// numbers inside the file loop repeat on each row.
    /// </summary>
    public class ImportFileComponent : PelvevanSolutionComponentBase
    {
        [CascadingParameter(Name = "SolutionConfigurations")]
        public SolutionConfigurations SolutionConfigurations { get; set; }
        [Inject]
        private IActionTemplateService actionTemplateService { get; set; } = null!;

        [Parameter]
        public EventCallback<List<IAction>> OnImport { get; set; }
        [Parameter]
        public List<string> MainActionTypeList { get; set; } = null!;

        private bool impPopup = false;
        /// <summary>
        /// Set in OnParametersSet. GetAllZipFiles and PreImport both depend on it.
        /// </summary>
        private string downloadPath = "";
        private List<FileModel> downloadFiles = new List<FileModel>();
        /// <summary>
        /// Stays null until PreImport runs. Page 2 reads its Count, and only PreImport moves the
        /// dialog to page 2.
        /// </summary>
        private List<IAction> importedActionList;
        /// <summary>
        /// Collects the JSON extracted from every file checked in the current PreImport pass.
        /// </summary>
        private List<string> JsonFiles = new List<string>();
        private int dialogPage = 1;
        /// <summary>
        /// One model per distinct ActionId. The same instance goes to the selection table, which
        /// toggles IsSelected on it.
        /// </summary>
        private List<ActionModel> allActionModels = new List<ActionModel>();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "button");
            builder.AddAttribute(1, "class", "btn btn-primary ms-1 me-1");
            builder.AddAttribute(2, "onclick", EventCallback.Factory.Create(this, ImportClicked));
            builder.AddContent(3, "Import");
            builder.CloseElement();

            builder.OpenComponent<SfDialog>(4);
            builder.AddAttribute(5, "CloseOnEscape", true);
            builder.AddAttribute(6, "IsModal", true);
            builder.AddAttribute(7, "ShowCloseIcon", true);
            builder.AddAttribute(8, "Width", "1000px");
            builder.AddAttribute(9, "Visible", impPopup);
            builder.AddAttribute(10, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => impPopup = value));
            builder.AddAttribute(11, "ChildContent", (RenderFragment)(dialog =>
            {
                dialog.OpenComponent<DialogTemplates>(12);
                dialog.AddAttribute(13, "Header", (RenderFragment)(header =>
                {
                    if (dialogPage == 1)
                    {
                        header.AddMarkupContent(14, "<div class><div>Select Import files</div></div>");
                    }
                    else
                    {
                        header.AddMarkupContent(15, "<div class><div>Select Import Actions</div></div>");
                    }
                }));
                dialog.AddAttribute(16, "Content", (RenderFragment)(content =>
                {
                    content.OpenElement(17, "div");
                    content.AddAttribute(18, "class", "import-container");
                    if (dialogPage == 1)
                    {
                        // With no ".sab" files, the table is left out and only the buttons are
                        // shown.
                        if (downloadFiles.Count > 0)
                        {
                            content.OpenElement(19, "table");
                            content.AddAttribute(20, "class", "table table-hover import-table files");
                            content.AddMarkupContent(21, "<thead><tr class><th></th><th>Select file</th></tr></thead>");
                            content.OpenElement(22, "tbody");
                            foreach (FileModel fileModel in downloadFiles)
                            {
                                content.OpenElement(23, "tr");
                                // A click anywhere on the row toggles the file, in addition to the
                                // checkbox's own binding.
                                content.AddAttribute(24, "onclick", EventCallback.Factory.Create(this, () => fileModel.IsSelected = !fileModel.IsSelected));
                                content.AddAttribute(25, "style", "cursor:pointer");
                                content.OpenElement(26, "td");
                                content.AddAttribute(27, "width", "50px");
                                content.OpenComponent<Syncfusion.Blazor.Buttons.SfCheckBox<bool>>(28);
                                content.AddAttribute(29, "Checked", fileModel.IsSelected);
                                content.AddAttribute(30, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => fileModel.IsSelected = value));
                                content.AddAttribute(31, "CheckedExpression", (System.Linq.Expressions.Expression<Func<bool>>)(() => fileModel.IsSelected));
                                content.CloseComponent();
                                content.CloseElement();
                                content.OpenElement(32, "td");
                                content.AddContent(33, fileModel.FileName);
                                content.CloseElement();
                                content.CloseElement();
                            }
                            content.CloseElement();
                            content.CloseElement();
                        }
                        content.OpenElement(34, "div");
                        content.AddAttribute(35, "class", "button-container");
                        content.OpenElement(36, "button");
                        content.AddAttribute(37, "class", "btn btn-primary ms-auto");
                        content.AddAttribute(38, "onclick", EventCallback.Factory.Create(this, PreImport));
                        content.AddContent(39, "Next");
                        content.CloseElement();
                        content.OpenElement(40, "button");
                        content.AddAttribute(41, "class", "btn btn-warning ms-1");
                        content.AddAttribute(42, "onclick", EventCallback.Factory.Create(this, CancelImport));
                        content.AddContent(43, "Cancel");
                        content.CloseElement();
                        content.CloseElement();
                    }
                    else
                    {
                        // With no imported actions, only the Import and Back buttons are rendered.
                        if (importedActionList.Count > 0)
                        {
                            content.OpenComponent<ActionSelectionTableComponent>(44);
                            content.AddAttribute(45, "AllActionModels", allActionModels);
                            content.AddAttribute(46, "MainActionTypeList", MainActionTypeList);
                            content.CloseComponent();
                        }
                        content.OpenElement(47, "div");
                        content.AddAttribute(48, "class", "button-container");
                        content.OpenElement(49, "button");
                        content.AddAttribute(50, "class", "btn btn-primary ms-auto");
                        content.AddAttribute(51, "onclick", EventCallback.Factory.Create(this, Import));
                        content.AddContent(52, "Import");
                        content.CloseElement();
                        content.OpenElement(53, "button");
                        content.AddAttribute(54, "class", "btn btn-warning ms-1");
                        // Going back keeps the file checkboxes. The next "Next" rebuilds the
                        // imported actions from scratch.
                        content.AddAttribute(55, "onclick", EventCallback.Factory.Create(this, () => dialogPage = 1));
                        content.AddContent(56, "Back");
                        content.CloseElement();
                        content.CloseElement();
                    }
                    content.CloseElement();
                }));
                dialog.CloseComponent();

                dialog.OpenComponent<DialogEvents>(57);
                dialog.AddAttribute(58, "OnClose", EventCallback.Factory.Create<Syncfusion.Blazor.Popups.BeforeCloseEventArgs>(this, CancelImport));
                dialog.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// The file list is rescanned on every click, so files added since the last click appear
        /// and earlier checkbox choices are dropped.
        /// </summary>
        private void ImportClicked()
        {
            GetAllZipFiles();
            impPopup = true;
        }
        /// <summary>
        /// Recomputed on each parameter update. Its value does not depend on any parameter.
        /// </summary>
        protected override void OnParametersSet()
        {
            // The Downloads folder under the user profile.
            downloadPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads");
        }
        /// <summary>
        /// Keeps the first action seen for each ActionId and skips later ones. For example, actions
        /// with ids A, B, A produce two models, A and B.
        /// </summary>
        private void FillAllActionModel()
        {
            allActionModels = new List<ActionModel>();
            // O(n^2) 
            foreach (var action in importedActionList)
            {
                if (!allActionModels.Any(x => x.Action.ActionId == action.ActionId))
                {
                    allActionModels.Add(new ActionModel { Action = action, IsSelected = false });
                }
            }
        }
        private void GetAllZipFiles()
        {
            downloadFiles = new List<FileModel>();
            // Lists only file names, without folders, for top-level "*.sab" files.
            // Directory.GetFiles throws DirectoryNotFoundException if the folder does not exist.
            var localFiles = Directory.GetFiles(downloadPath, "*.sab").Select(Path.GetFileName)!.ToList();
            foreach (var item in localFiles)
            {
                downloadFiles.Add(new FileModel() { FileName = item, IsSelected = false });
            }
        }
        /// <summary>
        /// Runs when moving to page 2 and starts from empty JSON and action lists.
        /// </summary>
        private void PreImport()
        {
            JsonFiles = new List<string>();
            importedActionList = new List<IAction>();
            foreach (FileModel item in downloadFiles)
            {
                if (item.IsSelected)
                {
                    JsonFiles.AddRange(actionTemplateService.ExtractJsonFiles(Path.Combine(downloadPath, item.FileName)));
                    // JsonFiles keeps growing across checked files, so each pass converts every
                    // JSON entry gathered so far. For files F1 and F2, F1's JSON is converted
                    // twice. FillAllActionModel then keeps one model per ActionId.
                    importedActionList.AddRange(actionTemplateService.ConvertJsonFilesToAction(JsonFiles));
                    FillAllActionModel();
                }
            }
            // Page 2 is shown even when no file is checked. In that case the action list is empty.
            dialogPage = 2;
        }
        /// <summary>
        /// Passes the selected actions, in model order, to the parent. The parent gets an empty
        /// list when nothing is selected.
        /// </summary>
        private void Import()
        {
            var importMethodlist = allActionModels.Where(a => a.IsSelected).Select(x => x.Action).ToList();
            if (importMethodlist != null)
            {
                // The returned task is not awaited, so CancelImport runs without waiting for the
                // parent's handler to finish.
                OnImport.InvokeAsync(importMethodlist);
            }

            CancelImport();
        }
        /// <summary>
        /// Hides the dialog and returns it to page 1, unlike the export dialog, which keeps its
        /// page.
        /// </summary>
        private void CancelImport()
        {
            StateHasChanged();
            impPopup = false;
            dialogPage = 1;
        }

        /// <summary>
        /// Row model for one ".sab" file: its name within downloadPath and whether it is checked.
        /// </summary>
        private class FileModel
        {
            public string FileName { get; set; }
            public bool IsSelected { get; set; }
        }
    }
}
