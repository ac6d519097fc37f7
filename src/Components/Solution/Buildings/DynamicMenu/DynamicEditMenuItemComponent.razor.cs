/*
 * Builds an edit form, in code rather than markup, for one item of a dynamic menu, and writes
 * every edit straight into the bound MenuItem object. The item's Type decides which rows appear.
 * Separators, links and their presets, controller-backed single items and lists, custom
 * components, and logout or profile entries each get their own mix of name, target, parameter,
 * text, switch, enable, visibility, target type, style and icon rows. The parent Menu's Type
 * filters both those rows and the list of types offered. Changing the type runs CheckItemType,
 * which clears or presets fields, restores or generates a unique name, and then notifies the
 * parent through OnUpdate. Picking a controller or a custom component rebuilds MenuItem.Parameters
 * from the chosen entity's primary key or the component's properties. OnParametersSet reloads
 * beName and selectedCustomComponent from the current Target each time the parent passes
 * parameters.
 */
using BlazorMonaco;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.JSInterop;
using Newtonsoft.Json.Linq;
using Pelvevan.Blazor.Editor.Components.General.BasementCalls;
using Pelvevan.Blazor.Editor.Components.General.IconPicker;
using Pelvevan.Blazor.Editor.Components.General;
using Pelvevan.Blazor.Editor.Components.General.Dropdowns;
using Pelvevan.Blazor.Editor.Models;
using Pelvevan.Blazor.Models;
using Pelvevan.BusinessControllers;
using Pelvevan.Models.Actions;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Models.EditModel.Solution;
using Pelvevan.Models.PelvevanMenus;
using Pelvevan.Services.EditorServices;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.SplitButtons;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Syncfusion.Blazor.Grids;
using System.Threading.Tasks;
using Pelvevan.Blazor.Editor.Components.General.StateMethodButtons;
using Pelvevan.Models;
using Parameter = Pelvevan.Models.EditModel.BusinessEntity.Parameter;

namespace Pelvevan.Blazor.Editor.Components.Solution.Buildings.DynamicMenu
{
    /// <summary>
    /// Form component for a single menu item. The Solution handed to the business entity service is
    /// not declared in this class, so it is an inherited member.
    /// </summary>
    public class DynamicEditMenuItemComponent : PelvevanSolutionComponentBase
    {
        #region Services
        [Inject] IPelvevanControllerEditService controllerEs { get; set; }
        /// <summary>
        /// Used only to find the business entity whose name matches the chosen SingleItem
        /// controller, so its primary key can become the item's parameter.
        /// </summary>
        [Inject] IBusinessEntityEditService businessEs { get; set; }
        #endregion
        #region Parameters

        /// <summary>
        /// Cascaded parent menu. Its Type ("Accordion", "UserMenu" or another) decides which rows
        /// and item types are offered, and its top-level Items are searched for name clashes.
        /// Rendering reads Menu.Type without a null check, so this value must be present whenever
        /// MenuItem is non-null.
        /// </summary>
        [CascadingParameter(Name= "PelvevanDynamicMenu")] public PelvevanDynamicMenu Menu { get; set; }

        /// <summary>
        /// Edited in place: every ValueChanged callback below assigns to its properties, so the
        /// parent holds the edits without any extra callback. When null, nothing is rendered.
        /// </summary>
        [Parameter] public PelvevanMenuItem MenuItem { get; set; }
        /// <summary>
        /// Indent for nested items. A positive value gives the item box a left margin of DepPadding
        /// + 8 pixels, so 16 gives 24px; zero or a negative value adds no margin.
        /// </summary>
        [Parameter] public int DepPadding { get; set; }


        /// <summary>
        /// Raised by CloseMenuItem to ask the parent to close this editor.
        /// </summary>
        [Parameter] public EventCallback CloseEditModel { get; set; }
        /// <summary>
        /// Raised at the end of CheckItemType, after the item's fields have been rewritten for the
        /// new type.
        /// </summary>
        [Parameter] public EventCallback OnUpdate { get; set; }

        /// <summary>
        /// Cascaded list that feeds the custom component dropdown. OnParametersSet calls
        /// FirstOrDefault on it for CustomComponent items, so it must be non-null whenever such an
        /// item is shown.
        /// </summary>
        [CascadingParameter(Name = "CustomComponentList")]
        public List<CustomComponentInfo> CustomComponentList { get; set; }
        #endregion

        #region Properties
        bool enableBasementCall = false;
        bool visibilityBasementCall = false;
        /// <summary>
        /// Set to true by CheckTarget once the free-text target gets non-empty input. Nothing in
        /// this class sets it back to false.
        /// </summary>
        bool targetFilled = false;
        /// <summary>
        /// Name of the controller chosen as target. OnParametersSet seeds it from Target for
        /// SingleItem and ListOfItems, UpdateParameterComponent replaces it on a new pick, and the
        /// ListOfItems parameter button receives it.
        /// </summary>
        string beName;
        /// <summary>
        /// Holds the value of MenuItem.Name at the moment the Name box raises ValueChange.
        /// HandleNameCaching puts it back after a type change, so a name the user typed survives
        /// switching types.
        /// </summary>
        string cacheMenuItemName;
        /// <summary>
        /// CSS class string for the preview icon. It is kept apart from MenuItem.Icon so the
        /// preview can follow each keystroke through oninput before the bound value commits. Every
        /// path that sets Icon in code also sets this.
        /// </summary>
        string iconPreviewer = "";
        bool IconChanged { get; set; }
        string singleItemParameterValue = "";
        /// <summary>
        /// Business entity found for the chosen SingleItem controller; set back to null when a
        /// controller is picked for any other type.
        /// </summary>
        BusinessEntityEditModel singleItemBSE;
        /// <summary>
        /// Metadata of the chosen custom component. Its property count decides whether the
        /// Parameters button is live, and OnCustomComponentSelect turns those properties into
        /// parameters.
        /// </summary>
        CustomComponentInfo selectedCustomComponent { get; set; }
        #endregion

