/*
 * Renders the editor for an event action in four parts: an event-type dropdown, publish controls
 * with a cancel-on-error switch, a business-controller source picker, and a list of constraint
 * blocks joined by "Or". The source picker is shown for every type except API. SelectedSource, set
 * either by picking a source or by changing the event type, is handed to every constraint block.
 * Changing the type also discards all constraints. Publishing runs the action's full validation
 * and marks it published only when no result has a warning or an error; otherwise the validation
 * popup opens. OnParametersSet makes sure the constraint collection exists and collects the
 * solution's event actions.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Blazored.Toast.Services;
using Pelvevan.Blazor.Editor.Components.General.ParametersAndConditions;
using Pelvevan.Blazor.Editor.Components.Solution.Actions;
using Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionServices;
using Pelvevan.Core;
using Pelvevan.Models.Actions;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Services;
using Pelvevan.Services.EditorServices;
using Pluralize.NET;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using Pelvevan.Blazor.Editor.Components.General.Dropdowns;
using Pelvevan.Models.EditModel.CopyAction;
using Pelvevan.Models;
using System.Collections.ObjectModel;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.EventActions;

public class EventActionEditComponent : PelvevanSolutionComponentBase
{
    [Parameter]
    public EventAction EventAction { get; set; }

    /// <summary>
    /// While true, a spinner replaces the red failure icon next to the Publish button.
    /// </summary>
    bool isLoading = false;
    /// <summary>
    /// Opened by a failed Publish or by clicking the red icon; the popup's OnDialogClose callback
    /// sets it back to false.
    /// </summary>
    bool showValidationPopup = false;


    [Inject]
    private IBusinessEntityEditService bees { get; set; } = null!;
    [Inject]
    private IUserService userService { get; set; } = null!;

    [Inject]
    private IToastService toastService { get; set; } = null!;

    [Inject]
    private IActionTemplateService actionTemplateService { get; set; } = null!;
    [Inject]
    private ISolutionService solutionService { get; set; } = null!;

    /// <summary>
    /// The validation popup is always part of the tree; showValidationPopup only decides whether it
    /// is visible.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "edit-card");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "row-flex");
        RenderEventTypeSelector(builder);
        RenderPublishControls(builder);
        builder.CloseElement();
        builder.CloseElement();

        // API events pick no source here; for them EventActionTypeSelected sets SelectedSource
        // from the logged-in user's entity instead.
        if (EventAction.EventType != EventActionType.API)
        {
            RenderSourceSelector(builder);
        }

        RenderConstraints(builder);

        builder.OpenComponent<ActionValidationResultPopupComponent>(82);
        builder.AddComponentParameter(83, "ShowDialog", showValidationPopup);
        builder.AddComponentParameter(84, "Action", (IAction)EventAction);
        builder.AddComponentParameter(85, "IsPublish", true);
        builder.AddComponentParameter(86, "OnDialogClose", EventCallback.Factory.Create(this, () => showValidationPopup = false));
        builder.AddComponentParameter(87, "HeaderText", "Publish Validation");
        builder.CloseComponent();
    }

    private void RenderEventTypeSelector(RenderTreeBuilder builder)
    {
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "card-group w-50");
        builder.AddMarkupContent(6, "<div class=\"card-header \"><div><label>Event type: </label></div></div>");
        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "card-element");
        builder.OpenComponent<SfDropDownList<EventActionType, string>>(9);
        // The data source is the enum's member names as strings, while the dropdown's value type
        // is EventActionType itself.
        builder.AddComponentParameter(10, "DataSource", GetEventActionTypes());
        builder.AddComponentParameter(11, "Value", EventAction.EventType);
        builder.AddComponentParameter(12, "ValueChanged", EventCallback.Factory.Create<EventActionType>(this, value => EventAction.EventType = value));
        builder.AddComponentParameter(13, "ValueExpression", (System.Linq.Expressions.Expression<Func<EventActionType>>)(() => EventAction.EventType));
        builder.AddComponentParameter(14, "ChildContent", (RenderFragment)(events =>
        {
            events.OpenComponent<DropDownListEvents<EventActionType, string>>(15);
            // EventActionTypeSelected reads EventAction.EventType, so it works on whatever type
            // the ValueChanged callback above has stored.
            events.AddComponentParameter(16, "ValueChange", EventCallback.Factory.Create<Syncfusion.Blazor.DropDowns.ChangeEventArgs<EventActionType, string>>(this, () => EventActionTypeSelected()));
            events.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
    }

    private void RenderPublishControls(RenderTreeBuilder builder)
    {
        builder.OpenElement(18, "div");
        builder.AddAttribute(19, "class", "card-group w-50");
        builder.AddMarkupContent(20, "<div class=\"card-header \"><div><label></label></div></div>");
        builder.OpenElement(21, "div");
        builder.AddAttribute(22, "class", "card-element");
        builder.OpenElement(23, "div");
        builder.AddAttribute(24, "class", "d-flex align-items-center");
        // Unpublishing only clears the flag, with no validation; setting it goes through Publish.
        if (EventAction.Published)
        {
            builder.OpenElement(25, "button");
            builder.AddAttribute(26, "class", "btn btn-primary me-3");
            builder.AddAttribute(27, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => EventAction.Published = false));
            builder.AddContent(28, "Unpublish");
            builder.CloseElement();
            builder.AddMarkupContent(29, "<i class=\"fas fa-check-circle text-success hand\"></i>");
        }
        else
        {
            builder.OpenElement(30, "button");
            builder.AddAttribute(31, "class", "btn btn-success me-3");
            builder.AddAttribute(32, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Publish));
            builder.AddContent(33, "Publish");
            builder.CloseElement();
            builder.OpenElement(35, "div");
            if (isLoading)
            {
                builder.AddMarkupContent(36, "<div class=\"loader-spinner text-primary\"></div>");
            }
            else
            {
                // When clicked, this icon reopens the popup with the action's validation results.
                builder.OpenElement(37, "i");
                builder.AddAttribute(38, "class", "fas fa-times-circle text-danger hand");
                builder.AddAttribute(39, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => showValidationPopup = true));
                builder.CloseElement();
            }
            builder.CloseElement();
        }
        builder.AddMarkupContent(40, "<div class=\"ms-5 me-3\">Cancel On Error </div>");
        builder.OpenElement(41, "div");
        builder.OpenComponent<SfSwitch<bool>>(42);
        // The cancel-on-error switch is drawn in both the published and the unpublished state, and
        // binds straight to the action.
        builder.AddComponentParameter(43, "Checked", EventAction.CancelOnError);
        builder.AddComponentParameter(44, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => EventAction.CancelOnError = value));
        builder.AddComponentParameter(45, "CheckedExpression", (System.Linq.Expressions.Expression<Func<bool>>)(() => EventAction.CancelOnError));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    private void RenderSourceSelector(RenderTreeBuilder builder)
    {
        builder.OpenElement(46, "div");
        builder.AddAttribute(47, "class", "edit-card");
        builder.AddMarkupContent(48, "<div class=\"card-header\"><div><label>Business Controller: </label></div></div>");
        builder.OpenElement(49, "div");
        builder.AddAttribute(50, "class", "card-element");
        builder.OpenElement(51, "div");
        builder.AddAttribute(52, "class", "d-flex align-items-center w-50");
        builder.AddMarkupContent(53, "<div style=\"width:30%;\">Source</div>");
        builder.OpenElement(54, "div");
        builder.AddAttribute(55, "style", "width:70%;");
        builder.OpenComponent<ControllerDropDownComponent>(56);
        // Evaluated on every render. It disables the picker once any outgoing variable other than
        // ActionName and ActionDescription is in use.
        builder.AddComponentParameter(57, "Enabled", CanChangeTarget());
        // Two callbacks split the work: OnBusinessEntitySelect keeps the chosen entity in memory
        // for the constraint blocks, while ValueChanged stores only the controller name on the
        // action.
        builder.AddComponentParameter(58, "OnBusinessEntitySelect", EventCallback.Factory.Create<BusinessEntityEditModel>(this, SelectSource));
        builder.AddComponentParameter(59, "Value", EventAction.TargetController);
        builder.AddComponentParameter(60, "ValueChanged", EventCallback.Factory.Create<string>(this, value => EventAction.TargetController = value));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    private void RenderConstraints(RenderTreeBuilder builder)
    {
        builder.OpenElement(61, "div");
        builder.AddAttribute(62, "class", "edit-card");
        builder.AddMarkupContent(63, "<div class=\"card-header\"><div><label>Or Constraints :</label></div></div>");
        builder.OpenElement(64, "div");
        builder.AddAttribute(65, "class", "card-element");
        builder.OpenElement(66, "div");
        builder.AddAttribute(67, "class");
        builder.OpenElement(68, "button");
        builder.AddAttribute(69, "class", "btn btn-sm btn-success");
        // Adds to OrConstraint directly. That works because OnParametersSet and
        // EventActionTypeSelected both leave the collection non-null.
        builder.AddAttribute(70, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => EventAction.OrConstraint.Add(new ConstraintsEditModel())));
        builder.AddContent(71, "Add Constraint");
        builder.CloseElement();
        builder.CloseElement();
        if (EventAction.OrConstraint != null)
        {
            foreach (var cons in EventAction.OrConstraint)
            {
                // Draws the "Or" separator before every block except the first, comparing
                // instances by reference. For example, three constraints give two separators.
                if (!ReferenceEquals(EventAction.OrConstraint.First(), cons))
                {
                    builder.AddMarkupContent(72, "<div class=\"d-flex justify-content-center align-items-center m-2\"><div style=\"font-size:17px;\"><strong>Or</strong></div></div>");
                }
                builder.OpenComponent<OrConstraintComponent>(73);
                // The same SelectedSource is passed as both TargetSbe and SBE, and is null until a
                // source is picked or the type is changed to API.
                builder.AddComponentParameter(74, "TargetSbe", SelectedSource);
                builder.AddComponentParameter(75, "DoubleSideCompare", true);
                builder.AddComponentParameter(76, "SBE", SelectedSource);
                builder.AddComponentParameter(77, "Action", (IAction)EventAction);
                builder.AddComponentParameter(78, "Constraints", cons);
                // Each loop iteration captures its own cons, so each block's delete callback
                // removes that block's own constraint.
                builder.AddComponentParameter(79, "OnConstraintDelete", EventCallback.Factory.Create(this, () => HandleDelete(cons)));
                builder.AddComponentParameter(80, "Title", "Where condition");
                builder.CloseComponent();
            }
        }
        builder.CloseElement();
        builder.CloseElement();
    }

    protected override void OnParametersSet()
    {
        EventAction.OrConstraint ??= new ObservableCollection<ConstraintsEditModel>();

        // ActionList is rebuilt from scratch on each call, so calling this again does not add
        // duplicates.
        ActionList = new();

        var allActions = solutionService.GetSolutionConfigurations(Solution).Actions.ToList();

        foreach (var action in allActions)
        {
            // Keeps only EventAction instances; for example, a solution with two download actions
            // and one event action yields a list of one.
            if (action is EventAction e)
            {
                ActionList.Add(e);
            }
        }
    }
    private List<string> GetEventActionTypes()
    {
        // Returns the enum's member names, which become the dropdown's items.
        return System.Enum.GetNames(typeof(EventActionType)).ToList();
    }

    /// <summary>
    /// Set only in SelectSource and EventActionTypeSelected; it is not read back from
    /// TargetController.
    /// </summary>
    private BusinessEntityEditModel SelectedSource;

    private List<IAction> ActionList;
    private void SelectSource(BusinessEntityEditModel businessEntityModel)
    {
        SelectedSource = businessEntityModel;
    }

    private void HandleDelete(ConstraintsEditModel constraint)
    {
        EventAction.OrConstraint.Remove(constraint);
        StateHasChanged();
    }

    /// <summary>
    /// Holds the message from CanChangeTarget: a blocking text when the source is locked, and empty
    /// when it can change.
    /// </summary>
    string inUseVariable;

    private bool CanChangeTarget()
    {
        // Returns false at the first outgoing variable that is in use, where VariableIsInUse gives
        // a non-null, non-empty collection. A null or empty result counts as not in use. With no
        // variables left after the filter, it returns true.
        foreach (var variable in EventAction.OutgoingCascadedVariablesMeta.Where(x => x.LocalName != "ActionName" && x.LocalName != "ActionDescription"))
        {
            var inUse = EventAction.VariableIsInUse(variable);
            if (inUse != null && inUse.Count > 0)
            {
                inUseVariable = "There are variables in use and cannot change the lookup!";
                return false;
            }
        }
        inUseVariable = "";
        return true;
    }


    /// <summary>
    /// For API, the source becomes the solution entity whose Name matches the logged-in user's
    /// controller name, or null if no entity matches. Any other type clears the source. In both
    /// cases the constraints are replaced with an empty collection, so constraints built against
    /// the old source are dropped.
    /// </summary>
    private void EventActionTypeSelected()
    {
        if (EventAction.EventType == EventActionType.API)
        {
            string userEntityName = userService._loggedInUser.GetUserControllerName();
            var entities = bees.GetList(Solution);
            var userEntity = entities.FirstOrDefault(x => x.Name == userEntityName);
            SelectedSource = userEntity;
        }
        else
        {
            SelectedSource = null;

        }

        EventAction.OrConstraint = new ObservableCollection<ConstraintsEditModel>();
    }

    /// <summary>
    /// isLoading is set and a render is requested before validating, so the spinner state exists
    /// for the duration of the call. isLoading is cleared at the end, whatever the outcome.
    /// </summary>
    private async Task Publish()
    {

        isLoading = true;
        StateHasChanged();
        if (Validate())
        {
            EventAction.Published = true;
            toastService.ShowSuccess($"Action published");
        }
        else
        {
            // A failed validation explicitly clears Published and opens the popup, which is
            // rendered with IsPublish set to true.
            EventAction.Published = false;
            showValidationPopup = true;
        }
        isLoading = false;
    }
    private bool Validate()
    {
        // Warnings block publishing just as errors do: one warning in any result makes this return
        // false. An empty set of results returns true.
        var validations = EventAction.ValidateAll();
        foreach (var validation in validations)
        {
            if (validation.Errors.Any(x => x.ErrorType == ErrorType.Warning || x.ErrorType == ErrorType.Error))
            {
                return false;
            }
        }
        return true;
    }
}
