/*
 * Renders a button that opens a modal dialog for editing a dynamic variable value and returns the
 * edited text through OnSave. A click sets showDialog, and the next render adds the dialog inside
 * an ErrorBoundary. OnAfterRenderAsync then waits 500 ms and sets showItem, so a second render
 * adds the input component and captures it in sdvInput. OK reads the value through sdvInput,
 * resets all three fields and raises OnSave, while Cancel only resets them.
 */
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Popups;
using System.Threading.Tasks;

namespace Pelvevan.Blazor.Editor.Components.General.PelvevanVariable;

public class PelvevanDynamicVariableDialog : PelvevanSolutionComponentBase
{

    /// <summary>
    /// Decides whether the input component is placed inside the dialog; it turns on one delayed
    /// render after showDialog.
    /// </summary>
    private bool showItem = false;
    private bool showDialog = false;
    /// <summary>
    /// Reference captured from the rendered input; it is null whenever the input is not rendered,
    /// which Saved checks before reading from it.
    /// </summary>
    private PelvevanDynamicVariableInput sdvInput;

    [Parameter]
    public string Value { get; set; }

    [Parameter]
    public EventCallback<string> OnSave { get; set; }

    SfDialog dialogObj;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "button");
        builder.AddAttribute(1, "class", "btn ");
        builder.AddAttribute(2, "type", "button");
        // The lambda only sets the flag; the EventCallback is created with this component as
        // receiver, so Blazor re-renders it after the click and the dialog appears.
        builder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => showDialog = true));
        builder.AddMarkupContent(4, "<i class=\"fas fa-file-code\"></i>");
        builder.CloseElement();

        // While closed, nothing after the button is emitted, so the next render removes the dialog
        // and its input from the tree.
        if (!showDialog)
            return;

        builder.OpenComponent<ErrorBoundary>(5);
        builder.AddAttribute(6, "ChildContent", (RenderFragment)(boundary =>
        {
            boundary.OpenComponent<SfDialog>(7);
            // Visible is fixed at true because showDialog, by adding or leaving out this subtree,
            // is what opens and closes the dialog.
            boundary.AddComponentParameter(8, "Visible", true);
            boundary.AddComponentParameter(9, "IsModal", true);
            boundary.AddComponentParameter(10, "Width", "70vw");
            boundary.AddComponentParameter(11, "Height", "70vh");
            boundary.AddAttribute(12, "ChildContent", (RenderFragment)(dialog =>
            {
                dialog.OpenComponent<DialogTemplates>(13);
                dialog.AddAttribute(14, "Content", (RenderFragment)(content =>
                {
                    // False on the render that first shows the dialog; OnAfterRenderAsync switches
                    // it on afterwards.
                    if (showItem)
                    {
                        content.OpenComponent<PelvevanDynamicVariableInput>(15);
                        // Value only sets the starting text; edits are read back through
                        // sdvInput.GetValueAsync, not through a bound callback.
                        content.AddComponentParameter(16, "Value", Value);
                        content.AddComponentReferenceCapture(17, input => sdvInput = (PelvevanDynamicVariableInput)input);
                        content.CloseComponent();
                    }
                }));
                dialog.CloseComponent();
                dialog.AddMarkupContent(18, "\n");

                dialog.OpenComponent<DialogButtons>(19);
                dialog.AddAttribute(20, "ChildContent", (RenderFragment)(buttons =>
                {
                    buttons.OpenComponent<DialogButton>(21);
                    buttons.AddComponentParameter(22, "Content", "OK");
                    buttons.AddComponentParameter(23, "IsPrimary", true);
                    buttons.AddComponentParameter(24, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Saved));
                    buttons.CloseComponent();
                    buttons.AddMarkupContent(25, "\n");

                    buttons.OpenComponent<DialogButton>(26);
                    buttons.AddComponentParameter(27, "Content", "Cancel");
                    buttons.AddComponentParameter(28, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseDialog));
                    buttons.CloseComponent();
                }));
                dialog.CloseComponent();
            }));
            boundary.AddComponentReferenceCapture(29, component => dialogObj = (SfDialog)component);
            boundary.CloseComponent();
        }));
        builder.CloseComponent();
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // Runs after every render but acts once per opening, because showItem stays true until
        // CloseDialog clears it. Example: a click opens the dialog, render 1 shows an empty
        // dialog, this waits 500 ms and sets showItem, and render 2 adds the input.
        if (showDialog && !showItem)
        {
            await Task.Delay(500);
            showItem = true;
            // InvokeAsync queues the re-render on the component's dispatcher after the awaited
            // delay.
            await InvokeAsync(StateHasChanged);
        }
    }

    /// <summary>
    /// Reads the value before closing, because closing removes the input that sdvInput points to.
    /// Clicking OK before the input appears does nothing.
    /// </summary>
    private async Task Saved()
    {
        if (sdvInput == null)
            return;
        string val = await sdvInput.GetValueAsync();
        await CloseDialog();
        await OnSave.InvokeAsync(val);
    }

    private async Task CloseDialog()
    {
        // Clearing all three fields returns the component to its closed state, so reopening
        // repeats the delayed load and captures a new input reference.
        showDialog = false;
        showItem = false;
        sdvInput = null;
    }
}
