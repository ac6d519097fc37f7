/*
 * Shows a Preview button that opens a modal dialog for running a lookup with test filter values
 * and viewing the rows it returns. The dialog lists the lookup's where appends. Those whose
 * FieldValue starts with "BusinessEntityProperty" get a switch and a text box for a test value,
 * and the rest are shown read-only. Test Lookup turns the appends into filters, fetches a
 * DataTable from the controller service and keeps it in dataTable, which the dialog renders as a
 * table of at most 31 rows. Closing the dialog clears the result, and nothing renders while Lookup
 * is null.
 */
using System.Linq.Expressions;
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Pelvevan.Models.EditModel.Lookup;
using Pelvevan.Services;
using Pelvevan.Services.EditorServices;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Popups;
using System.Data;

namespace Pelvevan.Blazor.Editor.Components.Solution.Lookups
{
    public class LookupPreviewComponent : PelvevanSolutionComponentBase
    {
        /// <summary>
        /// BuildRenderTree returns early when this is null. The dialog content and handlers read
        /// Lookup.Domain.OleDB.QueryExtensions.Where.Append directly, and they are reached only
        /// through the dialog, which is rendered only for a non-null Lookup.
        /// </summary>
        [Parameter]
        public LookUpEditModel? Lookup { get; set; } = null;

        /// <summary>
        /// Set by the parent but also written here by the button and the dialog callbacks; when the
        /// parent supplies parameters again, its value replaces the local one.
        /// </summary>
        [Parameter]
        public bool IsVisible { get; set; } = false;

        string width = "700";
        string height = "300";

        /// <summary>
        /// A null value means no result is shown; TestLookup sets it and OnModalClose clears it.
        /// </summary>
        private DataTable? dataTable = null;
        private string? inputValue = null;

        /// <summary>
        /// Blazor's injector assigns these before the first render and fails if a service is not
        /// registered, so the null defaults never reach the handlers.
        /// </summary>
        [Inject]
        private IToastService? toastService { get; set; } = null;

        [Inject]
        private IJSRuntime? jsRuntime { get; set; } = null;

        [Inject]
        private ISolutionService? solutionService { get; set; } = null;

        [Inject]
        private ILookupEditService? lookupEs { get; set; } = null;

        [Inject]
        private IControllerService? controllerService { get; set; } = null;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Renders nothing at all in this case, not even the Preview button.
            if (Lookup is null)
            {
                return;
            }

