/*
 * Renders a small info button that opens a modal Syncfusion dialog for editing a masked-input
 * format string, and passes the chosen format to the parent through OnValueChange only when Apply
 * is pressed. Inside the dialog, a text box bound to Format sits next to a masked text box that
 * uses the same Format as its mask, so each edit shows up as a live preview on the next render.
 * Below the preview come the formats already used in the solution, grouped with their counts and
 * loaded once in OnInitialized, then fixed sample masks and a collapsible help table. Copy buttons
 * in both tables go through the JS handler and confirm with a toast. All UI state lives in the
 * showHelpDialog and showMore fields, which the handlers change before Blazor re-renders.
 */
using System.Linq;
using System.Linq.Expressions;
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Pelvevan.Blazor.ExtendedServices;
using Pelvevan.Models.ViewModels;
using Pelvevan.Services.EditorServices;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Popups;

namespace Pelvevan.Blazor.Editor.Components.General
{
    public class FormatEditor: PelvevanSolutionComponentBase
    {
        /// <summary>
        /// Base address that HelpTable joins with per-topic suffixes; because both are const, the
        /// whole HelpTable concatenation stays a compile-time constant.
        /// </summary>
        private const string DocsBase = "https://docs.microsoft.com/en-us/dotnet/api/system.windows.forms.maskedtextbox";

        [Inject] private IToastService toastService { get; set; } = null!;
        [Inject] private IEditorService es { get; set; } = null!;
        [Inject] private IPelvevanJsHandler pelvevanJsHandler { get; set; } = null!;

        /// <summary>
        /// Raised only from Apply, with the local Format value; edits made in the dialog stay local
        /// until then, and Cancel or closing the dialog sends nothing.
        /// </summary>
        [Parameter] public EventCallback<string> OnValueChange { get; set; }
        [Parameter] public string DataType { get; set; }
        /// <summary>
        /// Overwritten locally by the text box handlers and by Select; because it is a parameter, a
        /// parent re-render that passes Format again replaces any edit not yet applied.
        /// </summary>
        [Parameter] public string Format { get; set; } = null!;
        /// <summary>
        /// Feeds the dialog's Visible attribute; the info button sets it true, and Cancel, Apply,
        /// an overlay click or the dialog's own VisibleChanged set it false.
        /// </summary>
        bool showHelpDialog;
        /// <summary>
        /// Flipped by the Help button; it only adds or removes the "expand" class, because the help
        /// block is rendered in every case.
        /// </summary>
        bool showMore;

        /// <summary>
        /// Holds one entry per use of a format, so duplicates are expected and RenderUsedFormats
        /// turns them into counts; it is filled only once per component instance.
        /// </summary>
        List<string> AllFormats;
        protected override void OnInitialized()
        {
            // Runs before the first render, so the used-formats table already has its data when
            // the dialog first opens.
            AllFormats = es.GetAllFormats(Solution);
        }

        protected override void OnParametersSet()
        {
        }

        void Apply()
        {
            // The returned task is not awaited, so the dialog closes and re-renders without
            // waiting for the parent's handler to finish.
            OnValueChange.InvokeAsync(Format);
            showHelpDialog = false;
            StateHasChanged();
        }

        void Select(string value)
        {
            // Changes only the local value; the parent sees it only after Apply.
            Format = value;
        }

        private async Task Copy(string value)
        {
            // The toast appears only after the clipboard call completes; if that call throws, the
            // toast is skipped.
            await pelvevanJsHandler.CopyToClipboard(value);
            toastService.ShowInfo(value + " is copied to clipboard!");
        }

        /// <summary>
        /// Hand-written render tree: the outer div wraps the info button and the dialog component,
        /// and the dialog body comes from RenderDialogContent.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            // Stopping propagation of clicks and key presses keeps them from reaching handlers on
            // ancestor elements when the user works inside this container.
            builder.AddEventStopPropagationAttribute(1, "onclick", true);
            builder.AddEventStopPropagationAttribute(2, "onkeydown", true);
            builder.AddAttribute(3, "class", "format-container");
            builder.OpenElement(4, "button");
            builder.AddAttribute(5, "class", "btn btn-sm format");
            builder.AddAttribute(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => showHelpDialog = true));
            builder.AddMarkupContent(7, "<i class=\"fas fa-info-circle\"></i>");
            builder.CloseElement();

