/*
 * Renders an editing panel for the SMTP and mail-template fields of a PelvevanUserManagement
 * object and can send one test message through those settings. BuildRenderTree draws a clickable
 * header that collapses the body, a status icon whose click runs CheckSmtpValidation, and rows of
 * Syncfusion inputs whose ValueChanged callbacks write straight into the parameter.
 * CheckSmtpValidation reads the server address, port, SSL flag, user name and SMTPServerLogin from
 * that same object, plus the component-local testMail. It then records the outcome in smtpError
 * and smtpIconColor. Besides the parameter, the markup reads only smtpError, smtpIconColor,
 * toggleCollapse, inputType and testMail, so each handler just changes a field and lets the next
 * render show it.
 */
using System.Linq.Expressions;
using System.Net;
using System.Net.Mail;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Pelvevan.Blazor.ExtendedServices;
using Pelvevan.Models.EditModel.Solution;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Inputs;

namespace Pelvevan.Blazor.Editor.Components.Solution.PelvevanSolutions.UserManagementComponents;

/// <summary>
/// Settings panel for the outgoing mail server of a solution. It edits the bound
/// PelvevanUserManagement in place and can send a test message to check delivery. Nothing renders
/// while PelvevanUserManagement is null.
/// </summary>
public class PelvevanSolutionSmtpComponent : PelvevanSolutionComponentBase
{
    /// <summary>
    /// The object is edited in place. Every bound input assigns to its properties and
    /// CheckSmtpValidation reads from it, so a test always uses whatever the user has typed so far,
    /// with no copy in between.
    /// </summary>
    [Parameter] public PelvevanUserManagement PelvevanUserManagement { get; set; }

    /// <summary>
    /// Starts as Password, so the SMTPServerLogin box is masked on first render. ShowPassword flips
    /// it, and the box's Type parameter, the eye icon and the button title all follow it.
    /// </summary>
    private InputType inputType = InputType.Password;
    /// <summary>
    /// Serves as both status and tooltip. An empty value makes the info icon blink and clears its
    /// title; any other value becomes the icon's title and lets smtpIconColor colour it. Before the
    /// first test it holds "text-warning", so the icon gets that class and the same text as its
    /// title.
    /// </summary>
    private string smtpError = "text-warning";
    /// <summary>
    /// Colour class for the info icon, used only while smtpError is non-empty. CheckSmtpValidation
    /// sets it to text-success or text-danger.
    /// </summary>
    private string smtpIconColor = "text-warning";
    /// <summary>
    /// Recipient of the test message. It is held only in this component and never written to
    /// PelvevanUserManagement.
    /// </summary>
    private string testMail = "";
    /// <summary>
    /// False means expanded: the body has no d-none class and the header shows fa-chevron-up. True
    /// hides the body and shows fa-chevron-down.
    /// </summary>
    private bool toggleCollapse;

    [Inject] private IPelvevanJsHandler jsHandler { get; set; }
    /// <summary>
    /// Holds the ServicePoint of the client built by the most recent test run, and is reassigned on
    /// each run.
    /// </summary>
    private ServicePoint smtpServicePoint;

    /// <summary>
    /// Toggles between Password and Text. The click comes from the eye button, whose wrapper stops
    /// the event from reaching the header, so the panel stays open.
    /// </summary>
    private void ShowPassword()
    {
        if (inputType == InputType.Password)
            inputType = InputType.Text;
        else
            inputType = InputType.Password;
    }

