/*
 * Shows the SMTP, sender, email template and external account duration settings of one
 * PelvevanUserManagement as Syncfusion input boxes that write straight back into the model.
 * OnParametersSet keeps exactly one PropertyChanged subscription on whichever instance is
 * currently passed in, moving it when the parameter switches to another instance. Dispose removes
 * that subscription, so the model no longer holds a reference to this component after it leaves
 * the page.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Application;
using Pelvevan.Configuration;
using Syncfusion.Blazor.Inputs;
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Pelvevan.Blazor.Editor.Components;

/// <summary>
/// Panel for the mail settings of one PelvevanUserManagement. It listens for property changes so that
/// any edit marks the configuration as changed and redraws the panel.
/// </summary>
public class PelvevanUserManagementComponent : PelvevanSolutionComponentBase, IDisposable
{
    /// <summary>
    /// The instance that currently carries this component's handler. It is kept apart from the
    /// parameter because, after a parameter change, it still names the old instance until
    /// OnParametersSet moves the handler.
    /// </summary>
    private PelvevanUserManagement subscribedPelvevanUserManagement;

    /// <summary>
    /// Must be non-null whenever the component renders, because BuildRenderTree reads its
    /// properties without a null check.
    /// </summary>
    [Parameter] public PelvevanUserManagement PelvevanUserManagement { get; set; }
    [Parameter] public EventCallback<PelvevanUserManagement> OnRemove { get; set; }

    /// <summary>
    /// Each input is bound two ways by a Value, ValueChanged and ValueExpression triple:
    /// ValueChanged writes into the model, and the expression identifies that same property as the
    /// edited field. The sequence numbers are fixed literals so the renderer's diff can pair each
    /// frame with its counterpart from the previous render; reordering or reusing them would break
    /// that pairing.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "card");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "card-body row");

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "form-group col-12 col-lg-6");
        builder.AddMarkupContent(6, "<label class=\"form-label\">Smtp Server Address</label>\n            ");
        builder.OpenComponent<SfTextBox>(7);
        builder.AddComponentParameter(8, "Value", this.PelvevanUserManagement.SmtpServerAddress);
        // Writing the property is the only effect here; flagging the configuration as changed is
        // left to the PropertyChanged handler, if the setter raises that event.
        builder.AddComponentParameter(9, "ValueChanged", EventCallback.Factory.Create<string>(this, value => this.PelvevanUserManagement.SmtpServerAddress = value));
        builder.AddComponentParameter(10, "ValueExpression", (Expression<Func<string>>)(() => this.PelvevanUserManagement.SmtpServerAddress));
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(11, "\n        ");

        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "form-group col-12 col-lg-6");
        builder.AddMarkupContent(14, "<label class=\"form-label\">Smtp Server port</label>\n            ");
        // The generic argument int has to agree with the types passed to Value, ValueChanged and
        // ValueExpression below.
        builder.OpenComponent<SfNumericTextBox<int>>(15);
        builder.AddComponentParameter(16, "Value", this.PelvevanUserManagement.SmtpServerPort);
        builder.AddComponentParameter(17, "ValueChanged", EventCallback.Factory.Create<int>(this, value => this.PelvevanUserManagement.SmtpServerPort = value));
        builder.AddComponentParameter(18, "ValueExpression", (Expression<Func<int>>)(() => this.PelvevanUserManagement.SmtpServerPort));
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(19, "\n        ");

        builder.OpenElement(20, "div");
        builder.AddAttribute(21, "class", "form-group col-12 col-lg-6");
        builder.AddMarkupContent(22, "<label class=\"form-label\">Mail From Address</label>\n            ");
        builder.OpenComponent<SfTextBox>(23);
        builder.AddComponentParameter(24, "Value", this.PelvevanUserManagement.MailFromAddress);
        builder.AddComponentParameter(25, "ValueChanged", EventCallback.Factory.Create<string>(this, value => this.PelvevanUserManagement.MailFromAddress = value));
        builder.AddComponentParameter(26, "ValueExpression", (Expression<Func<string>>)(() => this.PelvevanUserManagement.MailFromAddress));
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(27, "\n        ");

        builder.OpenElement(28, "div");
        builder.AddAttribute(29, "class", "form-group col-12 col-lg-6");
        builder.AddMarkupContent(30, "<label class=\"form-label\">Confirmation Email Template</label>\n            ");
        builder.OpenComponent<SfTextBox>(31);
        builder.AddComponentParameter(32, "Value", this.PelvevanUserManagement.ConfirmationEmailTemplate);
        builder.AddComponentParameter(33, "ValueChanged", EventCallback.Factory.Create<string>(this, value => this.PelvevanUserManagement.ConfirmationEmailTemplate = value));
        builder.AddComponentParameter(34, "ValueExpression", (Expression<Func<string>>)(() => this.PelvevanUserManagement.ConfirmationEmailTemplate));
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(35, "\n\n        ");

        builder.OpenElement(36, "div");
        builder.AddAttribute(37, "class", "form-group col-12 col-lg-6");
        builder.AddMarkupContent(38, "<label class=\"form-label\">Lost Password Email Template</label>\n            ");
        builder.OpenComponent<SfTextBox>(39);
        builder.AddComponentParameter(40, "Value", this.PelvevanUserManagement.LostPasswordEmailTemplate);
        builder.AddComponentParameter(41, "ValueChanged", EventCallback.Factory.Create<string>(this, value => this.PelvevanUserManagement.LostPasswordEmailTemplate = value));
        builder.AddComponentParameter(42, "ValueExpression", (Expression<Func<string>>)(() => this.PelvevanUserManagement.LostPasswordEmailTemplate));
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(43, "\n        ");

        builder.OpenElement(44, "div");
        builder.AddAttribute(45, "class", "form-group col-12 col-lg-6");
        builder.AddMarkupContent(46, "<label class=\"form-label\">External UserAccount Default Duration Days</label>\n            ");
        builder.OpenComponent<SfNumericTextBox<int>>(47);
        builder.AddComponentParameter(48, "Value", this.PelvevanUserManagement.ExternalUserAccountDefaultDurationDays);
        builder.AddComponentParameter(49, "ValueChanged", EventCallback.Factory.Create<int>(this, value => this.PelvevanUserManagement.ExternalUserAccountDefaultDurationDays = value));
        builder.AddComponentParameter(50, "ValueExpression", (Expression<Func<int>>)(() => this.PelvevanUserManagement.ExternalUserAccountDefaultDurationDays));
        builder.CloseComponent();
        builder.CloseElement();

        // Closes the card body and then the outer card, matching the two OpenElement calls at the
        // top.
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Runs after every parameter update, so it must handle both the same instance arriving again
    /// and a switch to a different one.
    /// </summary>
    protected override void OnParametersSet()
    {
        // Reference comparison: it returns early when the incoming instance is the one already
        // subscribed, which also covers both being null, so the handler is never added twice.
        if(this.subscribedPelvevanUserManagement == this.PelvevanUserManagement == true)
        {
            return;
        }

        // Detaches from the previous instance first; otherwise the replaced instance would keep
        // calling into this component.
        if(this.subscribedPelvevanUserManagement != null)
        {
            this.subscribedPelvevanUserManagement.PropertyChanged -= this.OnPelvevanUserManagementPropertyChanged;
        }

        // Example: switching from instance A to B leaves A without the handler and B with exactly
        // one.
        this.subscribedPelvevanUserManagement = this.PelvevanUserManagement;            
        if(this.subscribedPelvevanUserManagement != null)
        {
            this.subscribedPelvevanUserManagement.PropertyChanged += this.OnPelvevanUserManagementPropertyChanged;
        }
    }

    /// <summary>
    /// IsChanged is set on the application-wide singleton configuration rather than on the edited
    /// object, so a change to any property of any instance shown here marks the whole configuration
    /// as changed.
    /// </summary>
    private void OnPelvevanUserManagementPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        Pelvevan.Application.PelvevanApplication.Instance.Configuration.IsChanged = true;
        this.StateHasChanged();
    }

    /// <summary>
    /// Clearing the field after detaching makes a second Dispose call do nothing.
    /// </summary>
    public void Dispose()
    {
        if (this.subscribedPelvevanUserManagement != null)
        {
            this.subscribedPelvevanUserManagement.PropertyChanged -= this.OnPelvevanUserManagementPropertyChanged;
            this.subscribedPelvevanUserManagement = null;
        }
    }
}