            builder.OpenElement(0, "button");
            builder.AddAttribute(1, "class", "btn btn-primary");
            builder.AddAttribute(2, "type", "button");
            // Only flips IsVisible; the re-render that follows passes Visible true to the dialog.
            builder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => IsVisible = true));
            builder.AddMarkupContent(4, "<i class=\"fas fa-eye\"></i> Preview");
            builder.CloseElement();
            builder.AddMarkupContent(5, "\n    ");

            builder.OpenComponent<SfDialog>(6);
            builder.AddComponentParameter(7, "ShowCloseIcon", true);
            builder.AddComponentParameter(8, "IsModal", true);
            builder.AddComponentParameter(9, "AllowDragging", true);
            builder.AddComponentParameter(10, "Height", "80%");
            builder.AddComponentParameter(11, "Width", "80%");
            builder.AddComponentParameter(12, "Visible", IsVisible);
            // Together with Visible this forms a two-way binding, so closing the dialog through
            // its close icon sets IsVisible back to false.
            builder.AddComponentParameter(13, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => IsVisible = value));
            builder.AddAttribute(14, "ChildContent", (RenderFragment)(dialog =>
            {
                dialog.OpenComponent<DialogEvents>(15);
                // Closing clears the previous result so the next opening starts without a table.
                // An overlay click only hides the dialog.
                dialog.AddComponentParameter(16, "OnClose", EventCallback.Factory.Create<BeforeCloseEventArgs>(this, OnModalClose));
                dialog.AddComponentParameter(17, "OnOverlayModalClick", EventCallback.Factory.Create<OverlayModalClickEventArgs>(this, () => IsVisible = false));
                dialog.CloseComponent();
                dialog.AddMarkupContent(18, "\n        ");

                dialog.OpenComponent<DialogTemplates>(19);
                dialog.AddAttribute(20, "Header", (RenderFragment)(header =>
                {
                    header.OpenElement(21, "div");
                    header.AddContent(22, Lookup.Name);
                    header.CloseElement();
                }));
                dialog.AddAttribute(23, "Content", (RenderFragment)BuildDialogContent);
                dialog.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void BuildDialogContent(RenderTreeBuilder content)
        {
            // TestLookup reads this same list. Its count chooses between the filter table and the
            // "No append!" panel, and both show a Test Lookup button.
            var appends = Lookup.Domain.OleDB.QueryExtensions.Where.Append;
            if (appends.Count > 0)
            {
                content.OpenElement(24, "div");
                content.AddAttribute(25, "class", "d-flex flex-column ");
                content.OpenElement(26, "table");
                content.AddAttribute(27, "class", "table table-sm");
                content.AddMarkupContent(28, "<thead><tr><th width=\"33%\">FieldName</th>\n                                    <th width=\"33%\">Operator</th>\n                                    <th width=\"33%\">Where</th>\n                                    <th width=\"33%\">Enable</th></tr></thead>\n                            ");
                content.OpenElement(29, "tbody");
                foreach (var item in appends)
                {
                    // Appends with this prefix take a test value entered here; every other append
                    // shows its stored FieldValue as fixed text.
                    bool isEntityProperty = item.FieldValue.StartsWith("BusinessEntityProperty");

                    content.OpenElement(30, "tr");

                    content.OpenElement(31, "td");
                    content.OpenElement(32, "div");
                    content.AddContent(33, item.FieldName);
                    content.CloseElement();
                    content.CloseElement();

                    content.AddMarkupContent(34, "\n                                        ");
                    content.OpenElement(35, "td");
                    content.OpenElement(36, "div");
                    content.AddContent(37, item.Operator);
                    content.CloseElement();
                    content.CloseElement();

                    content.AddMarkupContent(38, "\n                                        ");
                    content.OpenElement(39, "td");
                    if (isEntityProperty)
                    {
                        content.OpenComponent<SfTextBox>(40);
                        // A null TestInput means the filter is switched off, with the box disabled
                        // and the switch unchecked. An empty string means it is on but blank.
                        content.AddComponentParameter(41, "Enabled", item.TestInput is not null);
                        content.AddComponentParameter(42, "Placeholder", "");
                        content.AddComponentParameter(43, "Value", item.TestInput);
                        content.AddComponentParameter(44, "ValueChanged", EventCallback.Factory.Create<string>(this, value => item.TestInput = value));
                        content.AddComponentParameter(45, "ValueExpression", (Expression<Func<string>>)(() => item.TestInput));
                        content.CloseComponent();
                    }
                    else
                    {
                        content.OpenElement(46, "div");
                        content.AddContent(47, item.FieldValue);
                        content.CloseElement();
                    }
                    content.CloseElement();

                    content.AddMarkupContent(48, "\n                                        ");
                    content.OpenElement(49, "td");
                    if (isEntityProperty)
                    {
                        content.OpenComponent<SfSwitch<bool>>(50);
                        content.AddComponentParameter(51, "Checked", item.TestInput is not null);
                        // The event payload is ignored; the switch just toggles TestInput between
                        // null and "", so switching off discards typed text and switching on
                        // starts empty.
                        content.AddComponentParameter(52, "ValueChange", EventCallback.Factory.Create<ChangeEventArgs<bool>>(this, () => ToggleTestInput(item)));
                        content.CloseComponent();
                    }
                    content.CloseElement();

                    content.CloseElement();
                }
                content.CloseElement();
                content.CloseElement();

                content.AddMarkupContent(53, "\n                        ");
                content.OpenElement(54, "div");
                content.AddAttribute(55, "class", "d-flex justify-content-end");
                content.OpenElement(56, "button");
                content.AddAttribute(57, "class", "btn btn-sm btn-primary w-auto");
                content.AddAttribute(58, "type", "button");
                content.AddAttribute(59, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, TestLookup));
                content.AddContent(60, "Test Lookup");
                content.CloseElement();
                content.CloseElement();
                content.CloseElement();
            }
            else
            {
                content.OpenElement(61, "div");
                content.AddAttribute(62, "class", "w-100 bg-light border rounded-3");
                content.OpenElement(63, "div");
                content.AddAttribute(64, "class", "container p-3");
                content.AddMarkupContent(65, "<h3 class=\"fw-lighter\">\n                                No append!\n                            </h3>\n                            ");
                content.OpenElement(66, "div");
                content.AddAttribute(67, "class", "d-flex justify-content-end");
                content.OpenElement(68, "button");
                content.AddAttribute(69, "class", "btn btn-sm btn-primary w-auto");
                content.AddAttribute(70, "type", "button");
                content.AddAttribute(71, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, TestLookup));
                content.AddContent(72, "Test Lookup");
                content.CloseElement();
                content.CloseElement();
                content.CloseElement();
                content.CloseElement();
            }

            // Shown whenever a result is held, including an empty one, which reads "0 is found!".
            if (dataTable is not null)
            {
                content.OpenElement(73, "h4");
                content.AddContent(74, dataTable.Rows.Count);
                content.AddContent(75, " is found!");
                content.CloseElement();
                content.AddMarkupContent(76, "\n                    ");

                content.OpenElement(77, "table");
                content.AddAttribute(78, "class", "table table-sm table-bordered table-responsive");
                // With two appends, getCalculatedHeight returns 190, giving "height: calc(100% -
                // 190px)".
                content.AddAttribute(79, "style", "height: calc(100% - " + getCalculatedHeight().ToString() + "px)");

                content.OpenElement(80, "thead");
                content.OpenElement(81, "tr");
                foreach (DataColumn column in dataTable.Columns)
                {
                    content.OpenElement(82, "th");
                    content.AddAttribute(83, "scope", "col");
                    content.AddContent(84, column.ColumnName);
                    content.CloseElement();
                }
                content.CloseElement();
                content.CloseElement();

                content.AddMarkupContent(85, "\n                        ");
                content.OpenElement(86, "tbody");
                // The counter rises before the check, so the loop breaks only after the 31st row
                // is drawn; the heading above still shows the full Rows.Count.
                int rowCount = 0;
                foreach (DataRow row in dataTable.Rows)
                {
                    rowCount++;
                    content.OpenElement(87, "tr");
                    foreach (var cell in row.ItemArray)
                    {
                        content.OpenElement(88, "td");
                        // Each cell is rendered as text; a DBNull value renders as an empty
                        // string.
                        content.AddContent(89, cell);
                        content.CloseElement();
                    }
                    content.CloseElement();
                    if (rowCount > 30)
                    {
                        break;
                    }
                }
                content.CloseElement();
                content.CloseElement();
            }
        }

        private async Task TestLookup()
        {
            try
            {
                // Entity-property appends whose switch is off are left out. Every other append
                // becomes a filter of FieldValue, TestInput and Operator, with any null replaced
                // by "".
                var filters = new PelvevanLookUpFilters();
                if (Lookup.Domain.OleDB.QueryExtensions.Where.Append.Count > 0)
                {
                    foreach (var item in Lookup.Domain.OleDB.QueryExtensions.Where.Append)
                    {
                        if(item.FieldValue.StartsWith("BusinessEntityProperty") && item.TestInput is null)
                        {
                            continue;
                        }
                        filters.Add(new PelvevanLookUpFilter(item.FieldValue ?? "", item.TestInput ?? "", item.Operator ?? ""));
                    }
                }
                // A new result replaces the previous table; Solution is the context the base
                // component supplies.
                dataTable = await controllerService.GetLookup(Solution, Lookup.Name, filters);
                await InvokeAsync(this.StateHasChanged);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                toastService.ShowError("Invalid Lookup configuration. your lookup is not done yet!");
            }
        }

        private void ToggleTestInput(LookupAppend append)
        {
            // Off to on yields "", and on to off yields null, which TestLookup reads as "skip this
            // filter".
            append.TestInput = append.TestInput is null ? "" : null;
        }

        private void OnModalClose()
        {
            dataTable = null;
            // Re-renders so the result table disappears along with the dialog.
            StateHasChanged();
        }

        /// <summary>
        /// Example with two appends: 104.81 + 2 × 40.19 + 5 = 190.19, which truncates to 190. With
        /// no appends the result is 109.
        /// </summary>
        private int getCalculatedHeight()
        {
            double msTable = 104.81;
            double rw = Lookup.Domain.OleDB.QueryExtensions.Where.Append.Count * 40.19;
            return (int)(msTable + rw + 5);
        }
    }

}