    /// <summary>
    /// Runs when the info icon is clicked. It clears the status, waits a second, then builds a
    /// fresh SmtpClient and sends one message. Success and failure both end in a re-render with the
    /// new status. Exceptions raised while building the client or message, or while sending, are
    /// caught and turned into status text.
    /// </summary>
    private async Task CheckSmtpValidation()
    {
        // Emptying smtpError switches the icon to blinking-icon and clears its tooltip. Blazor
        // renders this when the handler first yields, so the indicator runs during the wait and
        // the send.
        smtpError = "";
        // The delay is an await that always yields, so the cleared status is rendered for at least
        // a second before any network work starts.
        await Task.Delay(1000);
        try
        {
            // Properties map one-to-one from the parameter. Credentials are always set with
            // UseDefaultCredentials off, whatever SMTPServerRequiresAuthentication says, and
            // SMTPServerLogin is passed as the password argument. The Host and Port setters throw
            // on an empty host or a port of zero or below, such as the int default 0, and the
            // catch below reports that.
            var smtpClient = new SmtpClient
            {
                Host = PelvevanUserManagement.SMTPServerAddress,
                Port = PelvevanUserManagement.SMTPServerPort,
                EnableSsl = PelvevanUserManagement.SMTPEnableSSL,
                UseDefaultCredentials = false,
                Credentials = new NetworkCredential(PelvevanUserManagement.SMTPServerUserName,
                    PelvevanUserManagement.SMTPServerLogin)
            };
            smtpServicePoint = smtpClient.ServicePoint;

            // The sender is SMTPServerUserName, not MailFromAddress, and the recipient is
            // testMail. An empty or malformed address makes the MailMessage constructor throw
            // before anything is sent, and the catch reports that like a send failure.
            using (var mailMessage =
                   new MailMessage(PelvevanUserManagement.SMTPServerUserName, testMail, "SMTP Test",
                       "This is a test email to verify SMTP connectivity."))
            {
                // Success is recorded only after this await returns. If the server rejects the
                // message or the connection fails, the send throws and the success assignments
                // below are skipped.
                await smtpClient.SendMailAsync(mailMessage);
                // Reached only after a successful send. The message itself is disposed by the
                // enclosing using block.
                smtpClient.Dispose();
                smtpIconColor = "text-success";
                smtpError = "";
            }
        }
        catch (Exception ex)
        {
            // Lowercasing lets the check below ignore case. For example, a message containing
            // "Authenticated" becomes "...authenticated..." and is replaced by the fixed sentence.
            // Any other message is shown lowercased as the icon's tooltip.
            var message = ex.Message.ToLower();
            smtpError = message;
            if (message.Contains("authenticated")) smtpError = "Smtp credentials authentication failed";

            // A failure with a non-empty message leaves smtpError non-empty, so the icon class
            // becomes "fas fa-info-circle text-danger" instead of blinking.
            smtpIconColor = "text-danger";
        }

        // Queues a render through the component's dispatcher, so the new smtpError and
        // smtpIconColor reach the tooltip and the icon class.
        await InvokeAsync(StateHasChanged);
    }

