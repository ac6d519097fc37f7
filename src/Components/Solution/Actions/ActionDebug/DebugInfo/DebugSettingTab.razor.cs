/*
 * Renders the settings panel of the action debug view by choosing one per-type settings component
 * for the current action and handing the action to it. BuildRenderTree runs a chain of type tests
 * in a fixed order, and the first match calls RenderSetting. RenderSetting opens that component
 * and sets one parameter whose name must equal the child's parameter property. Each branch owns a
 * pair of sequence numbers, an even one for the component and the next odd one for its parameter,
 * so no two branches collide in the render tree. An action that matches no test leaves the inner
 * setting div empty.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionDebug.DebugInfo.Setting;
using Pelvevan.Models.Actions;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionDebug.DebugInfo;

public class DebugSettingTab : PelvevanSolutionComponentBase
{
    /// <summary>
    /// The action whose settings are shown; it is read once per render into a local before the type
    /// tests.
    /// </summary>
    [Parameter] public IAction Action { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The outer debug-content div and the inner setting div wrap whichever component is
        // chosen, and both are closed at the end even when no branch matches.
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "debug-content");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "setting");

        var action = Action;
        // Order matters because only the first matching test renders, so a more specific type must
        // be tested before anything else it also matches. For example, a LoopAction that also
        // implements ILoopDependable gets the LoopAction component, since that test comes first. A
        // ConfirmAction is tested ahead of AlertAction, converted to AlertAction, and shown with
        // the alert component under the AlertAction parameter name.
        if (action is UserAction userAction)
            RenderSetting<UserActionSettingDebugInfoComponent>(builder, 4, "UserAction", userAction);
        else if (action is CreateEntityAction createEntityAction)
            RenderSetting<CreateEntityDebugSecurityComponent>(builder, 6, "CreateEntityAction", createEntityAction);
        else if (action is GetEntityAction getEntityAction)
            RenderSetting<GetEntityDebugSettingComponent>(builder, 8, "GetEntityAction", getEntityAction);
        else if (action is GetEntityListAction getEntityListAction)
            RenderSetting<GetEntityListActionDebugSettingComponent>(builder, 10, "GetEntityListAction", getEntityListAction);
        else if (action is UpdateEntityAction updateEntityAction)
            RenderSetting<UpdateEntityActionDebugSettingComponent>(builder, 12, "UpdateEntityAction", updateEntityAction);
        else if (action is UpdateEntityListAction updateEntityListAction)
            RenderSetting<UpdateEntityListActionDebugSettingComponent>(builder, 14, "UpdateEntityListAction", updateEntityListAction);
        else if (action is DeleteEntityAction deleteEntityAction)
            RenderSetting<DeleteEntityActionDebugSettingComponent>(builder, 16, "DeleteEntityAction", deleteEntityAction);
        else if (action is DeleteEntityListAction deleteEntityListAction)
            RenderSetting<DeleteEntityListActionDebugSettingComponent>(builder, 18, "DeleteEntityListAction", deleteEntityListAction);
        else if (action is GetLookupAction getLookupAction)
            RenderSetting<GetLookupActionDebugSettingComponent>(builder, 20, "GetLookupAction", getLookupAction);
        else if (action is LoopAction loopAction)
            RenderSetting<LoopActionsDebugSecurityInfoComponent>(builder, 22, "LoopAction", loopAction);
        else if (action is ILoopDependable loopDependable)
            RenderSetting<LoopDependableDebugSettingComponent>(builder, 24, "LoopDependable", loopDependable);
        else if (action is DelayAction delayAction)
            RenderSetting<DelayActionDebugSettingInfoComponent>(builder, 26, "DelayAction", delayAction);
        else if (action is MethodCallerAction methodCallerAction)
            RenderSetting<MethodCallerActionDebugSettingInfoComponent>(builder, 28, "MethodCallerAction", methodCallerAction);
        else if (action is ToastAction toastAction)
            RenderSetting<ToastActionDebugSettingComponent>(builder, 30, "ToastAction", toastAction);
        else if (action is NavigationAction navigationAction)
            RenderSetting<NavigationActionDebugSettingComponent>(builder, 32, "NavigationAction", navigationAction);
        else if (action is LoadingAction loadingAction)
            RenderSetting<LoadingActionDebugSettingComponent>(builder, 34, "LoadingAction", loadingAction);
        else if (action is InputAction inputAction)
            RenderSetting<InputActionDebugSettingComponent>(builder, 36, "InputAction", inputAction);
        else if (action is ConfirmAction confirmAction)
            RenderSetting<AlertActionDebugSettingComponent>(builder, 38, "AlertAction", (AlertAction)confirmAction);
        else if (action is AlertAction alertAction)
            RenderSetting<AlertActionDebugSettingComponent>(builder, 40, "AlertAction", alertAction);
        else if (action is DataParserAction dataParserAction)
            RenderSetting<DataParserActionDebugSettingComponent>(builder, 42, "DataParserAction", dataParserAction);
        else if (action is SetVariableAction setVariableAction)
            RenderSetting<SetVariableActionDebugSettingComponent>(builder, 44, "SetVariableAction", setVariableAction);
        else if (action is WebServiceAction webServiceAction)
            RenderSetting<WebserviceActionDebugSecurityComponent>(builder, 46, "WebServiceAction", webServiceAction);
        else if (action is SendMailAction sendMailAction)
            RenderSetting<SendMailActionDebugSettingComponent>(builder, 48, "SendMailAction", sendMailAction);
        else if (action is DownloadAction downloadAction)
            RenderSetting<DownloadActionDebugSettingComponent>(builder, 50, "DownloadAction", downloadAction);
        else if (action is ExportAction exportAction)
            RenderSetting<ExportActionDebugSettingComponent>(builder, 52, "ExportAction", exportAction);
        else if (action is SaveFileAction saveFileAction)
            RenderSetting<SaveActionDebugSettingComponent>(builder, 54, "SaveAction", saveFileAction);
        else if (action is LoadFileAction loadFileAction)
            RenderSetting<LoadActionDebugSettingComponent>(builder, 56, "LoadAction", loadFileAction);

        // Closes the setting div and then the debug-content div, in reverse order of opening.
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Writes one child component with a single parameter, using sequence for the component and
    /// sequence + 1 for the parameter, so 4 gives 4 and 5, which is why callers step by two.
    /// Because value is typed object, a parameter name or type that does not fit TComponent is
    /// caught only when the component is rendered, not at compile time.
    /// </summary>
    private static void RenderSetting<TComponent>(RenderTreeBuilder builder, int sequence, string parameterName, object value)
        where TComponent : IComponent
    {
        builder.OpenComponent<TComponent>(sequence);
        builder.AddComponentParameter(sequence + 1, parameterName, value);
        builder.CloseComponent();
    }
}
