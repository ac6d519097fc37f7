/*
 * Shows a "Parameters" button that opens a dialog where a menu item's parameters for a custom
 * component can be edited and checked before the dialog closes. OnInitialized builds an
 * EditContext over MenuItem.Parameters and hooks HandleRequestedValidation to it, so the Validate
 * call in Submit runs that handler, which writes messages into a store keyed by each parameter's
 * Value. Rows are drawn only for properties that pass CheckProperty and have a parameter of the
 * same name, and the selector's edits are written straight back into that parameter. After a
 * failed submit, invalidInput makes the next render flag the required rows. OnInitialized must run
 * before the first render, because the form uses editContext.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Pelvevan.Blazor.Editor.Components.General.BasementCalls;
using Pelvevan.Blazor.Models;
using Pelvevan.Models.PelvevanMenus;
using Syncfusion.Blazor.Buttons;
using System.Linq.Expressions;

namespace Pelvevan.Blazor.Editor.Components.Solution.Buildings.DynamicMenu;

public class CCParametersComponent : PelvevanSolutionComponentBase
{
    /// <summary>
    /// Filled from an ancestor that cascades a value under the name PelvevanDynamicMenu.
    /// </summary>
    [CascadingParameter(Name = nameof(PelvevanDynamicMenu))]
    public PelvevanDynamicMenu Menu { get; set; }

    [Parameter]
    public PelvevanMenuItem MenuItem { get; set; }

    [Parameter]
    public CustomComponentInfo CustomComponent { get; set; }

    [Parameter]
    public bool IsVisible { get; set; }

    /// <summary>
    /// Created once in OnInitialized over the MenuItem.Parameters collection. If a new MenuItem
    /// arrives later, this context is not rebuilt.
    /// </summary>
    private EditContext? editContext;

    /// <summary>
    /// Bound to editContext. Messages added here show up in each row's ValidationMessage and count
    /// toward Validate's result.
    /// </summary>
    private ValidationMessageStore? messageStore;

    /// <summary>
    /// Set only by Submit. It stays true from a failed submit until a later submit succeeds, and
    /// while true each required row is drawn as invalid.
    /// </summary>
    public bool invalidInput { get; set; } = false;

    protected override void OnInitialized()
    {
        editContext = new EditContext(MenuItem.Parameters);

        editContext.OnValidationRequested += HandleRequestedValidation;

        messageStore = new ValidationMessageStore(editContext);
    }

    /// <summary>
    /// Hides a property when its Name is one of four fixed strings. For example, a property named
    /// "Action" gets no row, while one named "Title" does. Only the name is compared, not the
    /// property's type.
    /// </summary>
    private bool CheckProperty(CustomComponentPropertyInfo property)
    {
        switch (property.Name)
        {
            case "CascadingParameter": return false;
            case "EventCallBack": return false;
            case "CallBack": return false;
            case "Action": return false;
            default: return true;
        }
    }
    /// <summary>
    /// The store is cleared first so messages from an earlier submit do not linger. Validate then
    /// raises OnValidationRequested, which runs HandleRequestedValidation and the
    /// DataAnnotationsValidator, and it returns true only when no messages remain.
    /// </summary>
    private async Task Submit(EditContext context)
    {
        messageStore?.Clear();

        if (context.Validate())
        {
            invalidInput = false;
            // With this false, the next render passes false to the dialog's Visible, which closes
            // it.
            IsVisible = false;
        }
        else
        {
            invalidInput = true;
        }
    }
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "button");
        __builder.AddAttribute(1, "type", "button");
        __builder.AddAttribute(2, "class", "btn btn-primary btn-sm");
        // This button only opens the dialog. Closing happens through the dialog's close icon or a
        // successful submit.
        __builder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => IsVisible = true));
        __builder.AddContent(4, "Parameters");
        __builder.CloseElement();
        // Without a menu item or component description, only the button is drawn and there is no
        // dialog.
        if (MenuItem is not null && CustomComponent is not null)
        {
            __builder.OpenComponent<Syncfusion.Blazor.Popups.SfDialog>(5);
            __builder.AddComponentParameter(6, "ShowCloseIcon", true);
            __builder.AddComponentParameter(7, "Width", "35%");
            __builder.AddComponentParameter(8, "Visible", IsVisible);
            // Two-way binding: when the close icon hides the dialog, false comes back here and is
            // kept in IsVisible, so a later render does not reopen it.
            __builder.AddComponentParameter(9, "VisibleChanged", EventCallback.Factory.Create<bool>(this, EventCallback.Factory.CreateInferred(this, __value => IsVisible = __value, IsVisible)));
            __builder.AddAttribute(10, "ChildContent", (RenderFragment)((__builder2) =>
            {
                __builder2.OpenComponent<Syncfusion.Blazor.Popups.DialogTemplates>(11);
                __builder2.AddAttribute(12, "Header", (RenderFragment)((__builder3) =>
                {
                    __builder3.OpenElement(13, "div");
                    __builder3.OpenElement(14, "nav");
                    __builder3.AddAttribute(15, "aria-label", "breadcrumb m-0");
                    __builder3.OpenElement(16, "ol");
                    __builder3.AddAttribute(17, "class", "breadcrumb bg-white m-0");
                    __builder3.OpenElement(18, "li");
                    __builder3.AddAttribute(19, "class", "breadcrumb-item");
                    // The breadcrumb shows the component's name followed by a fixed "Parameters"
                    // entry.
                    __builder3.AddContent(20, CustomComponent.Name);
                    __builder3.CloseElement();
                    __builder3.AddMarkupContent(21, "\n                            ");
                    __builder3.AddMarkupContent(22, "<li class=\"breadcrumb-item active\">Parameters</li>");
                    __builder3.CloseElement();
                    __builder3.CloseElement();
                    __builder3.CloseElement();
                }
                ));
                __builder2.AddAttribute(23, "Content", (RenderFragment)((__builder3) =>
                {
                    __builder3.OpenElement(24, "div");
                    __builder3.AddAttribute(25, "class", "card w-100");
                    __builder3.OpenElement(26, "div");
                    __builder3.AddAttribute(27, "class", "card-body");
                    __builder3.OpenComponent<Microsoft.AspNetCore.Components.Forms.EditForm>(28);
                    // The form gets the prepared context rather than a Model, so the hooked
                    // handler and the message store take part in its validation.
                    __builder3.AddComponentParameter(29, "EditContext", editContext);
                    __builder3.AddComponentParameter(30, "OnSubmit", EventCallback.Factory.Create<EditContext>(this, Submit));
                    __builder3.AddAttribute(31, "ChildContent", (RenderFragment<EditContext>)((context) => (__builder4) =>
                    {
                        __builder4.OpenComponent<Microsoft.AspNetCore.Components.Forms.DataAnnotationsValidator>(32);
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(33, "\n                            ");
                        __builder4.OpenElement(34, "table");
                        __builder4.AddAttribute(35, "class", "table table-sm hover");
                        __builder4.AddMarkupContent(36, "<thead><tr><th class=\"text-nowrap\">Property Name</th>\n                                        <th class=\"text-nowrap\">Value</th></tr></thead>\n                                ");
                        __builder4.OpenElement(37, "tbody");
                        // The loop runs over the component's properties, not the parameters, so
                        // rows follow the order of Properties.
                        foreach (var property in CustomComponent.Properties)
                        {
                            if (CheckProperty(property))
                            {
                                // Each shown property expects a parameter with the same name. If
                                // none exists, the row is skipped.
                                var parameter = MenuItem.Parameters.FirstOrDefault(x => x.PropertyName == property.Name);
                                if (parameter is null)
                                {
                                    continue;
                                }
                                __builder4.OpenElement(38, "tr");
                                __builder4.OpenElement(39, "td");
                                __builder4.AddContent(40, property.Name);
                                __builder4.CloseElement();
                                __builder4.AddMarkupContent(41, "\n                                                ");
                                __builder4.OpenElement(42, "td");
                                __builder4.OpenElement(43, "div");
                                __builder4.OpenComponent<BasementCallSelector>(44);
                                // Marks a row invalid only after a failed submit and only when its
                                // property is required. Rows for optional properties are never
                                // flagged.
                                __builder4.AddComponentParameter(45, "Invalid", invalidInput && property.Required);
                                __builder4.AddComponentParameter(46, "Value", parameter.Value);
                                // Writes the edited text into the same parameter object that the
                                // EditContext model holds, so the next validation sees it.
                                __builder4.AddComponentParameter(47, "ValueChanged", (Action<string>)((__value) => parameter.Value = __value));
                                __builder4.CloseComponent();
                                __builder4.AddMarkupContent(48, "\n                                                        ");
                                __builder4.OpenComponent<ValidationMessage<string>>(49);
                                // Points at the same object and property that
                                // HandleRequestedValidation uses in messageStore.Add, so the
                                // messages for this parameter appear under this row.
                                __builder4.AddComponentParameter(50, "For", (Expression<Func<string>>)(() => parameter.Value));
                                __builder4.CloseComponent();
                                __builder4.CloseElement();
                                __builder4.CloseElement();
                                __builder4.CloseElement();
                            }
                        }
                        // Only an empty parameter list shows the placeholder row. If there are
                        // parameters but none match a shown property, the table body stays empty.
                        if (MenuItem.Parameters.Count == 0)
                        {
                            __builder4.AddMarkupContent(51, "<tr><td>No Parameter</td>\n                                            <td></td></tr>");
                        }
                        __builder4.CloseElement();
                        __builder4.CloseElement();
                        __builder4.AddMarkupContent(52, "\n                            ");
                        __builder4.AddMarkupContent(53, "<div class=\"d-flex justify-content-end mt-2\"><button class=\"btn btn-primary\" type=\"submit\">Save</button></div>");
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.CloseElement();
                    __builder3.CloseElement();
                }
                ));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
        }
    }

    /// <summary>
    /// Runs for each validation request. Every parameter is paired with a property by name. If the
    /// property is required and the value is null or empty, an "empty" message is added and the
    /// type check is skipped. Otherwise PropertyTypeName selects a parse check, and a failed parse
    /// adds a message only when the property is required. Example: a required Int32 with "12a" gets
    /// "Value should be a valid int", but the same value on an optional property gets no message.
    /// Type names missing from the switch are not checked.
    /// </summary>
    void HandleRequestedValidation(object sender, ValidationRequestedEventArgs args)
    {
        foreach (var item in MenuItem.Parameters)
        {
            // A parameter whose name matches no property is skipped.
            var property = CustomComponent.Properties.FirstOrDefault(x => x.Name == item.PropertyName);
            if (property is null)
            {
                continue;
            }
            var required = property.Required;
            if (required && string.IsNullOrEmpty(item.Value))
            {
                messageStore?.Add(() => item.Value, "Value cannot be empty!");
                continue;
            }
            // This repeats the lookup above, and its PropertyTypeName string chooses the case
            // below.
            var type = CustomComponent.Properties.FirstOrDefault(x => x.Name == item.PropertyName).PropertyTypeName;

            switch (type)
            {
                // Parsing without a format provider uses the current culture, so for Float,
                // Double, Decimal and the date types, whether a value such as "1.5" passes depends
                // on the culture's separators.
                case "Int32": if (!int.TryParse(item.Value, out _) && required) { messageStore?.Add(() => item.Value, "Value should be a valid int"); } break;
                case "Float": if (!float.TryParse(item.Value, out _) && required) { messageStore?.Add(() => item.Value, "Value should be a valid float"); } break;
                case "Bool": if (!bool.TryParse(item.Value, out _) && required) { messageStore?.Add(() => item.Value, "Value should be a valid bool"); } break;
                case "DateTime": if (!DateTime.TryParse(item.Value, out _) && required) { messageStore?.Add(() => item.Value, "Value should be a valid date time"); } break;
                case "Guid": if (!Guid.TryParse(item.Value, out _) && required) { messageStore?.Add(() => item.Value, "Value should be a valid Guid"); } break;
                case "Date": if (!DateOnly.TryParse(item.Value, out _) && required) { messageStore?.Add(() => item.Value, "Value should be a valid date"); } break;
                case "TimeSpan": if (!TimeSpan.TryParse(item.Value, out _) && required) { messageStore?.Add(() => item.Value, "Value should be a valid time span"); } break;
                case "Decimal": if (!decimal.TryParse(item.Value, out _) && required) { messageStore?.Add(() => item.Value, "Value should be a valid decimal"); } break;
                case "Double": if (!double.TryParse(item.Value, out _) && required) { messageStore?.Add(() => item.Value, "Value should be a valid double"); } break;

            }
        }

    }
}
