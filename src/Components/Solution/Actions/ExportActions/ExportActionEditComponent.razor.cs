/*
 * Backs a Blazor editor for an export action: the user picks a folder under the application's Xml
 * directory and a template file inside it, and the action's template parameters are rebuilt from
 * that file. OnParametersSet loads the folder list, the names of incoming variables of two
 * parameter types, and the files of any folder already set. Both selection handlers first call
 * ConvertorParametersCheck, which asks for confirmation when filled-in parameter values would be
 * lost, and they leave the action unchanged if the user declines. CheckFileTypeDropdown separately
 * reports, through inUseVariableMessage, whether any outgoing variable other than ActionName and
 * ActionDescription is used elsewhere.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionServices;
using Pelvevan.Models.Actions;
using Pelvevan.Services.EditorServices;
using Syncfusion.Blazor.DropDowns;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Syncfusion.Blazor.Popups;
using Pelvevan.Application;
using Pelvevan.Models.PelvevanModels;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.ExportActions
{
    public partial class ExportActionEditComponent : PelvevanSolutionComponentBase
    {
        [Parameter] public ExportAction ExportAction { get; set; }

        [Inject] SfDialogService dialogService { get; set; } = null!;
        [Inject] IActionEditService actionEditService { get; set; } = null!;
        [Inject] IActionTemplateService atService { get; set; } = null!;

        private List<string> DirectoryNames = new List<string>();
        /// <summary>
        /// Stays null until a folder is known, either from the action at parameter set or from a
        /// folder selection.
        /// </summary>
        private List<string>? TemplateFiles;
        private string applicationPath;
        /// <summary>
        /// Names of the incoming variables of type PARAMETER_BE, refilled on every parameter set.
        /// </summary>
        private List<string> BeList;
        /// <summary>
        /// Names of the incoming variables of type PARAMETER_SBEL, refilled alongside BeList.
        /// </summary>
        private List<string> SbelList;
        /// <summary>
        /// Empty unless CheckFileTypeDropdown finds a variable in use.
        /// </summary>
        private string inUseVariableMessage = "";

        protected override void OnParametersSet()
        {
            // Rebuilt on each parameter set from the configured path; for example "C:\App" becomes
            // "C:\App\Xml".
            applicationPath = Path.Combine(Pelvevan.Application.PelvevanApplication.Instance.Configuration.ApplicationPath, "Xml");
            BeList = atService.GetIncomingVariableMetasByType(ExportAction, ActionVariableTypes.PARAMETER_BE).Select(p => p.Name).ToList();
            SbelList = atService.GetIncomingVariableMetasByType(ExportAction, ActionVariableTypes.PARAMETER_SBEL).Select(p => p.Name).ToList();
            DirectoryNames = atService.GetDirectories(applicationPath);
            // An action with no folder yet leaves TemplateFiles as it was, so no file list is
            // offered.
            if (!String.IsNullOrEmpty(ExportAction.FolderName))
            {
                TemplateFiles = atService.GetAllFilesName(applicationPath, ExportAction.FolderName);
            }


        }
        private async Task FileTypeChanged(SelectEventArgs<string> args)
        {

            // Choosing the folder that is already selected skips the check and the dialogs
            // entirely.
            if (ExportAction.FolderName != args.ItemData)
            {
                var result = await ConvertorParametersCheck();
                if (!result)
                {
                    // A declined confirmation returns before any field is touched, so the folder,
                    // template and parameters keep their old values.
                    return;
                }
                ExportAction.FolderName = args.ItemData;
                // The old template belongs to the previous folder, so it and its parameters are
                // cleared before the new folder's files load.
                ExportAction.TemplateName = "";
                ExportAction.TemplateParameters = new PelvevanParameters();
                TemplateFiles = new List<string>();
                TemplateFiles = atService.GetAllFilesName(applicationPath, args.ItemData);
                StateHasChanged();
            }
        }
        private async Task TemplateFileChanged(SelectEventArgs<string> args)
        {
            if (ExportAction.TemplateName != args.ItemData)
            {
                var result = await ConvertorParametersCheck();
                if (!result)
                {
                    // Cancelling the event stops the dropdown from showing the rejected template
                    // as selected.
                    args.Cancel = true;
                    return;
                }
                // Outgoing variables from the previous template are dropped; the two action-level
                // entries are kept.
                ExportAction.OutgoingCascadedVariablesMeta.RemoveAll(v => v.LocalName != "ActionName" && v.LocalName != "ActionDescription");
                ExportAction.TemplateName = args.ItemData;
                ExportAction.TemplateParameters = new PelvevanParameters();
                // Each name the template declares becomes a Text parameter with no value, so a
                // fresh template never triggers the confirmation on its own.
                List<string> parameterNames = atService.GetTemplateParameters(applicationPath, ExportAction.FolderName, args.ItemData);
                foreach (var parameter in parameterNames)
                {
                    ExportAction.TemplateParameters.Parameters.Add(new PelvevanParameter
                    {
                        Name = parameter,
                        ParameterType = PelvevanParameterType.Text
                    });

                }
                StateHasChanged();
            }

        }
        /// <summary>
        /// Returns true when the change may go ahead. With at least one outgoing variable besides
        /// the two action-level ones and any parameter holding a value, the user sees two dialogs
        /// in turn and must accept both. With only filled parameters, just the second dialog
        /// appears. With no filled values, it returns true without asking.
        /// </summary>
        private async Task<bool> ConvertorParametersCheck()
        {
            bool result = true;
            IEnumerable<ActionVariableMeta> variableMetaList = ExportAction.OutgoingCascadedVariablesMeta.Where(x => x.LocalName != "ActionName" && x.LocalName != "ActionDescription");
            // Where never yields null, so in practice only the count decides this branch.
            if (variableMetaList is not null && variableMetaList.Count() > 0)
            {
                if (ExportAction.TemplateParameters is not null && ExportAction.TemplateParameters.Parameters.Count > 0)
                {
                    if (ExportAction.TemplateParameters.Parameters.Any(x => !String.IsNullOrEmpty(x.Value)))
                    {
                        result = await dialogService.ConfirmAsync("Changing the template will remove all outgoing variables. Are you sure you want to continue?",
                            "",
                            new DialogOptions
                            {
                                PrimaryButtonOptions = new Syncfusion.Blazor.Popups.DialogButtonOptions { Content = "Ok" },
                                CancelButtonOptions = new Syncfusion.Blazor.Popups.DialogButtonOptions { Content = "Cancel" },
                            });

                        if (!result)
                        {
                            return false;
                        }
                    }
                }

            }
            // This prompt does not depend on outgoing variables; any non-empty parameter value is
            // enough to ask.
            if (ExportAction.TemplateParameters is not null && ExportAction.TemplateParameters.Parameters.Count > 0 && ExportAction.TemplateParameters.Parameters.Any(x => !string.IsNullOrEmpty(x.Value)))
            {
                result = await dialogService.ConfirmAsync("Changing the template or file type will remove existing export variables and reset all export parameters. Are you sure you want to continue?",
                    "",
                    new DialogOptions
                    {
                        PrimaryButtonOptions = new Syncfusion.Blazor.Popups.DialogButtonOptions { Content = "Ok" },
                        CancelButtonOptions = new Syncfusion.Blazor.Popups.DialogButtonOptions { Content = "Cancel" },
                    }
                    );

                if (!result)
                {
                    return false;
                }
            }
            return result;
        }
        /// <summary>
        /// Clears the message first, so a successful check also removes an earlier warning.
        /// </summary>
        private bool CheckFileTypeDropdown()
        {
            inUseVariableMessage = "";
            IEnumerable<ActionVariableMeta> variableMetaList = ExportAction.OutgoingCascadedVariablesMeta.Where(x => x.LocalName != "ActionName" && x.LocalName != "ActionDescription");
            if (variableMetaList != null)
            {
                foreach (var variable in variableMetaList)
                {
                    // A null or empty log is treated as not in use; the first variable with
                    // entries stops the loop and returns false.
                    List<VariableInUseLog> log = ExportAction.VariableIsInUse(variable);
                    if (log != null && log.Count > 0)
                    {
                        inUseVariableMessage = "Template and File Type cannot be changed because export variables are used by following actions.";
                        return false;
                    }

                }
            }
            return true;
        }
    }
}