            builder.OpenComponent<SfDialog>(8);
            builder.AddAttribute(9, "IsModal", true);
            builder.AddAttribute(10, "ShowCloseIcon", true);
            builder.AddAttribute(11, "CloseOnEscape", true);
            builder.AddAttribute(12, "Width", "600");
            builder.AddAttribute(13, "Visible", showHelpDialog);
            // Keeps the field in step when the dialog closes itself through the close icon or
            // Escape, so the next render does not pass a stale Visible value.
            builder.AddAttribute(14, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => showHelpDialog = value));
            // The method group is cast to RenderFragment, so the dialog builds its content from
            // the current field values each time it renders.
            builder.AddAttribute(15, "ChildContent", (RenderFragment)RenderDialogContent);
            builder.CloseComponent();
            builder.CloseElement();
        }

        private void RenderDialogContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DialogEvents>(0);
            // Closes the modal when the overlay behind it is clicked, in the same way as Cancel.
            builder.AddAttribute(1, "OnOverlayModalClick", EventCallback.Factory.Create<OverlayModalClickEventArgs>(this, () => showHelpDialog = false));
            builder.CloseComponent();

            builder.OpenComponent<DialogButtons>(2);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)RenderDialogButtons);
            builder.CloseComponent();

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "overflow-hidden");

            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "preview-container");
            builder.AddMarkupContent(8, "<div class>Preview</div>\n");
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "d-flex p-2");
            builder.OpenComponent<SfTextBox>(11);
            builder.AddAttribute(12, "CssClass", "mx-2");
            // Extra change handler on top of the ValueChanged binding below; both write the same
            // field.
            builder.AddAttribute(13, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, args => Format = args.Value.ToString()));
            builder.AddAttribute(14, "Placeholder", "Format");
            builder.AddAttribute(15, "Value", Format);
            builder.AddAttribute(16, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Format = value));
            // Value, ValueChanged and ValueExpression together form the expanded equivalent of a
            // two-way @bind-Value on Format.
            builder.AddAttribute(17, "ValueExpression", (Expression<Func<string>>)(() => Format));
            builder.CloseComponent();
            builder.OpenComponent<SfMaskedTextBox>(18);
            builder.AddAttribute(19, "CssClass", "mx-2");
            // Reuses Format as the mask, so after each change the preview box enforces the mask
            // being edited.
            builder.AddAttribute(20, "Mask", Format);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(21, "div");
            // Skips the used-formats heading and table when the service returned null or no
            // entries; the sample masks are rendered in every case.
            if (AllFormats != null && AllFormats.Count > 0)
            {
                RenderUsedFormats(builder);
            }
            RenderSampleMasks(builder);

            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "class", "text-center");
            builder.OpenElement(24, "button");
            builder.AddAttribute(25, "class", "btn btn-primary");
            // Flips showMore, which only toggles the CSS class on the help block below.
            builder.AddAttribute(26, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => showMore = !showMore));
            builder.AddMarkupContent(27, "Help <i class=\"fas fa-caret-down\"></i>");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(28, "div");
            // For example, this gives "show-more expand" when expanded and "show-more " when
            // collapsed.
            builder.AddAttribute(29, "class", "show-more " + (showMore ? "expand" : ""));
            // Both help constants are inserted as raw HTML, so their markup, entities and links
            // render as written.
            builder.AddMarkupContent(30, HelpText);
            builder.AddMarkupContent(31, HelpTable);
            builder.CloseElement();

            builder.CloseElement();
        }

        private void RenderDialogButtons(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DialogButton>(0);
            // Cancel only hides the dialog and does not restore Format, so an unapplied edit stays
            // visible if the dialog is reopened.
            builder.AddAttribute(1, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => showHelpDialog = false));
            builder.AddAttribute(2, "Content", "Cancel");
            builder.CloseComponent();

            builder.OpenComponent<DialogButton>(3);
            builder.AddAttribute(4, "IsPrimary", true);
            // Apply both raises OnValueChange and closes the dialog.
            builder.AddAttribute(5, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Apply));
            builder.AddAttribute(6, "Content", "Apply");
            builder.CloseComponent();
        }

        private void RenderUsedFormats(RenderTreeBuilder builder)
        {
            // Sequence numbers start at 100 here, and at 200 in RenderSampleMasks, so they stay
            // apart from the 0–31 range that RenderDialogContent uses on the same builder.
            builder.OpenElement(100, "h4");
            builder.AddContent(101, "Most used Formats for ");
            builder.AddContent(102, DataType);
            builder.CloseElement();

            builder.OpenElement(103, "table");
            builder.AddAttribute(104, "class", "table table-sm table-hover w-100");
            builder.AddMarkupContent(105, "<thead><tr><th>Mask</th>\n<th>Times used</th></tr></thead>\n");
            builder.OpenElement(106, "tbody");
            // GroupBy keeps the order in which each value first appears; for example, ["00/00",
            // "99", "00/00"] gives ("00/00", 2) then ("99", 1), with no sorting by count.
            var usedFormats = AllFormats.GroupBy(s => s).Select(g => new { Mask = g.Key, Count = g.Count() });
            foreach (var usedFormat in usedFormats)
            {
                builder.OpenElement(107, "tr");
                builder.OpenElement(108, "td");
                builder.OpenElement(109, "div");
                builder.AddAttribute(110, "class", "d-flex");
                builder.OpenElement(111, "button");
                builder.AddAttribute(112, "class", "btn");
                // Each loop pass gets its own usedFormat variable, so each row's button copies
                // that row's mask; the returned Task is awaited by the EventCallback.
                builder.AddAttribute(113, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Copy(usedFormat.Mask)));
                builder.AddMarkupContent(114, "<i class=\"fas fa-clipboard\"></i>");
                builder.CloseElement();
                builder.AddMarkupContent(115, "\n");
                builder.AddContent(116, usedFormat.Mask);
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(117, "td");
                // Shows the number of occurrences found in AllFormats for this mask.
                builder.AddContent(118, usedFormat.Count);
                builder.AddContent(119, " times used");
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
        }

        private void RenderSampleMasks(RenderTreeBuilder builder)
        {
            // Static heading and table head go in as raw markup, and only the rows are built
            // element by element.
            builder.AddMarkupContent(200, "<h4>Most popular formats</h4>\n");
            builder.OpenElement(201, "table");
            builder.AddAttribute(202, "class", "table table-sm table-hover");
            builder.AddMarkupContent(203, "<thead><tr><th>Text</th>\n<th>Mask</th>\n<th>Result</th></tr></thead>\n");
            builder.OpenElement(204, "tbody");
            // Each sample supplies Text, Mask and Result, and these fill the table's three columns
            // in that order.
            foreach (var maskSample in MaskModel.SampleMasks)
            {
                builder.OpenElement(205, "tr");
                builder.OpenElement(206, "td");
                builder.AddContent(207, maskSample.Text);
                builder.CloseElement();

                builder.OpenElement(208, "td");
                builder.OpenElement(209, "div");
                builder.AddAttribute(210, "class", "d-flex");
                builder.OpenElement(211, "button");
                builder.AddAttribute(212, "class", "btn");
                // As in the used-formats table, the closure captures this row's sample, so its
                // button copies that row's mask.
                builder.AddAttribute(213, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Copy(maskSample.Mask)));
                builder.AddMarkupContent(214, "<i class=\"fas fa-clipboard\"></i>");
                builder.CloseElement();
                builder.AddMarkupContent(215, "\n");
                builder.AddContent(216, maskSample.Mask);
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(217, "td");
                builder.AddContent(218, maskSample.Result);
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Introductory paragraph for the help table, shown inside the collapsible block.
        /// </summary>
        private const string HelpText =
            "<p>\nMask must be a string composed of one or more of the masking elements, as shown in the following table. " +
            "The masking language used by MaskedTextBox is defined by its associated MaskedTextProvider. " +
            "The standard provider specifies a masking language based upon the one used by the Masked Edit control in Visual Basic 6.0, " +
            "and should be very familiar to users migrating from that platform.\n</p>\n";

        /// <summary>
        /// Static HTML reference of mask characters; it is shown only for reading and is not parsed
        /// or checked against Format.
        /// </summary>
        private const string HelpTable =
            "<table class=\"table table-sm\"><thead><tr><th>Masking element</th>\n<th>Description</th></tr></thead>\n" +
            "<tbody>" +
            "<tr><td>0</td>\n<td>Digit, required. This element will accept any single digit between 0 and 9.</td></tr>\n" +
            "<tr><td>9</td>\n<td>Digit or space, optional.</td></tr>\n" +
            "<tr><td>#</td>\n<td>Digit or space, optional. If this position is blank in the mask, it will be rendered as a space in the <a href=\"" + DocsBase + ".text?view=windowsdesktop-5.0\" data-linktype=\"relative-path\">Text</a> property. Plus (+) and minus (-) signs are allowed.</td></tr>\n" +
            "<tr><td>L</td>\n<td>Letter, required. Restricts input to the ASCII letters a-z and A-Z. This mask element is equivalent to [a-zA-Z] in regular expressions.</td></tr>\n" +
            "<tr><td>?</td>\n<td>Letter, optional. Restricts input to the ASCII letters a-z and A-Z. This mask element is equivalent to [a-zA-Z]? in regular expressions.</td></tr>\n" +
            "<tr><td>&amp;</td>\n<td>Character, required. If the <a href=\"" + DocsBase + ".asciionly?view=windowsdesktop-5.0\" data-linktype=\"relative-path\">AsciiOnly</a> property is set to true, this element behaves like the \"L\" element.</td></tr>\n" +
            "<tr><td>C</td>\n<td>Character, optional. Any non-control character. If the <a href=\"" + DocsBase + ".asciionly?view=windowsdesktop-5.0\" data-linktype=\"relative-path\">AsciiOnly</a> property is set to <code>true</code>, this element behaves like the \"?\" element.</td></tr>\n" +
            "<tr><td>A</td>\n<td>Alphanumeric, required. If the <a href=\"" + DocsBase + ".asciionly?view=windowsdesktop-5.0\" data-linktype=\"relative-path\">AsciiOnly</a> property is set to <code>true</code>, the only characters it will accept are the ASCII letters a-z and A-Z. This mask element behaves like the \"a\" element.</td></tr>\n" +
            "<tr><td>a</td>\n<td>Alphanumeric, optional. If the <a href=\"" + DocsBase + ".asciionly?view=windowsdesktop-5.0\" data-linktype=\"relative-path\">AsciiOnly</a> property is set to <code>true</code>, the only characters it will accept are the ASCII letters a-z and A-Z. This mask element behaves like the \"A\" element.</td></tr>\n" +
            "<tr><td>.</td>\n<td>Decimal placeholder. The actual display character used will be the decimal symbol appropriate to the format provider, as determined by the control's <a href=\"" + DocsBase + ".formatprovider?view=windowsdesktop-5.0\" data-linktype=\"relative-path\">FormatProvider</a> property.</td></tr>\n" +
            "<tr><td>,</td>\n<td>Thousands placeholder. The actual display character used will be the thousands placeholder appropriate to the format provider, as determined by the control's <a href=\"" + DocsBase + ".formatprovider?view=windowsdesktop-5.0\" data-linktype=\"relative-path\">FormatProvider</a> property.</td></tr>\n" +
            "<tr><td>:</td>\n<td>Time separator. The actual display character used will be the time symbol appropriate to the format provider, as determined by the control's <a href=\"" + DocsBase + ".formatprovider?view=windowsdesktop-5.0\" data-linktype=\"relative-path\">FormatProvider</a> property.</td></tr>\n" +
            "<tr><td>/</td>\n<td>Date separator. The actual display character used will be the date symbol appropriate to the format provider, as determined by the control's <a href=\"" + DocsBase + ".formatprovider?view=windowsdesktop-5.0\" data-linktype=\"relative-path\">FormatProvider</a> property.</td></tr>\n" +
            "<tr><td>$</td>\n<td>Currency symbol. The actual character displayed will be the currency symbol appropriate to the format provider, as determined by the control's <a href=\"" + DocsBase + ".formatprovider?view=windowsdesktop-5.0\" data-linktype=\"relative-path\">FormatProvider</a> property.</td></tr>\n" +
            "<tr><td>&lt;</td>\n<td>Shift down. Converts all characters that follow to lowercase.</td></tr>\n" +
            "<tr><td>&gt;</td>\n<td>Shift up. Converts all characters that follow to uppercase.</td></tr>\n" +
            "<tr><td>|</td>\n<td>Disable a previous shift up or shift down.</td></tr>\n" +
            "<tr><td>\\</td>\n<td>Escape. Escapes a mask character, turning it into a literal. \"\\\\\" is the escape sequence for a backslash.</td></tr>\n" +
            "<tr><td>All other characters</td>\n<td>Literals. All non-mask elements will appear as themselves within <a href=\"" + DocsBase + "?view=windowsdesktop-5.0\" data-linktype=\"relative-path\">MaskedTextBox</a>. Literals always occupy a static position in the mask at run time, and cannot be moved or deleted by the user.</td></tr>" +
            "</tbody></table>";
    }
}