    /// <summary>
    /// Builds the whole panel by hand. Each integer is a fixed sequence number that the diff uses
    /// to match frames between renders. Numbers must stay unique and literal, so new markup needs
    /// new constant numbers, never computed ones.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // Everything below dereferences the parameter. While it is null the component renders
        // nothing, and a later non-null value makes the next render draw the panel.
        if (PelvevanUserManagement != null)
        {
            // Outer bordered container. Every element carries the b-yamby8oxvm attribute so the
            // component's scoped stylesheet matches it.
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class",
                "border mt-1 rounded-lg smtp-container");
            __builder.AddAttribute(2, "b-yamby8oxvm");
            __builder.OpenElement(3, "div");
            __builder.AddAttribute(4, "class",
                "bg-gray-light d-flex justify-content-between p-1 smtp-header");
            // A click anywhere in the header flips toggleCollapse. The EventCallback re-renders
            // afterwards, so the body's d-none class and the chevron update together.
            __builder.AddAttribute(5, "onclick",
                global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(
                    this,
                    () => this.toggleCollapse = !this.toggleCollapse));
            __builder.AddAttribute(6, "style",
                "cursor:pointer; min-height:30px;");
            __builder.AddAttribute(7, "b-yamby8oxvm");
            // The title has no dynamic parts, so it is emitted as one static markup fragment.
            __builder.AddMarkupContent(8,
                "<div class=\"d-flex justify-content-between pelvevan-solution-title\" b-yamby8oxvm><div class=\"align-self-center font-weight-bold\" b-yamby8oxvm>\n                    Smtp Settings\n                </div></div>\n            ");
            __builder.OpenElement(9, "div");
            __builder.AddAttribute(10, "class",
                "d-flex justify-content-center align-items-center");
            __builder.AddAttribute(11, "b-yamby8oxvm");
            // Holder for the status icon. Stopping click propagation here means running a test
            // does not also reach the header's collapse handler.
            __builder.OpenElement(12, "div");
            __builder.AddAttribute(13, "class", "me-2");
            __builder.AddEventStopPropagationAttribute(14, "onclick",
                true);
            // Each click starts a new CheckSmtpValidation. Nothing blocks a second click while a
            // test runs, and whichever run assigns the status last decides what is shown.
            __builder.AddAttribute(15, "onclick",
                global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(
                    this,
                    this.CheckSmtpValidation));
            // The tooltip shows the current error text. It is empty while a test runs and after a
            // successful send.
            __builder.AddAttribute(16, "title",
                string.IsNullOrEmpty(smtpError)
                    ? ""
                    : smtpError);
            __builder.AddAttribute(17, "b-yamby8oxvm");
            __builder.OpenElement(18, "i");
            // Example: during a test smtpError is "", so the class is "fas fa-info-circle
            // blinking-icon". After a failure it is "fas fa-info-circle text-danger".
            __builder.AddAttribute(19, "class",
                "fas fa-info-circle " +
                (string.IsNullOrEmpty(smtpError)
                    ? "blinking-icon"
                    : smtpIconColor));
            __builder.AddAttribute(20, "b-yamby8oxvm");
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(21,
                "\n                ");
            __builder.OpenElement(22, "div");
            __builder.AddAttribute(23, "b-yamby8oxvm");
            __builder.OpenElement(24, "i");
            // The chevron points up while expanded (toggleCollapse false) and down while
            // collapsed.
            __builder.AddAttribute(25, "class",
                "fas fa-xs mr-4 " + (toggleCollapse
                    ? "fa-chevron-down"
                    : "fa-chevron-up"));
            __builder.AddAttribute(26, "b-yamby8oxvm");
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(27,
                "\n\n        ");
            // The body is hidden with d-none rather than left out of the tree, so the input
            // components stay alive and keep their state while the panel is collapsed.
            __builder.OpenElement(28, "div");
            __builder.AddAttribute(29, "class",
                (toggleCollapse
                    ? "d-none"
                    : "") + " p-2");
            __builder.AddAttribute(30, "b-yamby8oxvm");
            __builder.OpenElement(31, "div");
            __builder.AddAttribute(32, "class",
                "row p-0 mt-1");
            __builder.AddAttribute(33, "b-yamby8oxvm");
            __builder.OpenElement(34, "div");
            __builder.AddAttribute(35, "class",
                "col-4 align-self-center ellipsis-title");
            __builder.AddAttribute(36, "title",
                "SMTPServerAddress");
            __builder.AddAttribute(37, "b-yamby8oxvm");
            __builder.AddContent(38, "SMTPServerAddress");
            __builder.CloseElement();
            __builder.AddMarkupContent(39,
                "\n                ");
            __builder.OpenElement(40, "div");
            __builder.AddAttribute(41, "class", "col-8");
            __builder.AddAttribute(42, "b-yamby8oxvm");
            // Each field binds two-way straight to a property of the PelvevanUserManagement
            // parameter. Edits change the caller's object as they happen and need no save step
            // here.
            __builder.OpenComponent<SfTextBox>(43);
            __builder.AddComponentParameter(44, "Value",
                PelvevanUserManagement.SMTPServerAddress);
            // The third argument only fixes the callback's value type. The lambda writes the new
            // string into the parameter object.
            __builder.AddComponentParameter(45, "ValueChanged",
                global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(
                    this, __value => this.PelvevanUserManagement.SMTPServerAddress = __value,
                    PelvevanUserManagement.SMTPServerAddress));
            // ValueExpression names the bound property, so the input can identify its field, for
            // example for validation messages.
            __builder.AddComponentParameter(46, "ValueExpression",
                (Expression<Func<string>>)(() => PelvevanUserManagement.SMTPServerAddress));
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(47,
                "\n\n            ");
            __builder.OpenElement(48, "div");
            __builder.AddAttribute(49, "class",
                "row p-0 mt-1");
            __builder.AddAttribute(50, "b-yamby8oxvm");
            __builder.OpenElement(51, "div");
            __builder.AddAttribute(52, "class",
                "col-4 align-self-center ellipsis-title");
            __builder.AddAttribute(53, "title",
                "SMTPServerPort");
            __builder.AddAttribute(54, "b-yamby8oxvm");
            __builder.AddContent(55, "SMTPServerPort");
            __builder.CloseElement();
            __builder.AddMarkupContent(56,
                "\n                ");
            __builder.OpenElement(57, "div");
            __builder.AddAttribute(58, "class", "col-8");
            __builder.AddAttribute(59, "b-yamby8oxvm");
            // Integer box with the spinner hidden. The int it writes goes straight to
            // SmtpClient.Port on the next test.
            __builder.OpenComponent<SfNumericTextBox<int>>(60);
            __builder.AddComponentParameter(61, "ShowSpinButton", false);
            __builder.AddComponentParameter(62, "Value",
                PelvevanUserManagement.SMTPServerPort);
            __builder.AddComponentParameter(63, "ValueChanged",
                global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(
                    this, __value => this.PelvevanUserManagement.SMTPServerPort = __value,
                    PelvevanUserManagement.SMTPServerPort));
            __builder.AddComponentParameter(64, "ValueExpression",
                (Expression<Func<int>>)(() => PelvevanUserManagement.SMTPServerPort));
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(65,
                "\n            ");
            __builder.OpenElement(66, "div");
            __builder.AddAttribute(67, "class",
                "row p-0 mt-1");
            __builder.AddAttribute(68, "b-yamby8oxvm");
            // Test address row. The label is static markup, and the box below binds to the
            // component's own testMail field rather than to the parameter.
            __builder.AddMarkupContent(69,
                "<div class=\"col-4 align-self-center ellipsis-title\" title=\"Test Email Address\" b-yamby8oxvm>\n                    TestEmailAddress\n                </div>\n                ");
            __builder.OpenElement(70, "div");
            __builder.AddAttribute(71, "class", "col-8");
            __builder.AddAttribute(72, "b-yamby8oxvm");
            __builder.OpenComponent<SfTextBox>(73);
            // testMail starts empty, so a test run before an address is typed fails in the
            // MailMessage constructor and shows that error as the tooltip.
            __builder.AddComponentParameter(74, "Value", testMail);
            __builder.AddComponentParameter(75, "ValueChanged",
                global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(
                    this, __value => this.testMail = __value, testMail));
            __builder.AddComponentParameter(76, "ValueExpression",
                (Expression<Func<string>>)(() => testMail));
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(77,
                "\n\n            ");
            __builder.OpenElement(78, "div");
            __builder.AddAttribute(79, "class",
                "row p-0 mt-1");
            __builder.AddAttribute(80, "b-yamby8oxvm");
            __builder.OpenElement(81, "div");
            __builder.AddAttribute(82, "class",
                "col-4 align-self-center ellipsis-title");
            __builder.AddAttribute(83, "title",
                "SMTPServerUserDomain");
            __builder.AddAttribute(84, "b-yamby8oxvm");
            __builder.AddContent(85, "SMTPServerUserDomain");
            __builder.CloseElement();
            __builder.AddMarkupContent(86,
                "\n                ");
            __builder.OpenElement(87, "div");
            __builder.AddAttribute(88, "class", "col-8");
            __builder.AddAttribute(89, "b-yamby8oxvm");
            // The domain is edited here, but CheckSmtpValidation does not read it; the test
            // credential is built from the user name and SMTPServerLogin only.
            __builder.OpenComponent<SfTextBox>(90);
            __builder.AddComponentParameter(91, "Value",
                PelvevanUserManagement.SMTPServerUserDomain);
            __builder.AddComponentParameter(92, "ValueChanged",
                global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(
                    this, __value => this.PelvevanUserManagement.SMTPServerUserDomain = __value,
                    PelvevanUserManagement.SMTPServerUserDomain));
            __builder.AddComponentParameter(93, "ValueExpression",
                (Expression<Func<string>>)(() => PelvevanUserManagement.SMTPServerUserDomain));
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(94,
                "\n\n            ");
            __builder.OpenElement(95, "div");
            __builder.AddAttribute(96, "class",
                "row p-0 mt-1");
            __builder.AddAttribute(97, "b-yamby8oxvm");
            __builder.OpenElement(98, "div");
            __builder.AddAttribute(99, "class",
                "col-4 align-self-center ellipsis-title");
            __builder.AddAttribute(100, "title",
                "SMTPServerUserName");
            __builder.AddAttribute(101, "b-yamby8oxvm");
            __builder.AddContent(102, "SMTPServerUserName");
            __builder.CloseElement();
            __builder.AddMarkupContent(103,
                "\n                ");
            __builder.OpenElement(104, "div");
            __builder.AddAttribute(105, "class", "col-8");
            __builder.AddAttribute(106, "b-yamby8oxvm");
            // The user name is also the sender address of the test message and the user part of
            // its credential.
            __builder.OpenComponent<SfTextBox>(107);
            __builder.AddComponentParameter(108, "Value",
                PelvevanUserManagement.SMTPServerUserName);
            __builder.AddComponentParameter(109, "ValueChanged",
                global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(
                    this, __value => this.PelvevanUserManagement.SMTPServerUserName = __value,
                    PelvevanUserManagement.SMTPServerUserName));
            __builder.AddComponentParameter(110, "ValueExpression",
                (Expression<Func<string>>)(() => PelvevanUserManagement.SMTPServerUserName));
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(111,
                "\n\n            ");
            __builder.OpenElement(112, "div");
            __builder.AddAttribute(113, "class",
                "row p-0 mt-1");
            __builder.AddAttribute(114, "b-yamby8oxvm");
            __builder.OpenElement(115, "div");
            __builder.AddAttribute(116, "class",
                "col-4 align-self-center ellipsis-title");
            __builder.AddAttribute(117, "title",
                "SMTPServerLogin");
            __builder.AddAttribute(118, "b-yamby8oxvm");
            __builder.AddContent(119, "SMTPServerLogin");
            __builder.CloseElement();
            __builder.AddMarkupContent(120,
                "\n                ");
            __builder.OpenElement(121, "div");
            __builder.AddAttribute(122, "class", "col-8");
            __builder.AddAttribute(123, "b-yamby8oxvm");
            // The wrapper stops click and keydown from bubbling, so using the eye button or the
            // password box never reaches the header's collapse handler.
            __builder.OpenElement(124, "div");
            __builder.AddEventStopPropagationAttribute(125, "onclick",
                true);
            __builder.AddEventStopPropagationAttribute(126, "onkeydown",
                true);
            __builder.AddAttribute(127, "class",
                "position-relative absolute-text-button-wrapper show-password");
            __builder.AddAttribute(128, "b-yamby8oxvm");
            // type=button keeps the control from submitting any enclosing form when clicked.
            __builder.OpenElement(129, "button");
            __builder.AddAttribute(130, "type",
                "button");
            __builder.AddAttribute(131, "class",
                "btn btn-sm position-absolute show-password-button");
            // Only flips inputType. The EventCallback re-render then swaps the icon, the title and
            // the box's Type.
            __builder.AddAttribute(132, "onclick",
                global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(
                    this,
                    () => ShowPassword()));
            __builder.AddAttribute(133, "title",
                inputType == InputType.Password
                    ? "Show password"
                    : "Hide password");
            __builder.AddAttribute(134, "b-yamby8oxvm");
            __builder.OpenElement(135, "i");
            __builder.AddAttribute(136, "class",
                "fas " + (inputType == InputType.Password
                    ? "fa-eye"
                    : "fa-eye-slash"));
            __builder.AddAttribute(137, "b-yamby8oxvm");
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(138,
                "\n                        ");
            // Type follows inputType, so the same bound value is shown either masked or plain.
            __builder.OpenComponent<SfTextBox>(139);
            __builder.AddComponentParameter(140, "Type",
                inputType);
            __builder.AddComponentParameter(141, "Value",
                PelvevanUserManagement.SMTPServerLogin);
            // Writes SMTPServerLogin, which the test passes as the NetworkCredential password.
            __builder.AddComponentParameter(142, "ValueChanged",
                global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(
                    this, __value => PelvevanUserManagement.SMTPServerLogin = __value,
                    PelvevanUserManagement.SMTPServerLogin));
            __builder.AddComponentParameter(143, "ValueExpression",
                (Expression<Func<string>>)(() => PelvevanUserManagement.SMTPServerLogin));
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(144,
                "\n\n            ");
            __builder.OpenElement(145, "div");
            __builder.AddAttribute(146, "class",
                "row p-0 mt-1");
            __builder.AddAttribute(147, "b-yamby8oxvm");
            __builder.OpenElement(148, "div");
            __builder.AddAttribute(149, "class",
                "col-4 align-self-center ellipsis-title");
            __builder.AddAttribute(150, "title",
                "SMTPEnableSSL");
            __builder.AddAttribute(151, "b-yamby8oxvm");
            __builder.AddContent(152, "SMTPEnableSSL");
            __builder.CloseElement();
            __builder.AddMarkupContent(153,
                "\n                ");
            __builder.OpenElement(154, "div");
            __builder.AddAttribute(155, "class", "col-8");
            __builder.AddAttribute(156, "b-yamby8oxvm");
            __builder.OpenElement(157, "div");
            __builder.AddAttribute(158, "class",
                "align-items-center d-flex");
            __builder.AddAttribute(159, "style",
                "min-height:30px;");
            __builder.AddAttribute(160, "b-yamby8oxvm");
            // The SSL switch feeds SmtpClient.EnableSsl on the next test run.
            __builder.OpenComponent<SfSwitch<bool>>(161);
            __builder.AddComponentParameter(162, "Checked",
                PelvevanUserManagement.SMTPEnableSSL);
            __builder.AddComponentParameter(163, "CheckedChanged",
                global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(
                    this,
                    __value => this.PelvevanUserManagement.SMTPEnableSSL = __value,
                    PelvevanUserManagement.SMTPEnableSSL));
            __builder.AddComponentParameter(164, "CheckedExpression",
                (Expression<Func<bool>>)(() => PelvevanUserManagement.SMTPEnableSSL));
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(165,
                "\n\n            ");
            __builder.OpenElement(166, "div");
            __builder.AddAttribute(167, "class",
                "row p-0 mt-1");
            __builder.AddAttribute(168, "b-yamby8oxvm");
            __builder.OpenElement(169, "div");
            __builder.AddAttribute(170, "class",
                "col-4 align-self-center ellipsis-title");
            __builder.AddAttribute(171, "title",
                "SmtpAuthenticationType");
            __builder.AddAttribute(172, "b-yamby8oxvm");
            __builder.AddContent(173, "SmtpAuthenticationType");
            __builder.CloseElement();
            __builder.AddMarkupContent(174,
                "\n                ");
            __builder.OpenElement(175, "div");
            __builder.AddAttribute(176, "class", "col-8");
            __builder.AddAttribute(177, "b-yamby8oxvm");
            // The list offers an empty entry plus "Classic" and "OAuth". No Value or ValueChanged
            // is passed, so a choice here is not written to PelvevanUserManagement.
            __builder.OpenComponent<Syncfusion.Blazor.DropDowns.SfDropDownList<string, string>>(178);
            __builder.AddComponentParameter(179, "DataSource",
                (IEnumerable<string>)new[] { "", "Classic", "OAuth" });
            __builder.AddComponentParameter(180, "ChildContent",
                (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder
                    __builder2) =>
                {
                    // The events child is opened with no parameters, so no dropdown event is
                    // handled here.
                    __builder2.OpenComponent<Syncfusion.Blazor.DropDowns.DropDownListEvents<string, string>>(181);
                    __builder2.CloseComponent();
                }
                ));
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(182,
                "\n\n            ");
            __builder.OpenElement(183, "div");
            __builder.AddAttribute(184, "class",
                "row p-0 mt-1");
            __builder.AddAttribute(185, "b-yamby8oxvm");
            __builder.OpenElement(186, "div");
            __builder.AddAttribute(187, "class",
                "col-4 align-self-center ellipsis-title");
            __builder.AddAttribute(188, "title",
                "SMTPServerRequiresAuthentication");
            __builder.AddAttribute(189, "b-yamby8oxvm");
            __builder.AddContent(190, "SMTPServerRequiresAuthentication");
            __builder.CloseElement();
            __builder.AddMarkupContent(191,
                "\n                ");
            __builder.OpenElement(192, "div");
            __builder.AddAttribute(193, "class", "col-8");
            __builder.AddAttribute(194, "b-yamby8oxvm");
            __builder.OpenElement(195, "div");
            __builder.AddAttribute(196, "class",
                "align-items-center d-flex");
            __builder.AddAttribute(197, "style",
                "min-height:30px;");
            __builder.AddAttribute(198, "b-yamby8oxvm");
            // This flag is stored on the parameter, but the test supplies credentials whether it
            // is on or off.
            __builder.OpenComponent<SfSwitch<bool>>(199);
            __builder.AddComponentParameter(200, "Checked",
                PelvevanUserManagement.SMTPServerRequiresAuthentication);
            __builder.AddComponentParameter(201, "CheckedChanged",
                global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(
                    this,
                    __value => this.PelvevanUserManagement.SMTPServerRequiresAuthentication = __value,
                    PelvevanUserManagement.SMTPServerRequiresAuthentication));
            __builder.AddComponentParameter(202, "CheckedExpression",
                (Expression<Func<bool>>)(() => PelvevanUserManagement.SMTPServerRequiresAuthentication));
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(203,
                "\n\n            ");
            __builder.OpenElement(204, "div");
            __builder.AddAttribute(205, "class",
                "row p-0 mt-1");
            __builder.AddAttribute(206, "b-yamby8oxvm");
            __builder.OpenElement(207, "div");
            __builder.AddAttribute(208, "class",
                "col-4 align-self-center ellipsis-title");
            __builder.AddAttribute(209, "title",
                "MailFromAddress");
            __builder.AddAttribute(210, "b-yamby8oxvm");
            __builder.AddContent(211, "MailFromAddress");
            __builder.CloseElement();
            __builder.AddMarkupContent(212,
                "\n                ");
            __builder.OpenElement(213, "div");
            __builder.AddAttribute(214, "class", "col-8");
            __builder.AddAttribute(215, "b-yamby8oxvm");
            // MailFromAddress is edited here, but the test message is sent from SMTPServerUserName
            // instead.
            __builder.OpenComponent<SfTextBox>(216);
            __builder.AddComponentParameter(217, "Value",
                PelvevanUserManagement.MailFromAddress);
            __builder.AddComponentParameter(218, "ValueChanged",
                global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(
                    this, __value => this.PelvevanUserManagement.MailFromAddress = __value,
                    PelvevanUserManagement.MailFromAddress));
            __builder.AddComponentParameter(219, "ValueExpression",
                (Expression<Func<string>>)(() => PelvevanUserManagement.MailFromAddress));
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(220,
                "\n\n            ");
            __builder.OpenElement(221, "div");
            __builder.AddAttribute(222, "class",
                "row p-0 mt-1");
            __builder.AddAttribute(223, "b-yamby8oxvm");
            __builder.OpenElement(224, "div");
            __builder.AddAttribute(225, "class",
                "col-4 align-self-center ellipsis-title");
            __builder.AddAttribute(226, "title",
                "ConfirmationEmailTemplate");
            __builder.AddAttribute(227, "b-yamby8oxvm");
            __builder.AddContent(228, "ConfirmationEmailTemplate");
            __builder.CloseElement();
            __builder.AddMarkupContent(229,
                "\n                ");
            __builder.OpenElement(230, "div");
            __builder.AddAttribute(231, "class", "col-8");
            __builder.AddAttribute(232, "b-yamby8oxvm");
            // Template values are stored as plain strings; this component neither reads nor checks
            // their content.
            __builder.OpenComponent<SfTextBox>(233);
            __builder.AddComponentParameter(234, "Value",
                PelvevanUserManagement.ConfirmationEmailTemplate);
            __builder.AddComponentParameter(235, "ValueChanged",
                global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(
                    this, __value => this.PelvevanUserManagement.ConfirmationEmailTemplate = __value,
                    PelvevanUserManagement.ConfirmationEmailTemplate));
            __builder.AddComponentParameter(236, "ValueExpression",
                (Expression<Func<string>>)(() => PelvevanUserManagement.ConfirmationEmailTemplate));
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(237,
                "\n\n            ");
            __builder.OpenElement(238, "div");
            __builder.AddAttribute(239, "class",
                "row p-0 mt-1");
            __builder.AddAttribute(240, "b-yamby8oxvm");
            __builder.OpenElement(241, "div");
            __builder.AddAttribute(242, "class",
                "col-4 align-self-center ellipsis-title");
            __builder.AddAttribute(243, "title",
                "LostPasswordEmailTemplate");
            __builder.AddAttribute(244, "b-yamby8oxvm");
            __builder.AddContent(245, "LostPasswordEmailTemplate");
            __builder.CloseElement();
            __builder.AddMarkupContent(246,
                "\n                ");
            __builder.OpenElement(247, "div");
            __builder.AddAttribute(248, "class", "col-8");
            __builder.AddAttribute(249, "b-yamby8oxvm");
            // Same binding pattern as the confirmation template: the text goes to the parameter
            // unchanged.
            __builder.OpenComponent<SfTextBox>(250);
            __builder.AddComponentParameter(251, "Value",
                PelvevanUserManagement.LostPasswordEmailTemplate);
            __builder.AddComponentParameter(252, "ValueChanged",
                global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(
                    this, __value => this.PelvevanUserManagement.LostPasswordEmailTemplate = __value,
                    PelvevanUserManagement.LostPasswordEmailTemplate));
            __builder.AddComponentParameter(253, "ValueExpression",
                (Expression<Func<string>>)(() => PelvevanUserManagement.LostPasswordEmailTemplate));
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(254,
                "\n\n            ");
            __builder.OpenElement(255, "div");
            __builder.AddAttribute(256, "class",
                "row p-0 mt-1");
            __builder.AddAttribute(257, "b-yamby8oxvm");
            __builder.OpenElement(258, "div");
            __builder.AddAttribute(259, "class",
                "col-4 align-self-center ellipsis-title");
            __builder.AddAttribute(260, "title",
                "ExternalUsersDefaultAccountDurationDays");
            __builder.AddAttribute(261, "b-yamby8oxvm");
            __builder.AddContent(262, "ExternalUsersDefaultAccountDurationDays");
            __builder.CloseElement();
            __builder.AddMarkupContent(263,
                "\n                ");
            __builder.OpenElement(264, "div");
            __builder.AddAttribute(265, "class", "col-8");
            __builder.AddAttribute(266, "b-yamby8oxvm");
            // The duration is bound as a string through a text box. No numeric check happens here,
            // so any text is written to the parameter.
            __builder.OpenComponent<SfTextBox>(267);
            __builder.AddComponentParameter(268, "Value",
                PelvevanUserManagement.ExternalUsersDefaultAccountDurationDays);
            __builder.AddComponentParameter(269, "ValueChanged",
                global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(
                    this,
                    __value => this.PelvevanUserManagement.ExternalUsersDefaultAccountDurationDays = __value,
                    PelvevanUserManagement.ExternalUsersDefaultAccountDurationDays));
            __builder.AddComponentParameter(270, "ValueExpression",
                (Expression<Func<string>>)(() => PelvevanUserManagement.ExternalUsersDefaultAccountDurationDays));
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.CloseElement();
            // Closes the body and then the outer container opened at the start of the guarded
            // block.
            __builder.CloseElement();
            __builder.CloseElement();
        }
    }
}
