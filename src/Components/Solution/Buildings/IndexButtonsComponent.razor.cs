/*
 * Edits the index-button settings of the cascaded building edit model in one hand-built render
 * tree. The tree has three parts: a settings row (default CSS classes, layout type, position,
 * icon-only), a list of the buttons, and an editor for the selected button with its optional
 * security block. The private IndexButton property is the selection shared by all three parts.
 * Adding a button or clicking a row sets it, and deleting a button whose name matches the
 * selection clears it. The controller list loads on a thread-pool thread each time parameters are
 * set, and the controller drop-down shows a spinner until that load has finished.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Net.Http;
using System.Threading.Tasks;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Microsoft.JSInterop;
using Newtonsoft.Json;
using Pelvevan.Blazor.ExtendedServices;
using Pelvevan.Blazor.Editor.Components.General.BasementCalls;
using Pelvevan.Blazor.Editor.Components.General.Dropdowns;
using Pelvevan.BusinessControllers;
using Pelvevan.Services;
using Pelvevan.Models.EditModel.Buildings;
using Pelvevan.Models.EditModel.Controller;
using Pelvevan.Models.ViewModels;
using Pelvevan.Services.EditorServices;
using BSecurity = Pelvevan.Models.EditModel.Buildings.BSecurity;
using MouseEventArgs = Microsoft.AspNetCore.Components.Web.MouseEventArgs;

namespace Pelvevan.Blazor.Editor.Components.Solution.Buildings;

public class IndexButtonsComponent : PelvevanSolutionComponentBase
{

    /// <summary>
    /// Supplied by name from an ancestor cascade; when it is null, OnInitialized does nothing and
    /// BuildRenderTree emits no markup at all.
    /// </summary>
    [CascadingParameter(Name = "BuildingEditModel")]
    public BuildingEditModel BuildingEditModel { get; set; }

    [Inject] private NavigationManager navManager { get; set; }
    /// <summary>
    /// Filled by the reference capture in RenderPositionDropDown, so it stays null until that
    /// drop-down has rendered once; openDropDown calls ShowPopupAsync on it.
    /// </summary>
    private SfDropDownList<string, PelvevanComboBoxModel> positioningDropDown;

    /// <summary>
    /// Normalises the model before the first render. Buttons becomes an empty list when null, so
    /// RenderButtonsTable can read Count and AddIndexButton can call Add. An empty Position
    /// defaults to "br", the bottom-right code from positionActionButtons. The IndexButtons object
    /// itself is read without a null check.
    /// </summary>
    protected override void OnInitialized() {
        if (BuildingEditModel != null) {
            if (BuildingEditModel.IndexButtons.Buttons == null)
                BuildingEditModel.IndexButtons.Buttons = new List<IndexButton>();
            StateHasChanged();
        }

        // Only a null or empty Position is replaced; a value the model already carries is kept as
        // it is.
        if (BuildingEditModel != null && string.IsNullOrEmpty(BuildingEditModel?.IndexButtons.Position)) {
            BuildingEditModel.IndexButtons.Position = "br";
            StateHasChanged();
        }
    }

    [Inject] private IJSRuntime jsRuntime { get; set; }
    [Inject] private IPelvevanJsHandler jsHandler { get; set; }
    [Inject] private IPelvevanControllerEditService controllerEs { get; set; }
    
    /// <summary>
    /// Reloads the controller list each time parameters are set. The work runs off the render
    /// thread, so LoadControllers marshals its re-render back through InvokeAsync.
    /// </summary>
    protected override async Task OnParametersSetAsync() {
        await Task.Run(LoadControllers);
    }

    /// <summary>
    /// The currently selected button. It is the same object held in Buttons, so every binding in
    /// the editor writes straight into the list entry, and the list preview shows the change on the
    /// next render. When null, the placeholder panel is drawn instead of the editor.
    /// </summary>
    private IndexButton IndexButton { get; set; }

    /// <summary>
    /// Edge positions offered for every type except "Action Buttons". The Value codes also build
    /// the preview image paths in the item template, so "t" loads
    /// "indexbuttons_positioning_png/t.png".
    /// </summary>
    private List<PelvevanComboBoxModel> positionMenuList = new() {
        new PelvevanComboBoxModel("Top", "t", null, null),
        new PelvevanComboBoxModel("Right", "r", null, null),
        new PelvevanComboBoxModel("Left", "l", null, null),
        new PelvevanComboBoxModel("Buttom", "b", null, null)
    };

    /// <summary>
    /// Corner positions offered only when Type is "Action Buttons"; the "br" entry matches the
    /// default set in OnInitialized and in openDropDown.
    /// </summary>
    private List<PelvevanComboBoxModel> positionActionButtons = new() {
        new PelvevanComboBoxModel("Top-Right", "tr", null, null),
        new PelvevanComboBoxModel("Top-Left", "tl", null, null),
        new PelvevanComboBoxModel("Buttom-Right", "br", null, null),
        new PelvevanComboBoxModel("Buttom-Left", "bl", null, null)
    };
    
    
    
    /// <summary>
    /// Handles a click on one of the type buttons. It stores the clicked label as Type and resets
    /// Position to a code that exists in the list the drop-down will show: "br" for "Action
    /// Buttons", otherwise "b". For example, clicking "Floating Menu" sets Position to "b", and
    /// RenderPositionDropDown then binds positionMenuList. After the assignments it opens the
    /// position popup.
    /// </summary>
    private async Task openDropDown(string selectedPosition) {
        await Task.Run(() =>
        {
            BuildingEditModel.IndexButtons.Type = selectedPosition;
            if (selectedPosition == "Action Buttons") {
                BuildingEditModel.IndexButtons.Position = "br";
            }
            else {
                BuildingEditModel.IndexButtons.Position = "b";
            }
        });
        
        // Relies on positioningDropDown having been captured; the drop-down is rendered in the
        // same row as the type buttons, so it exists by the time one of them can be clicked.
        await positioningDropDown.ShowPopupAsync();
    }

    /// <summary>
    /// Creates a button with fixed defaults, appends it to the model and selects it, so the editor
    /// opens on the new entry at once. Names are not made unique: adding twice gives two entries
    /// named "New Button".
    /// </summary>
    private void AddIndexButton() {
        IndexButton = new IndexButton {
            UiName = "New Button",
            Icon = "fas fa-address-book",
            ControllerName = "",
            Active = true
        };
        BuildingEditModel.IndexButtons.Buttons.Add(IndexButton);
        StateHasChanged();
    }
    
    
    
    /// <summary>
    /// Reachable only from the button shown while Security is null. A fresh BSecurity switches the
    /// security card from the placeholder to RenderSecurityTable.
    /// </summary>
    private void enableSecurity() {
        IndexButton.Security = new BSecurity();
        StateHasChanged();
    }

    /// <summary>
    /// Asks for confirmation only when Identifier or Domain holds text; a value in Method alone
    /// does not trigger the prompt. Either way, a confirmed or unprompted removal sets Security to
    /// null and re-renders. InvokeAsync is used because the code resumes after awaiting a
    /// JavaScript call.
    /// </summary>
    private async Task disableSecurity() {
        if (!string.IsNullOrEmpty(IndexButton.Security.Identifier) || !string.IsNullOrEmpty(IndexButton.Security.Domain)) {
            var confir = await jsHandler.Confirm("It seems like the security properties are filled with data, do you want to continue?");
            
            if (!confir)
                return;
            
            IndexButton.Security = null;
            await InvokeAsync(StateHasChanged);
        }
        else {
            IndexButton.Security = null;
            await InvokeAsync(StateHasChanged);
        }
    }
    
    /// <summary>
    /// Removes a button from the list after the user confirms. Removal uses the list's own Contains
    /// and Remove on the passed object. The selection is matched by UiName, not by reference: when
    /// two buttons share a name, deleting one clears the editor even if the other one was selected.
    /// </summary>
    private async Task Delete(IndexButton indexButton) {
        var confir = await jsHandler.Confirm("This change is irreversible, do you want to continue?");

        if (!confir)
            return;

        if (BuildingEditModel.IndexButtons.Buttons.Contains(indexButton)) {
            BuildingEditModel.IndexButtons.Buttons.Remove(indexButton);
            if (IndexButton != null && IndexButton.UiName == indexButton.UiName)
                IndexButton = null;
            await InvokeAsync(StateHasChanged);
        }
    }

    /// <summary>
    /// Stays null until LoadControllers has finished; RenderControllerDropDown treats null as still
    /// loading.
    /// </summary>
    private List<BusinessControllerEditModel> SBCList { get; set; }

    /// <summary>
    /// Runs inside Task.Run from OnParametersSetAsync, using the Solution supplied by the base
    /// class. The InvokeAsync call is not awaited; it only queues a re-render so the spinner is
    /// replaced by the filled drop-down.
    /// </summary>
    private void LoadControllers() {
        SBCList = controllerEs.GetControllersList(Solution);
        InvokeAsync(StateHasChanged);
    }

    /// <summary>
    /// Sequence numbers here are fixed literals. Each helper opens a region at its own number and
    /// counts from zero inside it, so helper numbering cannot clash with this method's. The outer
    /// layout is: the settings row, the Add button, then a flex row with the button list on the
    /// left and the editor or placeholder on the right.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder) {
        if (BuildingEditModel == null)
            return;

        builder.AddMarkupContent(0, "<div>Implement save configuration button</div>");
        builder.OpenElement(1, "div");
        builder.AddAttribute(2, "class", "card w-100");
        builder.AddMarkupContent(3, "<div class=\"card-header font-weight-bold\">Index Buttons</div>");
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "card-body");

        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "row mb-2");

        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "col-4");
        builder.AddMarkupContent(10, "<div class=\"mb-2\">Default Css Classes</div>");
        // The placeholder text appears only while the default classes are empty; the setter writes
        // straight into the model.
        RenderTextBox(builder, 11, BuildingEditModel.IndexButtons.DefaultCssClasses,
            value => BuildingEditModel.IndexButtons.DefaultCssClasses = value,
            () => BuildingEditModel.IndexButtons.DefaultCssClasses,
            "No Css uses 'default' class");
        builder.CloseElement();

        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "col-4");
        builder.OpenElement(14, "div");
        builder.AddAttribute(15, "class", "d-flex justify-content-between");
        builder.AddMarkupContent(16, "<span>Position</span>");
        builder.OpenElement(17, "div");
        builder.AddAttribute(18, "class", "btn-group p-0 m-0 mb-1");
        builder.AddAttribute(19, "role", "group");
        // Each type button gets its own region number (20, 21, 22), so the three calls can reuse
        // the same inner sequence numbers.
        RenderTypeButton(builder, 20, "Menu");
        RenderTypeButton(builder, 21, "Floating Menu");
        RenderTypeButton(builder, 22, "Action Buttons");
        builder.CloseElement();
        builder.CloseElement();
        // Placed under the type buttons; its data source follows the Type chosen above.
        RenderPositionDropDown(builder, 23);
        builder.CloseElement();

        builder.OpenElement(24, "div");
        builder.AddAttribute(25, "class", "col-3 col-lg-2");
        builder.OpenElement(26, "div");
        builder.AddAttribute(27, "class", "d-flex flex-column");
        builder.AddMarkupContent(28, "<span class=\"mb-3\">Icon Only</span>");
        // The last argument makes a change re-render this component as well. The list previews,
        // which receive BuildingEditModel as a parameter, then pick up the new icon-only setting.
        RenderSwitch(builder, 29, BuildingEditModel.IndexButtons.IconOnly,
            value => BuildingEditModel.IndexButtons.IconOnly = value,
            () => BuildingEditModel.IndexButtons.IconOnly,
            true);
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();

        builder.OpenElement(30, "button");
        builder.AddAttribute(31, "type", "button");
        builder.AddAttribute(32, "class", "btn btn-primary");
        // AddIndexButton re-renders itself, and the event callback also triggers a render after it
        // returns.
        builder.AddAttribute(33, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AddIndexButton));
        builder.AddMarkupContent(34, "Add <i class=\"fas fa-plus\"></i>");
        builder.CloseElement();

        builder.OpenElement(35, "div");
        builder.AddAttribute(36, "class", "d-flex mt-2");
        builder.OpenElement(37, "div");
        builder.AddAttribute(38, "class", "col-4 m-0 p-0 pr-2");
        builder.OpenElement(39, "div");
        builder.AddAttribute(40, "class", "card w-100");
        builder.AddMarkupContent(41, "<div class=\"card-header font-weight-bold\">Buttons</div>");
        builder.OpenElement(42, "div");
        builder.AddAttribute(43, "class", "card-body");
        // Lists every button with a delete action; clicking a row makes that button the selection.
        RenderButtonsTable(builder, 44);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // The right-hand column shows either this placeholder or the editor, depending only on
        // whether a button is selected.
        if (IndexButton == null) {
            builder.AddMarkupContent(45, "<div class=\"col-8 m-0 p-0\"><div class=\"jumbotron jumbotron-fluid\"><div class=\"container\">" +
                "<h1 class=\"display-4\">No index button</h1>" +
                "<p class=\"lead\">Please select or add a new index button.</p></div></div></div>");
        }
        else {
            RenderIndexButtonEditor(builder, 46);
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Marks the button "active" when Type equals its label exactly. For example, Type "Menu" adds
    /// "active" to the Menu button only. The lambda captures type, so each button passes its own
    /// label to openDropDown.
    /// </summary>
    private void RenderTypeButton(RenderTreeBuilder builder, int sequence, string type) {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "button");
        builder.AddAttribute(1, "class", "btn btn-outline-secondary px-1 py-0 " + (BuildingEditModel.IndexButtons.Type == type ? "active" : ""));
        builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => openDropDown(type)));
        builder.AddContent(3, type);
        builder.CloseElement();
        builder.CloseRegion();
    }

    private void RenderPositionDropDown(RenderTreeBuilder builder, int sequence) {
        builder.OpenRegion(sequence);
        builder.OpenComponent<SfDropDownList<string, PelvevanComboBoxModel>>(0);
        // "Action Buttons" selects the corner list; any other Type, including null, selects the
        // edge list. The cast is needed because the attribute value is otherwise typed as the
        // concrete List.
        builder.AddAttribute(1, "DataSource", (IEnumerable<PelvevanComboBoxModel>)(BuildingEditModel.IndexButtons.Type == "Action Buttons" ? positionActionButtons : positionMenuList));
        builder.AddAttribute(2, "Value", BuildingEditModel.IndexButtons.Position);
        // Value, ValueChanged and ValueExpression together form the two-way binding that the
        // drop-down expects; ValueChanged writes the chosen code back into Position.
        builder.AddAttribute(3, "ValueChanged", EventCallback.Factory.Create<string>(this, value => BuildingEditModel.IndexButtons.Position = value));
        builder.AddAttribute(4, "ValueExpression", (Expression<Func<string>>)(() => BuildingEditModel.IndexButtons.Position));
        builder.AddAttribute(5, "ChildContent", (RenderFragment)(content => {
            // Maps the drop-down's text and value fields to the Text and Value properties of each
            // combo-box item.
            content.OpenComponent<DropDownListFieldSettings>(6);
            content.AddAttribute(7, "Text", "Text");
            content.AddAttribute(8, "Value", "Value");
            content.CloseComponent();
            content.OpenComponent<DropDownListTemplates<PelvevanComboBoxModel>>(9);
            content.AddAttribute(10, "ItemTemplate", (RenderFragment<PelvevanComboBoxModel>)(item => itemBuilder => {
                itemBuilder.OpenElement(11, "div");
                itemBuilder.AddAttribute(12, "class", "d-flex justify-content-between align-items-center my-1");
                itemBuilder.OpenElement(13, "div");
                itemBuilder.AddAttribute(14, "class", "align-self-center justify-self-center");
                itemBuilder.AddContent(15, item.Text);
                itemBuilder.CloseElement();
                itemBuilder.OpenElement(16, "div");
                itemBuilder.OpenElement(17, "img");
                // The item's Value becomes the image file name; "br" loads
                // "indexbuttons_positioning_png/br.png" beside the label.
                itemBuilder.AddAttribute(18, "src", "indexbuttons_positioning_png/" + item.Value + ".png");
                itemBuilder.AddAttribute(19, "width", "120");
                itemBuilder.CloseElement();
                itemBuilder.CloseElement();
                itemBuilder.CloseElement();
            }));
            content.CloseComponent();
        }));
        // Stores the rendered drop-down so openDropDown can open its popup from code.
        builder.AddComponentReferenceCapture(20, component => positioningDropDown = (SfDropDownList<string, PelvevanComboBoxModel>)component);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Assumes Buttons is non-null, which OnInitialized ensures. Inside the loop the same sequence
    /// numbers repeat for every row, which is how Blazor expects looped content to be numbered. The
    /// "hover" class is added only when there are rows.
    /// </summary>
    private void RenderButtonsTable(RenderTreeBuilder builder, int sequence) {
        var buttons = BuildingEditModel.IndexButtons.Buttons;

        builder.OpenRegion(sequence);
        builder.OpenElement(0, "table");
        builder.AddAttribute(1, "class", "table table-sm " + (buttons.Count > 0 ? "hover" : "") + " table-valign-center");
        if (buttons.Count > 0) {
            foreach (var indexButton in buttons) {
                builder.OpenElement(2, "tr");
                // The row click replaces the selection; the event callback re-renders, so the
                // editor switches to this button.
                builder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => IndexButton = indexButton));
                builder.OpenElement(4, "td");
                builder.AddAttribute(5, "colspan", "1");
                builder.OpenElement(6, "div");
                builder.AddAttribute(7, "class", "p-3");
                // Each row renders a preview through IndexButtonComponent, passing both the button
                // and the whole edit model.
                builder.OpenComponent<IndexButtonComponent>(8);
                builder.AddAttribute(9, "IndexButton", indexButton);
                builder.AddAttribute(10, "BuildingEditModel", BuildingEditModel);
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();
                builder.OpenElement(11, "td");
                builder.AddAttribute(12, "colspan", "1");
                builder.OpenElement(13, "button");
                builder.AddAttribute(14, "type", "button");
                builder.AddAttribute(15, "class", "btn mt-4");
                // Stops the click from bubbling to the row, so deleting a button does not also
                // select it through the row's onclick.
                Microsoft.AspNetCore.Components.Web.WebRenderTreeBuilderExtensions.AddEventStopPropagationAttribute(builder, 16, "onclick", true);
                builder.AddAttribute(17, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Delete(indexButton)));
                builder.AddMarkupContent(18, "<i class=\"fas fa-trash-alt text-danger\"></i>");
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
        }
        else {
            // With no buttons, a single message row replaces the list.
            builder.AddMarkupContent(19, "<tr><td colspan=\"1\">There is no index buttons</td><td colspan=\"1\"></td></tr>");
        }
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Called only when IndexButton is non-null. Every field below binds directly to the selected
    /// button, so edits need no separate save step within this component.
    /// </summary>
    private void RenderIndexButtonEditor(RenderTreeBuilder builder, int sequence) {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "col-8 m-0 p-0");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "card w-100");
        builder.AddMarkupContent(4, "<div class=\"card-header font-weight-bold\">New Index Button</div>");
        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "card-body");
        builder.OpenElement(7, "table");
        builder.AddAttribute(8, "class", "table table-sm table-valign-center");

        builder.OpenElement(9, "tr");
        builder.AddMarkupContent(10, "<td>Ui Name</td>");
        builder.OpenElement(11, "td");
        // Renaming changes which entry Delete treats as the selection, because that check compares
        // UiName.
        RenderTextBox(builder, 12, IndexButton.UiName, value => IndexButton.UiName = value, () => IndexButton.UiName);
        builder.CloseElement();
        builder.AddMarkupContent(13, "<td></td><td>Controller</td>");
        builder.OpenElement(14, "td");
        // Shows a spinner until the controller list has loaded.
        RenderControllerDropDown(builder, 15);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(16, "tr");
        builder.AddMarkupContent(17, "<td>Icon</td>");
        builder.OpenElement(18, "td");
        builder.OpenElement(19, "div");
        builder.AddAttribute(20, "class", "d-flex absolute-text-button-wrapper icon-picker");
        RenderTextBox(builder, 21, IndexButton.Icon, value => IndexButton.Icon = value, () => IndexButton.Icon);
        builder.OpenComponent<Pelvevan.Blazor.Editor.Components.General.IconPicker.IconPicker>(22);
        // A picked icon is written into Icon; the text box beside the picker shows it on the next
        // render.
        builder.AddAttribute(23, "IconPicked", EventCallback.Factory.Create<string>(this, value => { IndexButton.Icon = value; }));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(24, "<td></td><td>Alternative Url</td>");
        builder.OpenElement(25, "td");
        RenderTextBox(builder, 26, IndexButton.AlternateURL, value => IndexButton.AlternateURL = value, () => IndexButton.AlternateURL, "https://www.yoururl.com");
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(27, "tr");
        builder.AddMarkupContent(28, "<td>Css Class</td>");
        builder.OpenElement(29, "td");
        RenderTextBox(builder, 30, IndexButton.CssClass, value => IndexButton.CssClass = value, () => IndexButton.CssClass);
        builder.CloseElement();
        builder.AddMarkupContent(31, "<td></td><td></td><td></td>");
        builder.CloseElement();

        builder.OpenElement(32, "tr");
        builder.AddMarkupContent(33, "<td>Active</td>");
        builder.OpenElement(34, "td");
        // No refresh flag is passed here, so toggling only updates the button's field.
        RenderSwitch(builder, 35, IndexButton.Active, value => IndexButton.Active = value, () => IndexButton.Active);
        builder.CloseElement();
        builder.AddMarkupContent(36, "<td></td><td>New Window</td>");
        builder.OpenElement(37, "td");
        RenderSwitch(builder, 38, IndexButton.NewWindow, value => IndexButton.NewWindow = value, () => IndexButton.NewWindow);
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(39, "div");
        builder.AddAttribute(40, "class", "card w-100 mt-2");
        builder.AddMarkupContent(41, "<div class=\"card-header font-weight-bold\">Security</div>");
        builder.OpenElement(42, "div");
        builder.AddAttribute(43, "class", "card-body");
        // With no security, the card shows the Enable button and a placeholder; otherwise it shows
        // the Disable button and the editable security fields.
        if (IndexButton.Security == null) {
            builder.OpenElement(44, "button");
            builder.AddAttribute(45, "type", "button");
            builder.AddAttribute(46, "class", "btn btn-primary");
            builder.AddAttribute(47, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, enableSecurity));
            builder.AddMarkupContent(48, "Enable <i class=\"fas fa-plus\"></i>");
            builder.CloseElement();
            builder.AddMarkupContent(49, "<div class=\"m-0 p-0 mt-2\"><div class=\"bg-gray-light\"><div class=\"container py-1\">" +
                "<h1 class=\"display-4\">No Security</h1>" +
                "<p class=\"lead\">Please add security for this button</p></div></div></div>");
        }
        else {
            builder.OpenElement(50, "button");
            builder.AddAttribute(51, "type", "button");
            builder.AddAttribute(52, "class", "btn btn-outline-dark");
            builder.AddAttribute(53, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, disableSecurity));
            builder.AddMarkupContent(54, "Disable <i class=\"fas fa-trash-alt text-danger\"></i>");
            builder.CloseElement();
            RenderSecurityTable(builder, 55);
        }
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// A null SBCList means the load has not finished yet, so a spinner is drawn. Once the list
    /// exists, a filterable drop-down matches typed text anywhere in a name. Both Value and Text
    /// map to Name, so ControllerName receives the controller's Name.
    /// </summary>
    private void RenderControllerDropDown(RenderTreeBuilder builder, int sequence) {
        builder.OpenRegion(sequence);
        if (SBCList == null) {
            builder.OpenComponent<Syncfusion.Blazor.Spinner.SfSpinner>(0);
            builder.AddAttribute(1, "Visible", true);
            builder.AddAttribute(2, "Label", "Loading...");
            builder.CloseComponent();
        }
        else {
            builder.OpenComponent<SfDropDownList<string, BusinessControllerEditModel>>(3);
            builder.AddAttribute(4, "AllowFiltering", true);
            builder.AddAttribute(5, "FilterType", Syncfusion.Blazor.DropDowns.FilterType.Contains);
            builder.AddAttribute(6, "DataSource", (IEnumerable<BusinessControllerEditModel>)SBCList);
            builder.AddAttribute(7, "Value", IndexButton.ControllerName);
            builder.AddAttribute(8, "ValueChanged", EventCallback.Factory.Create<string>(this, value => IndexButton.ControllerName = value));
            builder.AddAttribute(9, "ValueExpression", (Expression<Func<string>>)(() => IndexButton.ControllerName));
            builder.AddAttribute(10, "ChildContent", (RenderFragment)(content => {
                content.OpenComponent<DropDownListFieldSettings>(11);
                content.AddAttribute(12, "Value", "Name");
                content.AddAttribute(13, "Text", "Name");
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }
        builder.CloseRegion();
    }

    /// <summary>
    /// Reads IndexButton.Security without a null check; RenderIndexButtonEditor calls it only in
    /// the branch where Security is set.
    /// </summary>
    private void RenderSecurityTable(RenderTreeBuilder builder, int sequence) {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "table");
        builder.AddAttribute(1, "class", "table table-sm mt-2 table-valign-center");

        builder.OpenElement(2, "tr");
        builder.AddMarkupContent(3, "<td>Domain</td>");
        builder.OpenElement(4, "td");
        builder.OpenComponent<DomainDropDownComponent>(5);
        builder.AddAttribute(6, "Value", IndexButton.Security.Domain);
        builder.AddAttribute(7, "ValueChanged", EventCallback.Factory.Create<string>(this, value => IndexButton.Security.Domain = value));
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(8, "<td></td><td>Method</td>");
        builder.OpenElement(9, "td");
        builder.OpenComponent<BasementCallSelector>(10);
        // Method is bound through a plain Action rather than an EventCallback, so a new value is
        // stored without triggering a render of this component.
        builder.AddAttribute(11, "Value", IndexButton.Security.Method);
        builder.AddAttribute(12, "ValueChanged", new Action<string>(value => IndexButton.Security.Method = value));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(13, "tr");
        builder.AddMarkupContent(14, "<td>Identifier</td>");
        builder.OpenElement(15, "td");
        builder.OpenComponent<DomainIdentifierDropDownComponent>(16);
        // The identifier picker receives the current Domain. After a domain change re-renders this
        // component, the picker gets the new domain.
        builder.AddAttribute(17, "Domain", IndexButton.Security.Domain);
        builder.AddAttribute(18, "Value", IndexButton.Security.Identifier);
        builder.AddAttribute(19, "ValueChanged", EventCallback.Factory.Create<string>(this, value => IndexButton.Security.Identifier = value));
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(20, "<td></td><td></td><td></td>");
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Renders a text box with a two-way binding to one string field. The Placeholder attribute is
    /// added only when one is given; skipping sequence 1 is allowed inside the region.
    /// EventCallback.Factory.Create infers an EventCallback of string from the setter, so each edit
    /// writes the field and re-renders this component.
    /// </summary>
    private void RenderTextBox(RenderTreeBuilder builder, int sequence, string value, Action<string> setter, Expression<Func<string>> expression, string placeholder = null) {
        builder.OpenRegion(sequence);
        builder.OpenComponent<SfTextBox>(0);
        if (placeholder != null)
            builder.AddAttribute(1, "Placeholder", placeholder);
        builder.AddAttribute(2, "Value", value);
        builder.AddAttribute(3, "ValueChanged", EventCallback.Factory.Create(this, setter));
        builder.AddAttribute(4, "ValueExpression", expression);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Renders a boolean switch bound through Checked, CheckedChanged and CheckedExpression. When
    /// refreshOnChange is set, the ValueChange event also calls StateHasChanged on this component.
    /// </summary>
    private void RenderSwitch(RenderTreeBuilder builder, int sequence, bool value, Action<bool> setter, Expression<Func<bool>> expression, bool refreshOnChange = false) {
        builder.OpenRegion(sequence);
        builder.OpenComponent<Syncfusion.Blazor.Buttons.SfSwitch<bool>>(0);
        if (refreshOnChange)
            builder.AddAttribute(1, "ValueChange", EventCallback.Factory.Create<Syncfusion.Blazor.Buttons.ChangeEventArgs<bool>>(this, new Action(StateHasChanged)));
        builder.AddAttribute(2, "Checked", value);
        builder.AddAttribute(3, "CheckedChanged", EventCallback.Factory.Create(this, setter));
        builder.AddAttribute(4, "CheckedExpression", expression);
        builder.CloseComponent();
        builder.CloseRegion();
    }
}