        #region Rendering
        /// <summary>
        /// Sequence numbers are fixed per source position so Blazor's diff can match frames between
        /// renders. Each conditional row has its own range, so showing or hiding one row leaves the
        /// others' frames matched. The layout is an outer div, then a flex box with a shadow, then
        /// two col-6 columns: properties on the left and behaviour and appearance on the right.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Nothing to edit yet. Returning early also keeps every later MenuItem access from
            // dereferencing null.
            if (MenuItem == null)
            {
                return;
            }

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "ml-3");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "d-flex");
            builder.AddAttribute(4, "style", "box-shadow: 0px 0px 5px 0px #141313; border-radius: 5px; " + (DepPadding > 0 ? $"margin-left:{DepPadding + 8}px;" : ""));

            // Left column
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "col-6");

            // Type
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "row my-2");
            builder.AddMarkupContent(9, "<div class=\"col-3\">Type</div>");
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "col-9");
            // The Type list comes from GetMenuTypeList, so it changes with Menu.Type. The value is
            // bound two-way, and the nested DropDownListEvents hooks ValueChange to CheckItemType,
            // which rewrites the other fields for the chosen type.
            builder.OpenComponent<SfDropDownList<string, string>>(12);
            builder.AddComponentParameter(13, "DataSource", GetMenuTypeList());
            builder.AddComponentParameter(14, "Value", MenuItem.Type);
            builder.AddComponentParameter(15, "ValueChanged", EventCallback.Factory.Create<string>(this, v => MenuItem.Type = v));
            builder.AddComponentParameter(16, "ValueExpression", (System.Linq.Expressions.Expression<Func<string>>)(() => MenuItem.Type));
            builder.AddAttribute(17, "ChildContent", (RenderFragment)(childBuilder =>
            {
                childBuilder.OpenComponent<DropDownListEvents<string, string>>(18);
                childBuilder.AddComponentParameter(19, "ValueChange", EventCallback.Factory.Create<ChangeEventArgs<string, string>>(this, CheckItemType));
                childBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            // Name
            if (MenuItem.Type != "Seperator")
            {
                builder.OpenElement(20, "div");
                builder.AddAttribute(21, "class", "row my-2");
                builder.AddMarkupContent(22, "<div class=\"col-3\">Name</div>");
                builder.OpenElement(23, "div");
                builder.AddAttribute(24, "class", "col-9");
                builder.OpenComponent<SfTextBox>(25);
                // Snapshots the current name into cacheMenuItemName so a later type change can
                // restore it.
                builder.AddComponentParameter(26, "ValueChange", EventCallback.Factory.Create<Syncfusion.Blazor.Inputs.ChangedEventArgs>(this, () => cacheMenuItemName = MenuItem.Name));
                builder.AddComponentParameter(27, "Value", MenuItem.Name);
                builder.AddComponentParameter(28, "ValueChanged", EventCallback.Factory.Create<string>(this, v => MenuItem.Name = v));
                builder.AddComponentParameter(29, "ValueExpression", (System.Linq.Expressions.Expression<Func<string>>)(() => MenuItem.Name));
                builder.CloseComponent();
                // ValidationMessage needs an EditContext cascaded from an enclosing form, and
                // shows messages for the Name field only.
                builder.OpenComponent<ValidationMessage<string>>(31);
                builder.AddComponentParameter(32, "For", (System.Linq.Expressions.Expression<Func<string>>)(() => MenuItem.Name));
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();
            }

            // Target
            if (MenuItem.Type != "Seperator" && MenuItem.Type != "Logout" && MenuItem.Type != "UserProfile" && MenuItem.Type != "MainMenuItem")
            {
                // Controller-backed types pick their target with ControllerDropDownComponent. Its
                // SbeName callback runs UpdateParameterComponent, and its ControllerIcon callback
                // copies the controller's icon into both MenuItem.Icon and the preview.
                if (MenuItem.Type == "SingleItem" || MenuItem.Type == "ListOfItems")
                {
                    builder.OpenElement(33, "div");
                    builder.AddAttribute(34, "class", "row my-2");
                    builder.OpenElement(35, "div");
                    builder.AddAttribute(36, "class", "col-3 text-nowrap");
                    builder.AddContent(37, SelectTargetLabelText());
                    builder.CloseElement();
                    // SingleItem uses the full width and shows its parameters as separate rows
                    // further down. ListOfItems narrows to col-10 and puts a parameter button
                    // beside the dropdown.
                    if (MenuItem.Type == "SingleItem")
                    {
                        builder.OpenElement(38, "div");
                        builder.AddAttribute(39, "class", "col-9");
                        builder.OpenElement(40, "div");
                        builder.AddAttribute(41, "class", "row");
                        builder.OpenElement(42, "div");
                        builder.AddAttribute(43, "class", "col-12");
                        builder.OpenComponent<ControllerDropDownComponent>(44);
                        builder.AddComponentParameter(45, "SbeName", EventCallback.Factory.Create<string>(this, UpdateParameterComponent));
                        // A plain Action rather than an EventCallback, so Blazor does not
                        // re-render this component when it fires; the new icon shows on the next
                        // render.
                        builder.AddComponentParameter(46, "ControllerIcon", new Action<string>(val =>
                        {
                            MenuItem.Icon = val;
                            iconPreviewer = val;
                        }));
                        builder.AddComponentParameter(47, "Value", MenuItem.Target);
                        builder.AddComponentParameter(48, "ValueChanged", EventCallback.Factory.Create<string>(this, v => MenuItem.Target = v));
                        builder.CloseComponent();
                        builder.OpenComponent<ValidationMessage<string>>(50);
                        builder.AddComponentParameter(51, "For", (System.Linq.Expressions.Expression<Func<string>>)(() => MenuItem.Target));
                        builder.CloseComponent();
                        builder.CloseElement();
                        builder.CloseElement();
                        builder.CloseElement();
                    }
                    else
                    {
                        builder.OpenElement(52, "div");
                        builder.AddAttribute(53, "class", "col-9");
                        builder.OpenElement(54, "div");
                        builder.AddAttribute(55, "class", "row");
                        builder.OpenElement(56, "div");
                        builder.AddAttribute(57, "class", "col-10");
                        builder.OpenComponent<ControllerDropDownComponent>(58);
                        builder.AddComponentParameter(59, "SbeName", EventCallback.Factory.Create<string>(this, UpdateParameterComponent));
                        builder.AddComponentParameter(60, "ControllerIcon", new Action<string>(val =>
                        {
                            MenuItem.Icon = val;
                            iconPreviewer = val;
                        }));
                        builder.AddComponentParameter(61, "Value", MenuItem.Target);
                        builder.AddComponentParameter(62, "ValueChanged", EventCallback.Factory.Create<string>(this, v => MenuItem.Target = v));
                        builder.CloseComponent();
                        builder.OpenComponent<ValidationMessage<string>>(64);
                        builder.AddComponentParameter(65, "For", (System.Linq.Expressions.Expression<Func<string>>)(() => MenuItem.Target));
                        builder.CloseComponent();
                        builder.CloseElement();
                        builder.OpenElement(67, "div");
                        builder.AddAttribute(68, "class", "col-2 d-flex justify-content-end align-items-end mb-1");
                        // List parameters are edited in a separate component that gets the item
                        // and the currently chosen controller name.
                        builder.OpenComponent<DynamicMenuParametersComponent>(69);
                        builder.AddComponentParameter(70, "MenuItem", MenuItem);
                        builder.AddComponentParameter(71, "BeName", beName);
                        builder.CloseComponent();
                        builder.CloseElement();
                        builder.CloseElement();
                        builder.CloseElement();
                    }
                    builder.CloseElement();
                }
                else if (MenuItem.Type == "CustomComponent")
                {
                    builder.OpenElement(72, "div");
                    builder.AddAttribute(73, "class", "row my-2");
                    builder.OpenElement(74, "div");
                    builder.AddAttribute(75, "class", "col-3 text-nowrap");
                    builder.AddContent(76, SelectTargetLabelText());
                    builder.CloseElement();
                    builder.OpenElement(78, "div");
                    builder.AddAttribute(79, "class", "col-9");
                    builder.OpenElement(80, "div");
                    builder.AddAttribute(81, "class", "row");
                    builder.OpenElement(82, "div");
                    builder.AddAttribute(83, "class", "col-10");
                    // Text shows each component's Name, while the Value written to Target is its
                    // FullName. OnParametersSet matches on that FullName. Filtering matches any
                    // substring of the text.
                    builder.OpenComponent<SfDropDownList<string, CustomComponentInfo>>(84);
                    builder.AddComponentParameter(85, "DataSource", CustomComponentList);
                    builder.AddComponentParameter(86, "AllowFiltering", true);
                    builder.AddComponentParameter(87, "FilterType", Syncfusion.Blazor.DropDowns.FilterType.Contains);
                    builder.AddComponentParameter(88, "Value", MenuItem.Target);
                    builder.AddComponentParameter(89, "ValueChanged", EventCallback.Factory.Create<string>(this, v => MenuItem.Target = v));
                    builder.AddComponentParameter(90, "ValueExpression", (System.Linq.Expressions.Expression<Func<string>>)(() => MenuItem.Target));
                    builder.AddAttribute(91, "ChildContent", (RenderFragment)(childBuilder =>
                    {
                        childBuilder.OpenComponent<DropDownListEvents<string, CustomComponentInfo>>(92);
                        // OnValueSelect fires when the user picks an entry, and
                        // OnCustomComponentSelect then rebuilds the item's parameters from that
                        // component.
                        childBuilder.AddComponentParameter(93, "OnValueSelect", EventCallback.Factory.Create<SelectEventArgs<CustomComponentInfo>>(this, OnCustomComponentSelect));
                        childBuilder.CloseComponent();
                        childBuilder.OpenComponent<DropDownListFieldSettings>(95);
                        childBuilder.AddComponentParameter(96, "Text", "Name");
                        childBuilder.AddComponentParameter(97, "Value", "FullName");
                        childBuilder.CloseComponent();
                    }));
                    builder.CloseComponent();
                    builder.OpenComponent<ValidationMessage<string>>(99);
                    builder.AddComponentParameter(100, "For", (System.Linq.Expressions.Expression<Func<string>>)(() => MenuItem.Target));
                    builder.CloseComponent();
                    builder.CloseElement();
                    builder.OpenElement(102, "div");
                    builder.AddAttribute(103, "class", "col-2 d-flex justify-content-end align-items-end mb-1");
                    // The Parameters button is live when a target is set and either no component
                    // has been resolved or the resolved one has at least one property. For
                    // example, a target whose component has zero properties gets the disabled
                    // placeholder. A target not found in the list leaves selectedCustomComponent
                    // null, which is passed on as is.
                    if (!string.IsNullOrEmpty(MenuItem.Target) && (selectedCustomComponent == null || selectedCustomComponent.Properties.Count != 0))
                    {
                        builder.OpenComponent<CCParametersComponent>(104);
                        builder.AddComponentParameter(105, "MenuItem", MenuItem);
                        builder.AddComponentParameter(106, "CustomComponent", selectedCustomComponent);
                        builder.CloseComponent();
                    }
                    else
                    {
                        builder.OpenElement(107, "button");
                        builder.AddAttribute(108, "type", "button");
                        builder.AddAttribute(109, "class", "align-self-start btn btn-primary btn-sm mt-1");
                        builder.AddAttribute(110, "disabled", true);
                        builder.AddContent(111, "Parameters");
                        builder.CloseElement();
                    }
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                }
                else
                {
                    builder.OpenElement(112, "div");
                    builder.AddAttribute(113, "class", "row my-2");
                    builder.OpenElement(114, "div");
                    builder.AddAttribute(115, "class", "col-3");
                    builder.AddContent(116, SelectTargetLabelText());
                    builder.CloseElement();
                    builder.OpenElement(118, "div");
                    builder.AddAttribute(119, "class", "col-9");
                    builder.OpenComponent<SfTextBox>(120);
                    builder.AddComponentParameter(121, "oninput", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.ChangeEventArgs>(this, e => CheckTarget(e.Value.ToString())));
                    builder.AddComponentParameter(122, "Placeholder", TargetPlaceHolder());
                    builder.AddComponentParameter(123, "Value", MenuItem.Target);
                    builder.AddComponentParameter(124, "ValueChanged", EventCallback.Factory.Create<string>(this, v => MenuItem.Target = v));
                    builder.AddComponentParameter(125, "ValueExpression", (System.Linq.Expressions.Expression<Func<string>>)(() => MenuItem.Target));
                    builder.CloseComponent();
                    builder.OpenComponent<ValidationMessage<string>>(127);
                    builder.AddComponentParameter(128, "For", (System.Linq.Expressions.Expression<Func<string>>)(() => MenuItem.Target));
                    builder.CloseComponent();
                    builder.CloseElement();
                    builder.CloseElement();
                }
            }

            // Single item parameters
            if (MenuItem.Type == "SingleItem" && MenuItem.Parameters != null)
            {
                foreach (var parameter in MenuItem.Parameters)
                {
                    if (parameter != null)
                    {
                        builder.OpenElement(129, "div");
                        builder.AddAttribute(130, "class", "row my-2");
                        builder.OpenElement(131, "div");
                        builder.AddAttribute(132, "class", "col-3");
                        builder.AddContent(133, parameter.PropertyName);
                        builder.CloseElement();
                        builder.OpenElement(135, "div");
                        builder.AddAttribute(136, "class", "col-9");
                        builder.OpenComponent<BasementCallSelector>(137);
                        builder.AddComponentParameter(138, "Value", parameter.Value);
                        builder.AddComponentParameter(139, "ValueChanged", new Action<string>(v => parameter.Value = v));
                        builder.CloseComponent();
                        builder.CloseElement();
                        builder.CloseElement();
                    }
                }
            }

            // Text
            if (MenuItem.Type == "MainMenuItem" || MenuItem.Type == "ListOfItems" || MenuItem.Type == "SingleItem" || MenuItem.Type == "Link")
            {
                builder.OpenElement(140, "div");
                builder.AddAttribute(141, "class", "row my-2");
                builder.AddMarkupContent(142, "<div class=\"col-3\">Text</div>");
                builder.OpenElement(143, "div");
                builder.AddAttribute(144, "class", "col-9");
                builder.OpenComponent<SfTextBox>(145);
                builder.AddComponentParameter(146, "Placeholder", MenuItem.Name);
                builder.AddComponentParameter(147, "Value", MenuItem.Text);
                builder.AddComponentParameter(148, "ValueChanged", EventCallback.Factory.Create<string>(this, v => MenuItem.Text = v));
                builder.AddComponentParameter(149, "ValueExpression", (System.Linq.Expressions.Expression<Func<string>>)(() => MenuItem.Text));
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();
            }

            // Open on click
            if (MenuItem.Type == "MainMenuItem" && Menu.Type == "Accordion")
            {
                builder.OpenElement(150, "div");
                builder.AddAttribute(151, "class", "row my-2");
                builder.AddMarkupContent(152, "<div class=\"col-3\">Open on Click</div>");
                builder.OpenElement(153, "div");
                builder.AddAttribute(154, "class", "col-9");
                builder.OpenComponent<SfSwitch<bool>>(155);
                builder.AddComponentParameter(156, "Checked", MenuItem.OpenOnClick);
                builder.AddComponentParameter(157, "CheckedChanged", EventCallback.Factory.Create<bool>(this, v => MenuItem.OpenOnClick = v));
                builder.AddComponentParameter(158, "CheckedExpression", (System.Linq.Expressions.Expression<Func<bool>>)(() => MenuItem.OpenOnClick));
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();
            }

            // Inherit style
            if (Menu.Type == "Accordion" && (MenuItem.Type == "Logout" || MenuItem.Type == "UserProfile" || MenuItem.Type == "CustomComponent"))
            {
                builder.OpenElement(159, "div");
                builder.AddAttribute(160, "class", "row my-2");
                builder.AddMarkupContent(161, "<div class=\"col-3\">Inherit Style</div>");
                builder.OpenElement(162, "div");
                builder.AddAttribute(163, "class", "col-9");
                builder.OpenComponent<SfSwitch<bool>>(164);
                builder.AddComponentParameter(165, "Checked", MenuItem.InheritStyle);
                builder.AddComponentParameter(166, "CheckedChanged", EventCallback.Factory.Create<bool>(this, v => MenuItem.InheritStyle = v));
                builder.AddComponentParameter(167, "CheckedExpression", (System.Linq.Expressions.Expression<Func<bool>>)(() => MenuItem.InheritStyle));
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();
            }

            // Expanded
            if (Menu.Type == "Accordion" && MenuItem.Type != "CustomComponent" && MenuItem.Type != "ListOfItems" && MenuItem.Type != "SingleItem" && MenuItem.Type != "Seperator" && MenuItem.Type != "Logout" && MenuItem.Type != "UserProfile" && MenuItem.Items.Count > 0)
            {
                builder.OpenElement(168, "div");
                builder.AddAttribute(169, "class", "row my-2");
                builder.AddMarkupContent(170, "<div class=\"col-3\">Expanded</div>");
                builder.OpenElement(171, "div");
                builder.AddAttribute(172, "class", "col-9");
                builder.OpenComponent<SfSwitch<bool>>(173);
                builder.AddComponentParameter(174, "Checked", MenuItem.Expanded);
                builder.AddComponentParameter(175, "CheckedChanged", EventCallback.Factory.Create<bool>(this, v => MenuItem.Expanded = v));
                builder.AddComponentParameter(176, "CheckedExpression", (System.Linq.Expressions.Expression<Func<bool>>)(() => MenuItem.Expanded));
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();
            }

            // Closes the left column.
            builder.CloseElement();

            // Right column
            builder.OpenElement(178, "div");
            builder.AddAttribute(179, "class", "col-6");

            // Enable
            if (MenuItem.Type != "Seperator" && MenuItem.Type != "CustomComponent" && MenuItem.Type != "Logout" && MenuItem.Type != "UserProfile")
            {
                builder.OpenElement(180, "div");
                builder.AddAttribute(181, "class", "row my-2");
                builder.AddMarkupContent(182, "<div class=\"col-3\">Enable</div>");
                builder.OpenElement(183, "div");
                builder.AddAttribute(184, "class", "col-9");
                builder.OpenComponent<TriStateMethodActionButtons>(185);
                builder.AddComponentParameter(186, "FalseLabel", "Disable");
                builder.AddComponentParameter(187, "TrueLabel", "Enable");
                builder.AddComponentParameter(188, "SourceAction", "Enable");
                builder.AddComponentParameter(189, "Value", MenuItem.Enable);
                builder.AddComponentParameter(190, "ValueChanged", EventCallback.Factory.Create<string>(this, v => MenuItem.Enable = v));
                builder.AddComponentParameter(191, "MethodCallerAction", MenuItem.EnableMethodAction);
                builder.AddComponentParameter(192, "MethodCallerActionChanged", EventCallback.Factory.Create<MethodCallerAction>(this, v => MenuItem.EnableMethodAction = v));
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();
            }

            // Visibility
            builder.OpenElement(193, "div");
            builder.AddAttribute(194, "class", "row my-2");
            builder.AddMarkupContent(195, "<div class=\"col-3\">Visibility</div>");
            builder.OpenElement(196, "div");
            builder.AddAttribute(197, "class", "col-9");
            builder.OpenComponent<TriStateMethodActionButtons>(198);
            builder.AddComponentParameter(199, "TrueLabel", "Visible");
            builder.AddComponentParameter(200, "FalseLabel", "Hidden");
            builder.AddComponentParameter(201, "SourceAction", "Visible");
            builder.AddComponentParameter(202, "Value", MenuItem.Visibility);
            builder.AddComponentParameter(203, "ValueChanged", EventCallback.Factory.Create<string>(this, v => MenuItem.Visibility = v));
            builder.AddComponentParameter(204, "MethodCallerAction", MenuItem.VisibilityMethodAction);
            builder.AddComponentParameter(205, "MethodCallerActionChanged", EventCallback.Factory.Create<MethodCallerAction>(this, v => MenuItem.VisibilityMethodAction = v));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            // Target type
            if (MenuItem.Type == "Link" || MenuItem.Type == "SingleItem" || MenuItem.Type == "ListOfItems")
            {
                builder.OpenElement(206, "div");
                builder.AddAttribute(207, "class", "row my-2");
                builder.AddMarkupContent(208, "<div class=\"col-3\">Target Type</div>");
                builder.OpenElement(209, "div");
                builder.AddAttribute(210, "class", "col-9");
                builder.OpenElement(211, "div");
                builder.AddAttribute(212, "class", "btn-group p-0 m-0 d-flex py-2");
                builder.AddAttribute(213, "role", "group");
                builder.OpenElement(214, "button");
                builder.AddAttribute(215, "class", "btn btn-outline-secondary px-1 py-0 " + (MenuItem.TargetType == "_self" ? "active" : ""));
                builder.AddAttribute(216, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => MenuItem.TargetType = "_self"));
                builder.AddEventPreventDefaultAttribute(217, "onclick", true);
                builder.AddContent(218, "Same Tab");
                builder.CloseElement();
                builder.OpenElement(220, "button");
                builder.AddAttribute(221, "class", "btn btn-outline-secondary px-1 py-0 " + (MenuItem.TargetType == "_blank" ? "active" : ""));
                builder.AddAttribute(222, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => MenuItem.TargetType = "_blank"));
                builder.AddEventPreventDefaultAttribute(223, "onclick", true);
                builder.AddContent(224, "New Window");
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }

            // Style
            builder.OpenElement(225, "div");
            builder.AddAttribute(226, "class", "row my-2");
            builder.AddMarkupContent(227, "<div class=\"col-3\">Style</div>");
            builder.OpenElement(228, "div");
            builder.AddAttribute(229, "class", "col-9");
            builder.OpenComponent<SfTextBox>(230);
            builder.AddComponentParameter(231, "Value", MenuItem.Style);
            builder.AddComponentParameter(232, "ValueChanged", EventCallback.Factory.Create<string>(this, v => MenuItem.Style = v));
            builder.AddComponentParameter(233, "ValueExpression", (System.Linq.Expressions.Expression<Func<string>>)(() => MenuItem.Style));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            // Icon
            if (MenuItem.Type == "MainMenuItem" || MenuItem.Type == "ThemeSelector" || MenuItem.Type == "ListOfItems" || MenuItem.Type == "SingleItem"
                || MenuItem.Type == "Link" || MenuItem.Type == "Link (MyProfile)" || MenuItem.Type == "Link (Security)" || MenuItem.Type == "Link (Home)"
                || MenuItem.InheritStyle)
            {
                builder.OpenElement(234, "div");
                builder.AddAttribute(235, "class", "row my-2");
                builder.AddMarkupContent(236, "<div class=\"col-3\">Icon</div>");
                builder.OpenElement(237, "div");
                builder.AddAttribute(238, "class", "col-9");
                builder.OpenElement(239, "div");
                builder.AddAttribute(240, "class", "row");
                builder.OpenElement(241, "div");
                builder.AddAttribute(242, "class", "col");
                builder.OpenElement(243, "div");
                builder.AddAttribute(244, "class", "d-flex absolute-text-button-wrapper icon-picker");
                builder.OpenComponent<SfTextBox>(245);
                // oninput moves the preview on every keystroke, while ValueChanged commits
                // MenuItem.Icon only when the textbox raises its change.
                builder.AddComponentParameter(246, "oninput", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.ChangeEventArgs>(this, x => iconPreviewer = x.Value.ToString()));
                builder.AddComponentParameter(247, "Value", MenuItem.Icon);
                builder.AddComponentParameter(248, "ValueChanged", EventCallback.Factory.Create<string>(this, v => MenuItem.Icon = v));
                builder.AddComponentParameter(249, "ValueExpression", (System.Linq.Expressions.Expression<Func<string>>)(() => MenuItem.Icon));
                builder.CloseComponent();
                // An icon chosen in the picker sets both the stored icon and the preview at once.
                builder.OpenComponent<Pelvevan.Blazor.Editor.Components.General.IconPicker.IconPicker>(251);
                builder.AddComponentParameter(252, "IconPicked", EventCallback.Factory.Create<string>(this, value =>
                {
                    MenuItem.Icon = value;
                    iconPreviewer = value;
                }));
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();
                builder.OpenElement(254, "div");
                builder.AddAttribute(255, "class", "col d-flex justify-content-center align-self-center");
                // Preview element whose class is the current icon string, so an icon-font class
                // such as "fas fa-home" draws the glyph.
                builder.OpenElement(256, "i");
                builder.AddAttribute(257, "class", iconPreviewer);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }

            // Closes the right column, the flex box and the outer div, in that order.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }
        #endregion

        #region Control events
        /// <summary>
        /// Forwards the close request to the parent.
        /// </summary>
        async Task CloseMenuItem()
        {
            await CloseEditModel.InvokeAsync();
        }
        /// <summary>
        /// Only non-empty input sets targetFilled. Clearing the box leaves the flag as it was.
        /// </summary>
        void CheckTarget(string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                targetFilled = true;
                StateHasChanged();
            }

        }
        /// <summary>
        /// Seeds the preview from an icon the item already has, so a saved item shows its icon on
        /// first render. It runs once per component instance.
        /// </summary>
        protected override void OnInitialized()
        {
            if (MenuItem != null)
            {
                if (!string.IsNullOrEmpty(MenuItem.Icon))
                {
                    iconPreviewer = MenuItem.Icon;
                    StateHasChanged();
                }

            }
        }
        /// <summary>
        /// Runs on every parameter update, not just the first, so beName and the resolved custom
        /// component always follow the current Target.
        /// </summary>
        protected override void OnParametersSet()
        {
            if (MenuItem == null)
            {
                return;
            }
            if (MenuItem.Type == "SingleItem" || MenuItem.Type == "ListOfItems")
            {
                beName = MenuItem.Target;
            }
            if (MenuItem.Type == "CustomComponent")
            {
                // Resolves the component by FullName, which is the value the custom component
                // dropdown writes into Target. An empty or unmatched target gives null.
                selectedCustomComponent = CustomComponentList.FirstOrDefault(x => x.FullName == MenuItem.Target);
            }
            StateHasChanged();
        }
        /// <summary>
        /// Label for the Target row. For example, SingleItem and ListOfItems both read "Controller
        /// Name", while the link presets fall through to an empty label.
        /// </summary>
        string SelectTargetLabelText()
        {
            return MenuItem.Type switch
            {
                "SingleItem" => "Controller Name",
                "ListOfItems" => "Controller Name",
                "CustomComponent" => "Component Name",
                "ThemeSelector" => "Target Text",
                "Link" => "Link",
                _ => ""
            };
        }
        /// <summary>
        /// Only Link gets a hint, showing that both absolute addresses and relative paths are
        /// accepted.
        /// </summary>
        string TargetPlaceHolder()
        {
            if (MenuItem.Type == "Link")
            {
                return "www.yourwebsite.com or /somepage";
            }
            return "";
        }
        /// <summary>
        /// Called when a controller is picked. For SingleItem it finds the business entity with
        /// that name, then the base entity whose Behaviour is "Main", then the matching entry in
        /// BaseEntities. If both lookups succeed, it replaces the parameters with one empty-valued
        /// entry named after the primary-key property. For example, a main entity keyed on "Id"
        /// yields a single "Id" parameter row. If either lookup misses, the parameters are left as
        /// they were.
        /// </summary>
        async Task UpdateParameterComponent(string value)
        {
            beName = value;
            if (MenuItem.Type == "SingleItem")
            {
                singleItemBSE = businessEs.GetList(Solution).FirstOrDefault(x => x.Name == beName);
                var mainBaseEntity = singleItemBSE.BaseEntity.FirstOrDefault(x => x.Behaviour == "Main");
                if (mainBaseEntity != null)
                {
                    var mainBse = singleItemBSE.BaseEntities.FirstOrDefault(x => x.Name == mainBaseEntity.Name);
                    if (mainBse != null)
                    {
                        MenuItem.Parameters.Clear();
                        // If no property is flagged as the primary key, the parameter gets an
                        // empty name instead of null.
                        var primKey = mainBse.Properties.Property.FirstOrDefault(x => x.PrimaryKey)?.BaseEntityPropertyName;
                        MenuItem.Parameters.Add(new Parameter()
                        {
                            PropertyName = primKey ?? "",
                            Value = ""
                        });
                    }
                }
            }
            else
            {
                // For ListOfItems only the new beName matters; its parameters are handled by
                // DynamicMenuParametersComponent.
                singleItemBSE = null;
            }


            // Routed through InvokeAsync so the re-render runs on the renderer's synchronization
            // context.
            await InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// Reacts to a new type in args.Value by resetting or presetting fields, then notifies the
        /// parent.
        /// </summary>
        async Task CheckItemType(ChangeEventArgs<string, string> args)
        {

            string value = args.Value;


            switch(value)
            {
                // A separator only gets its fixed name. Icon, target and text are left as they
                // were.
                case "Seperator":
                    {
                        MenuItem.Name = "Seperator";
                        break;
                    }
                // Custom components keep their parameters here; OnCustomComponentSelect replaces
                // them when a component is picked.
                case "CustomComponent":
                    {
                        HandleNameCaching();
                        ClearMenuItem();
                        break;
                    }
                // Parameters belong to the previous target, so controller-backed types also empty
                // the list before a new controller is chosen.
                case "ListOfItems":
                    {
                        HandleNameCaching();
                        ClearMenuItem();
                        MenuItem.Parameters.Clear();
                        break;
                    }
                case "SingleItem":
                    {
                        HandleNameCaching();
                        ClearMenuItem();
                        MenuItem.Parameters.Clear();
                        break;
                    }
                // The presets fill in icon, route and name. HandleNameCaching runs first, so the
                // preset name always wins: choosing "Link (Home)" ends with Name "Home", Target
                // "/" and icon "fas fa-home".
                case "Link (Home)":
                    {
                        HandleNameCaching();
                        MenuItem.Icon = "fas fa-home";
                        iconPreviewer = MenuItem.Icon;
                        MenuItem.Target = "/";
                        MenuItem.Name = "Home";
                        break;
                    }
                case "Link (MyProfile)":
                    {
                        HandleNameCaching();
                        MenuItem.Icon = "fas fa-user";
                        iconPreviewer = MenuItem.Icon;
                        MenuItem.Target = "/MyProfile";
                        MenuItem.Name = "My profile";
                        break;
                    }
                case "Link (Security)":
                    {
                        HandleNameCaching();
                        MenuItem.Icon = "fas fa-key";
                        iconPreviewer = MenuItem.Icon;
                        MenuItem.Target = "/MySecurity";
                        MenuItem.Name = "Security";
                        break;
                    }
                default:
                    {
                        // ClearMenuItem and HandleNameCaching touch different fields, so their
                        // order here does not change the result.
                        ClearMenuItem();
                        HandleNameCaching();
                        break;
                    }
            }
            
            // Raised after every branch, so the parent sees the rewritten item.
            await OnUpdate.InvokeAsync();

        }

        /// <summary>
        /// Resets icon (including the preview), target and text. Name, parameters, switches,
        /// Enable, Visibility and Style are left untouched.
        /// </summary>
        void ClearMenuItem()
        {
            MenuItem.Icon = "";
            iconPreviewer = MenuItem.Icon;
            MenuItem.Target = "";
            MenuItem.Text = "";
        }

        /// <summary>
        /// Restores a name the user typed if one was cached. Otherwise it asks CheckNewItemName for
        /// a unique one and swaps any "Seperator" for "New Item". For example, a separator becoming
        /// a link while another item is already called "New Item" comes back from CheckNewItemName
        /// as "Seperator1" and ends here as "New Item1".
        /// </summary>
        void HandleNameCaching()
        {
            if(!string.IsNullOrEmpty(cacheMenuItemName))
            {
                MenuItem.Name = cacheMenuItemName;
            }
            else
            {
                MenuItem.Name = CheckNewItemName(MenuItem);
                if(MenuItem.Name.Contains("Seperator"))
                {
                    MenuItem.Name = Regex.Replace(MenuItem.Name, "Seperator", "New Item");
                }
            }
        }
        /// <summary>
        /// Checks the name only against the menu's top-level Items. The first check skips the item
        /// itself, and any clash adds the first numeric suffix not yet taken, trying at most
        /// Menu.Items.Count suffixes. For example, with "Link" and "Link1" already present, another
        /// item named "Link" gets "Link2".
        /// </summary>
        string CheckNewItemName(PelvevanMenuItem menuItem)
        {
            string prevName = menuItem.Name;

            if(prevName.Contains("Seperator"))
            {
                prevName = Regex.Replace(prevName, "Seperator", "New Item");
            }

            int counter = 0;

            if (Menu.Items.Any(x => x != menuItem && x.Name == prevName))
            {
                for (int i = Menu.Items.Count; i > 0; i--)
                {
                    counter++;
                    if (!Menu.Items.Any(x => x.Name == prevName + counter.ToString()))
                    {
                        break;
                    }
                }
                // The suffix is added to the unchanged menuItem.Name rather than prevName, so a
                // separator name comes back as, for example, "Seperator1", and HandleNameCaching
                // then rewrites it.
                prevName = menuItem.Name + counter.ToString();

            }

            return prevName;
        }
        /// <summary>
        /// Replaces the parameters with one entry per property of the picked component, named after
        /// each property and with no value set. A component with properties Title and Count gives
        /// two entries.
        /// </summary>
        void OnCustomComponentSelect(SelectEventArgs<CustomComponentInfo> args)
        {
            selectedCustomComponent = args.ItemData;
            MenuItem.Parameters.Clear();

            foreach(var item in selectedCustomComponent.Properties)
            {
                MenuItem.Parameters.Add(new Parameter()
                {
                    PropertyName = item.Name
                });
            }

        }

        /// <summary>
        /// Starts from the menu model's type list plus the three link presets. Accordion menus get
        /// every type, UserMenu drops MainMenuItem, UserProfile and CustomComponent, and any other
        /// menu type drops only UserProfile and CustomComponent. It is called on every render.
        /// </summary>
        public List<string> GetMenuTypeList()
        {
            var defaultType = new List<string>()
            {
                "Link (Home)",
                "Link (MyProfile)",
                "Link (Security)"
            };
            var type = PelvevanDynamicMenu.GetMenuItemTypeList();
            type.AddRange(defaultType);

            if(Menu.Type == "Accordion")
            {
                return type;
            }
            else
            {
                if (Menu.Type == "UserMenu")
                {
                    return type.Where(x => x != "MainMenuItem" && x != "UserProfile" && x != "CustomComponent").ToList();
                }
                else
                {
                    return type.Where(x => x != "UserProfile" && x != "CustomComponent").ToList();
                }
            }

        }
        #endregion
    }
}
