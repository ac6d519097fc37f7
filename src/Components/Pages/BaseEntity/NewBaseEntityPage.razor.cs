/*
 * Renders, without a .razor markup file, a page where the user picks a data domain (OleDB, OData
 * or ExactOnline) and one identifier in it, then sees the tables, entity sets or endpoints that no
 * base entity of the solution maps yet. OnParametersSetAsync finds the solution and ConstructData
 * loads the identifier lists and the existing entities. The selection handlers rebuild
 * NewBaseEntityList, which the grid binds to. CreateBaseEntities validates the checked rows, and
 * CreateBaseEntity adds each one to the solution cache and can promote it to a business entity and
 * controller. ConstructData then reloads the lists.
 */
using Blazored.Toast.Services;
using Pluralize.NET;
using Pelvevan.Application;
using Pelvevan.Blazor.Editor.Components.General.ServerStatus;
using Pelvevan.Blazor.Editor.Components.Solution.BaseEntityComp.NewBaseEntity;
using Pelvevan.Blazor.Editor.Components.Shared;
using Pelvevan.Blazor.Editor.Models.ODataEditModel;
using Pelvevan.Blazor.Editor.Services;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Blazor.ExtendedServices;
using Pelvevan.Blazor.Components.User;
using Pelvevan.Configuration;
using Pelvevan.Configuration.ExactOnline;
using Pelvevan.Core;
using Pelvevan.Models;
using Pelvevan.Models.EditModel;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Services;
using Pelvevan.Services.EditorServices;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Popups;
using System.Collections.ObjectModel;
using System.Diagnostics.Metrics;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Pelvevan.Security;
using Syncfusion.Blazor.DropDowns;
using Domain = Pelvevan.Models.EditModel.Domain;
using Property = Pelvevan.Models.EditModel.Property;

namespace Pelvevan.Blazor.Editor.Components.Pages.BaseEntity
{
    /// <summary>
    /// The {SolutionId} route segment fills the SolutionId parameter, and OnParametersSetAsync uses
    /// it to look up the solution each time parameters are set.
    /// </summary>
    [Layout(typeof(EditorMainLayout))]
    [Route("/Editor/{SolutionId}/BaseEntity/New")]
    public class NewBaseEntityPage : PelvevanSolutionComponentBase, IDisposable
    {
        [Inject] private IODataService odataService { get; set; } = default!;
        [Inject] private IDomainService domainService { get; set; } = default!;
        [Inject] private IPelvevanJsHandler jsHandler { get; set; } = default!;
        [Inject] private IEditorService ES { get; set; } = default!;
        [Inject] private IPelvevanControllerEditService PelvevanControlerES { get; set; } = default!;
        [Inject] private IBusinessEntityEditService BusinessEntityES { get; set; } = default!;
        [Inject] private IEditorAppState appState { get; set; } = default!;
        [Inject] private IBaseEntityEditService BaseEntityES { get; set; } = default!;
        [Inject] private IPluralize pluralizer { get; set; } = default!;
        [Inject] private IToastService toastService { get; set; } = default!;
        [Inject] private IControllerService controllerService { get; set; } = default!;
        [Inject] private ISolutionService solutionService { get; set; } = default!;
        
        /// <summary>
        /// Text of the red alert at the top of the authorized content; null or empty hides it.
        /// Every selection handler clears it, and failed loads or failed validation set it.
        /// </summary>
        private string error { get; set; }

        /// <summary>
        /// Candidate entities for the current identifier that the solution does not map yet, and
        /// the grid's data source. Each domain or identifier change replaces it with a new list,
        /// and CreateBaseEntity removes each row once that row has been created.
        /// </summary>
        public List<BaseEntityEditModel> NewBaseEntityList { get; set; }
        /// <summary>
        /// Names of the OleDB tables left after dropping those already mapped;
        /// GetOledbAvailableBaseEntities rebuilds it from scratch on every call.
        /// </summary>
        private List<string> TableNames { get; set; } = new();
        /// <summary>
        /// Set by the reference capture when the grid renders, so it stays null until an identifier
        /// is chosen; CreateBaseEntities reads the checked rows through it and CreateBaseEntity
        /// refreshes it.
        /// </summary>
        SfGrid<BaseEntityEditModel> grid;
        private List<string> availableDomains;
        /// <summary>
        /// Holds the chosen domain name; the render compares it with the literals "OleDB", "OData"
        /// and "ExactOnline" to decide which identifier dropdown, status and grid columns to show.
        /// </summary>
        private string selectedDomain;
        /// <summary>
        /// Identifier picked under each domain; SelectDomain clears all three before applying a new
        /// domain, and the grid shows once any of them is set.
        /// </summary>
        private OleDBEditModel selectedOleDBIdentifier;
        private OdataEditModel selectedOdataIdentifier;
        private OdataEditModel selectedExactIdentifier;
        private List<OleDBEditModel> Identifiers { get; set; } = new();

        private List<OdataEditModel> OdataIdentifiers { get; set; } = new();
        private List<OdataEditModel> ExactIdentifiers { get; set; } = new();
        [Parameter] public string SolutionId { get; set; }

        /// <summary>
        /// Entities already in the solution, loaded only by ConstructData; the candidate builders
        /// use it to skip mapped tables and endpoints, and the name checks use it to reject
        /// duplicates.
        /// </summary>
        public List<BaseEntityEditModel> BaseEntityEditModelList { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Until a solution has been found nothing at all is rendered, and the error alert sits
            // inside the authorized content.
            if (Solution is null)
            {
                return;
            }

            // Sequence numbers in these builders are fixed literals so Blazor's diff can match
            // frames between renders; a new frame needs a literal unique within its own builder,
            // never a value computed at run time. The solution is cascaded to descendants under
            // the name "Solution".
            builder.OpenComponent<CascadingValue<PelvevanSolution>>(0);
            builder.AddComponentParameter(1, "Name", "Solution");
            builder.AddComponentParameter(2, "Value", Solution);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(solutionBuilder =>
            {
                solutionBuilder.OpenComponent<AuthorizeView>(4);
                // Access needs a role named exactly as the solution's configuration name; without
                // it the Login component for that solution renders instead.
                solutionBuilder.AddComponentParameter(5, "Roles", Solution.Configuration.Name);
                solutionBuilder.AddAttribute(6, "Authorized", (RenderFragment<AuthenticationState>)(authorizedContext => RenderAuthorizedContent));
                solutionBuilder.AddAttribute(7, "NotAuthorized", (RenderFragment<AuthenticationState>)(notAuthorizedContext => loginBuilder =>
                {
                    loginBuilder.OpenComponent<Login>(8);
                    loginBuilder.AddComponentParameter(9, "SolutionName", Solution.Configuration.Name);
                    loginBuilder.CloseComponent();
                }));
                solutionBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Emits, in order, the top anchor, the error alert, the domain and identifier dropdowns,
        /// the server status and the entity component inside the container, then after the
        /// container either the grid or a placeholder.
        /// </summary>
        private void RenderAuthorizedContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "container-fluid");
            // Target that CreateBaseEntities scrolls to through jsHandler so a new error message
            // comes into view.
            builder.AddMarkupContent(2, "<div id=\"anchor-top\"></div>");
            builder.OpenElement(3, "div");
            // The d-none class hides the alert whenever error is null or empty.
            builder.AddAttribute(4, "class", "alert alert-danger " + (!string.IsNullOrEmpty(error) ? "" : "d-none"));
            builder.AddAttribute(5, "role", "alert");
            builder.AddContent(6, error);
            builder.CloseElement();

            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "row");
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "form-group col-12 d-flex");

            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "ml-2");
            builder.AddMarkupContent(13, "<label class=\"form-label\">Available Domains</label>");
            // The domain dropdown binds two-way to selectedDomain, and its ValueChange event runs
            // SelectDomain.
            builder.OpenComponent<SfDropDownList<string, string>>(14);
            builder.AddComponentParameter(15, "DataSource", (IEnumerable<string>)availableDomains);
            builder.AddComponentParameter(16, "Value", selectedDomain);
            builder.AddComponentParameter(17, "ValueChanged", EventCallback.Factory.Create<string>(this, value => selectedDomain = value));
            builder.AddComponentParameter(18, "ValueExpression", (Expression<Func<string>>)(() => selectedDomain));
            builder.AddAttribute(19, "ChildContent", (RenderFragment)(eventsBuilder =>
            {
                eventsBuilder.OpenComponent<DropDownListEvents<string, string>>(20);
                // SelectDomain reads the new value from its arguments, then clears every
                // identifier selection and the candidate list.
                eventsBuilder.AddComponentParameter(21, "ValueChange", EventCallback.Factory.Create<ChangeEventArgs<string, string>>(this, SelectDomain));
                eventsBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "class", "ml-2");
            // Only the dropdown whose literal matches selectedDomain renders; a null domain leaves
            // this div empty.
            if (selectedDomain is not null)
            {
                if (selectedDomain == "OleDB")
                {
                    builder.AddMarkupContent(24, "<label class=\"form-label\">OleDB Identifier</label>");
                    // Bound two-way to selectedOleDBIdentifier, with both text and value taken
                    // from the Identifier field; picking an item runs GetTableNames, which lists
                    // the tables for the identifier held in that field.
                    builder.OpenComponent<SfDropDownList<OleDBEditModel, OleDBEditModel>>(25);
                    builder.AddComponentParameter(26, "DataSource", (IEnumerable<OleDBEditModel>)Identifiers);
                    builder.AddComponentParameter(27, "ShowClearButton", false);
                    builder.AddComponentParameter(28, "Value", selectedOleDBIdentifier);
                    builder.AddComponentParameter(29, "ValueChanged", EventCallback.Factory.Create<OleDBEditModel>(this, value => selectedOleDBIdentifier = value));
                    builder.AddComponentParameter(30, "ValueExpression", (Expression<Func<OleDBEditModel>>)(() => selectedOleDBIdentifier));
                    builder.AddAttribute(31, "ChildContent", (RenderFragment)(oleDbBuilder =>
                    {
                        oleDbBuilder.OpenComponent<DropDownListEvents<OleDBEditModel, OleDBEditModel>>(32);
                        oleDbBuilder.AddComponentParameter(33, "OnValueSelect", EventCallback.Factory.Create<SelectEventArgs<OleDBEditModel>>(this, GetTableNames));
                        oleDbBuilder.CloseComponent();
                        oleDbBuilder.OpenComponent<DropDownListFieldSettings>(34);
                        oleDbBuilder.AddComponentParameter(35, "Text", "Identifier");
                        oleDbBuilder.AddComponentParameter(36, "Value", "Identifier");
                        oleDbBuilder.CloseComponent();
                    }));
                    builder.CloseComponent();
                }

                if (selectedDomain == "OData")
                {
                    builder.AddMarkupContent(37, "<label class=\"form-label\">OData Identifier</label>");
                    // This dropdown has no ValueChanged binding; GetOdataTables stores the picked
                    // item in selectedOdataIdentifier from the event arguments.
                    builder.OpenComponent<SfDropDownList<OdataEditModel, OdataEditModel>>(38);
                    builder.AddComponentParameter(39, "DataSource", (IEnumerable<OdataEditModel>)OdataIdentifiers);
                    builder.AddComponentParameter(40, "Value", selectedOdataIdentifier);
                    builder.AddComponentParameter(41, "ShowClearButton", false);
                    builder.AddAttribute(42, "ChildContent", (RenderFragment)(odataBuilder =>
                    {
                        odataBuilder.OpenComponent<DropDownListEvents<OdataEditModel, OdataEditModel>>(43);
                        odataBuilder.AddComponentParameter(44, "OnValueSelect", EventCallback.Factory.Create<SelectEventArgs<OdataEditModel>>(this, GetOdataTables));
                        odataBuilder.CloseComponent();
                        odataBuilder.OpenComponent<DropDownListFieldSettings>(45);
                        odataBuilder.AddComponentParameter(46, "Text", "Identifier");
                        odataBuilder.CloseComponent();
                    }));
                    builder.CloseComponent();
                }

                if (selectedDomain == "ExactOnline")
                {
                    builder.AddMarkupContent(47, "<label class=\"form-label\">Exact Online Identifier</label>");
                    // The Exact Online identifiers reuse OdataEditModel; picking one runs
                    // GetExactEntities, which stores it in selectedExactIdentifier and lists its
                    // endpoints.
                    builder.OpenComponent<SfDropDownList<OdataEditModel, OdataEditModel>>(48);
                    builder.AddComponentParameter(49, "DataSource", (IEnumerable<OdataEditModel>)ExactIdentifiers);
                    builder.AddComponentParameter(50, "Value", selectedExactIdentifier);
                    builder.AddComponentParameter(51, "ShowClearButton", false);
                    builder.AddAttribute(52, "ChildContent", (RenderFragment)(exactBuilder =>
                    {
                        exactBuilder.OpenComponent<DropDownListEvents<OdataEditModel, OdataEditModel>>(53);
                        exactBuilder.AddComponentParameter(54, "OnValueSelect", EventCallback.Factory.Create<SelectEventArgs<OdataEditModel>>(this, GetExactEntities));
                        exactBuilder.CloseComponent();
                        exactBuilder.OpenComponent<DropDownListFieldSettings>(55);
                        exactBuilder.AddComponentParameter(56, "Text", "Identifier");
                        exactBuilder.CloseComponent();
                    }));
                    builder.CloseComponent();
                }
            }
            builder.CloseElement();

            // showServerStatus turns true once a domain is chosen in SelectDomain, or in
            // OnParametersSetAsync after ConstructData preselects one.
            if (showServerStatus)
            {
                builder.OpenElement(57, "div");
                builder.AddAttribute(58, "class", "d-flex m-2");
                builder.AddAttribute(59, "style", "align-items: flex-end;");
                // The OData status waits for an identifier; AuthorizationProfileId is null when
                // SelectedODataDomain finds no matching domain.
                if (selectedDomain == "OData" && selectedOdataIdentifier is not null)
                {
                    builder.OpenComponent<ODataServerStatus>(60);
                    builder.AddComponentParameter(61, "IconClass", "fa-lg");
                    builder.AddComponentParameter(62, "ServerApiAddress", selectedOdataIdentifier.BaseUrl);
                    builder.AddComponentParameter(63, "SolutionId", Solution.Configuration.ID);
                    builder.AddComponentParameter(64, "AuthorizationProfileId", SelectedODataDomain?.AuthorizationProfileId);
                    builder.CloseComponent();
                }

                // Shows the server status for the connection string of the selected OleDB
                // identifier, which SelectDomain sets to the first identifier in the list.
                if (selectedDomain == "OleDB")
                {
                    builder.OpenComponent<OleDBServerStatus>(65);
                    builder.AddComponentParameter(66, "IconClass", "fa-lg");
                    builder.AddComponentParameter(67, "ConnectionString", selectedOleDBIdentifier.ConnectionString);
                    builder.CloseComponent();
                }
                builder.CloseElement();
            }

            // NewBaseEntityComponent gets a fresh list from BaseEntityES on each render, not the
            // cached BaseEntityEditModelList.
            if (selectedOleDBIdentifier is not null)
            {
                builder.OpenComponent<NewBaseEntityComponent>(68);
                builder.AddComponentParameter(69, "BaseEntityEditModelList", BaseEntityES.GetBaseEntityList(Solution));
                builder.AddComponentParameter(70, "SelectedDomain", selectedDomain);
                builder.AddComponentParameter(71, "SelectedDomainIdentifier", selectedOleDBIdentifier.Identifier);
                builder.CloseComponent();
            }

            // These close the form group, the row and the container in that order, so the grid
            // below renders as a sibling of the container.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // The grid appears once an identifier is picked under any domain; until then the
            // placeholder asks for a domain.
            if (selectedOleDBIdentifier is not null || selectedOdataIdentifier is not null || selectedExactIdentifier is not null)
            {
                builder.OpenElement(72, "div");
                builder.AddAttribute(73, "class", "col-12");
                var toolbar = new List<string> { "Search" };
                var searchFields = new[] { "Name" };
                // Search covers the Name field only; EnableToggle lets a click on a checked row
                // uncheck it, and PersistSelection keeps checked rows across searches and sorts.
                builder.OpenComponent<SfGrid<BaseEntityEditModel>>(74);
                builder.AddComponentParameter(75, "Toolbar", toolbar);
                builder.AddComponentParameter(76, "DataSource", (IEnumerable<BaseEntityEditModel>)NewBaseEntityList);
                builder.AddComponentParameter(77, "AllowSelection", true);
                builder.AddComponentParameter(78, "AllowSorting", true);
                builder.AddAttribute(79, "ChildContent", (RenderFragment)(gridBuilder =>
                {
                    gridBuilder.OpenComponent<GridSearchSettings>(80);
                    gridBuilder.AddComponentParameter(81, "Fields", searchFields);
                    gridBuilder.CloseComponent();
                    gridBuilder.OpenComponent<GridSelectionSettings>(82);
                    gridBuilder.AddComponentParameter(83, "EnableToggle", true);
                    gridBuilder.AddComponentParameter(84, "PersistSelection", true);
                    gridBuilder.CloseComponent();
                    gridBuilder.OpenComponent<GridColumns>(85);
                    gridBuilder.AddAttribute(86, "ChildContent", (RenderFragment)RenderGridColumns);
                    gridBuilder.CloseComponent();
                }));
                builder.AddComponentReferenceCapture(87, reference => grid = (SfGrid<BaseEntityEditModel>)reference);
                builder.CloseComponent();
                builder.CloseElement();

                // The Create button shows only while candidates remain, so it disappears once
                // CreateBaseEntity has removed the last row.
                if (NewBaseEntityList != null && NewBaseEntityList.Count > 0)
                {
                    builder.OpenElement(88, "div");
                    builder.AddAttribute(89, "class", "col-12 d-flex justify-content-end mt-1");
                    builder.OpenElement(90, "button");
                    builder.AddAttribute(91, "class", "btn btn-primary");
                    builder.AddAttribute(92, "onclick", EventCallback.Factory.Create(this, CreateBaseEntities));
                    builder.AddContent(93, "Create");
                    builder.CloseElement();
                    builder.CloseElement();
                }
            }
            else
            {
                builder.AddMarkupContent(94, "<div class=\" d-flex align-items-center justify-content-center radial-background\" style=\"height: calc(100% - 70px); font-family: Segoe UI !important;\"><div class><h1 class=\"display-4\">Domain not selected!</h1>\n<p class=\"lead\">Please select a domain from the list</p></div></div>");
            }
        }

        /// <summary>
        /// Builds the grid columns; the three columns that follow the checkbox column read each row
        /// through a template, and the Exact Online description and method columns exist only while
        /// that domain is selected.
        /// </summary>
        private void RenderGridColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridColumn>(0);
            builder.AddComponentParameter(1, "Field", "IsSelected");
            builder.AddComponentParameter(2, "Type", ColumnType.CheckBox);
            builder.AddComponentParameter(3, "Width", "100");
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(4);
            builder.AddComponentParameter(5, "HeaderText", "Table Name");
            builder.AddComponentParameter(6, "TextAlign", TextAlign.Justify);
            builder.AddComponentParameter(7, "AutoFit", true);
            // OleDB rows show their DataTableName; OData rows, which include Exact Online rows,
            // show BusinessObjectName and use ServiceName as the element id.
            builder.AddAttribute(8, "Template", (RenderFragment<object>)(tableContext => tableBuilder =>
            {
                if (tableContext is BaseEntityEditModel b)
                {
                    if (b.Domain.OleDB is not null)
                    {
                        tableBuilder.OpenElement(9, "div");
                        tableBuilder.AddAttribute(10, "id", b.Domain.OleDB.DataTableName);
                        tableBuilder.AddContent(11, b.Domain.OleDB.DataTableName);
                        tableBuilder.CloseElement();
                    }

                    if (b.Domain.OData is not null)
                    {
                        tableBuilder.OpenElement(12, "div");
                        tableBuilder.AddAttribute(13, "id", b.Domain.OData.ServiceName);
                        tableBuilder.AddContent(14, b.BusinessObjectName);
                        tableBuilder.CloseElement();
                    }
                }
            }));
            builder.CloseComponent();

            // Looks the row up in ExactOnlineCatalog by ServiceName, which GetExactEntities sets
            // to the endpoint's RelativePath; the null-conditionals leave the cell empty when any
            // link or the catalog entry is missing.
            if (selectedDomain == "ExactOnline")
            {
                builder.OpenComponent<GridColumn>(15);
                builder.AddComponentParameter(16, "HeaderText", "Description");
                builder.AddComponentParameter(17, "TextAlign", TextAlign.Right);
                builder.AddComponentParameter(18, "AutoFit", true);
                builder.AddAttribute(19, "Template", (RenderFragment<object>)(descriptionContext => descriptionBuilder =>
                {
                    descriptionBuilder.AddContent(20, ExactOnlineCatalog.Current.Find((descriptionContext as BaseEntityEditModel)?.Domain?.OData?.ServiceName)?.Description);
                }));
                builder.CloseComponent();

                builder.OpenComponent<GridColumn>(21);
                builder.AddComponentParameter(22, "HeaderText", "Methods");
                builder.AddComponentParameter(23, "TextAlign", TextAlign.Right);
                builder.AddComponentParameter(24, "AutoFit", true);
                builder.AddAttribute(25, "Template", (RenderFragment<object>)(methodsContext => methodsBuilder =>
                {
                    // A missing catalog entry or method list becomes an empty list and an empty
                    // cell; for example methods "GET" and "POST" display as "GET, POST".
                    methodsBuilder.AddContent(26, string.Join(", ", ExactOnlineCatalog.Current.Find((methodsContext as BaseEntityEditModel)?.Domain?.OData?.ServiceName)?.Methods ?? new List<string>()));
                }));
                builder.CloseComponent();
            }

            builder.OpenComponent<GridColumn>(27);
            builder.AddComponentParameter(28, "HeaderText", "Base Entity Name");
            builder.AddComponentParameter(29, "TextAlign", TextAlign.Justify);
            builder.AddComponentParameter(30, "AutoFit", true);
            builder.AddAttribute(31, "Template", (RenderFragment<object>)(nameContext => nameBuilder =>
            {
                if (nameContext is BaseEntityEditModel bEntity)
                {
                    nameBuilder.OpenElement(32, "div");
                    // Stopping click propagation keeps a click in the textbox from toggling the
                    // row's selection.
                    nameBuilder.AddEventStopPropagationAttribute(33, "onclick", true);
                    nameBuilder.OpenComponent<Syncfusion.Blazor.Inputs.SfTextBox>(34);
                    nameBuilder.AddComponentParameter(35, "ID", "BaseEntityNameTextbox");
                    // NameIsValid is true after a failed check in ValidateBaseEntityName, so a
                    // true value here selects e-error and shows the feedback below it.
                    nameBuilder.AddComponentParameter(36, "CssClass", bEntity.NameIsValid ? "e-error" : "e-success");
                    nameBuilder.AddComponentParameter(37, "Placeholder", "BaseEntity");
                    // Validation runs on ValueChange, after the user commits an edit, and only for
                    // rows with IsSelected set.
                    nameBuilder.AddComponentParameter(38, "ValueChange", EventCallback.Factory.Create<Syncfusion.Blazor.Inputs.ChangedEventArgs>(this, changed => ValidateBaseEntityName(bEntity)));
                    nameBuilder.AddComponentParameter(39, "Value", bEntity.Name);
                    nameBuilder.AddComponentParameter(40, "ValueChanged", EventCallback.Factory.Create<string>(this, value => bEntity.Name = value));
                    nameBuilder.AddComponentParameter(41, "ValueExpression", (Expression<Func<string>>)(() => bEntity.Name));
                    nameBuilder.CloseComponent();
                    nameBuilder.OpenElement(42, "div");
                    nameBuilder.AddAttribute(43, "class", "invalid-feedback " + (bEntity.NameIsValid ? "d-block" : ""));
                    nameBuilder.AddContent(44, bEntity.InvalidNameErrror);
                    nameBuilder.CloseElement();
                    nameBuilder.CloseElement();
                }
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(45);
            builder.AddComponentParameter(46, "HeaderText", "Create Controller");
            builder.AddComponentParameter(47, "TextAlign", TextAlign.Justify);
            builder.AddComponentParameter(48, "AutoFit", true);
            // The switch sets CreateController, and the two controller columns that follow render
            // their textboxes only while it is on.
            builder.AddAttribute(49, "Template", (RenderFragment<object>)(switchContext => switchBuilder =>
            {
                if (switchContext is BaseEntityEditModel bEntity)
                {
                    switchBuilder.OpenElement(50, "div");
                    switchBuilder.AddEventStopPropagationAttribute(51, "onclick", true);
                    switchBuilder.OpenComponent<Syncfusion.Blazor.Buttons.SfSwitch<bool>>(52);
                    switchBuilder.AddComponentParameter(53, "Checked", bEntity.CreateController);
                    switchBuilder.AddComponentParameter(54, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => bEntity.CreateController = value));
                    switchBuilder.AddComponentParameter(55, "CheckedExpression", (Expression<Func<bool>>)(() => bEntity.CreateController));
                    switchBuilder.CloseComponent();
                    switchBuilder.CloseElement();
                }
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(56);
            builder.AddComponentParameter(57, "HeaderText", "Controller Name");
            builder.AddComponentParameter(58, "TextAlign", TextAlign.Justify);
            builder.AddComponentParameter(59, "AutoFit", true);
            builder.AddAttribute(60, "Template", (RenderFragment<object>)(controllerContext => controllerBuilder =>
            {
                if (controllerContext is BaseEntityEditModel bEntity && bEntity.CreateController)
                {
                    // An empty controller name is filled from the entity name. Text typed here is
                    // kept at the next render.
                    // Example: an entity named "Orders" gives "Order".
                    if (string.IsNullOrEmpty(bEntity.ControllerName))
                        bEntity.ControllerName = pluralizer.Singularize(bEntity.Name);
                    controllerBuilder.OpenElement(61, "div");
                    controllerBuilder.AddEventStopPropagationAttribute(62, "onclick", true);
                    controllerBuilder.OpenComponent<Syncfusion.Blazor.Inputs.SfTextBox>(63);
                    // InvalidControllerName is set by ValidateControllerName and picks the error
                    // style.
                    controllerBuilder.AddComponentParameter(64, "CssClass", bEntity.InvalidControllerName ? "e-error" : "e-success");
                    controllerBuilder.AddComponentParameter(65, "Placeholder", "Controller name");
                    controllerBuilder.AddComponentParameter(66, "ValueChange", EventCallback.Factory.Create<Syncfusion.Blazor.Inputs.ChangedEventArgs>(this, changed => ValidateControllerName(bEntity)));
                    controllerBuilder.AddComponentParameter(67, "Value", bEntity.ControllerName);
                    controllerBuilder.AddComponentParameter(68, "ValueChanged", EventCallback.Factory.Create<string>(this, value => bEntity.ControllerName = value));
                    controllerBuilder.AddComponentParameter(69, "ValueExpression", (Expression<Func<string>>)(() => bEntity.ControllerName));
                    controllerBuilder.CloseComponent();
                    controllerBuilder.CloseElement();
                }
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(70);
            builder.AddComponentParameter(71, "HeaderText", "Controller List Name");
            builder.AddComponentParameter(72, "TextAlign", TextAlign.Justify);
            builder.AddComponentParameter(73, "AutoFit", true);
            builder.AddAttribute(74, "Template", (RenderFragment<object>)(listContext => listBuilder =>
            {
                if (listContext is BaseEntityEditModel bEntity && bEntity.CreateController)
                {
                    // The same applies to the list name, which is filled as the plural of the
                    // entity name, for example "Order" gives "Orders".
                    if (string.IsNullOrEmpty(bEntity.ControllerListName))
                        bEntity.ControllerListName = pluralizer.Pluralize(bEntity.Name);
                    listBuilder.OpenElement(75, "div");
                    listBuilder.AddEventStopPropagationAttribute(76, "onclick", true);
                    listBuilder.OpenComponent<Syncfusion.Blazor.Inputs.SfTextBox>(77);
                    // InvalidControllerListName comes from ValidateControllerListName.
                    listBuilder.AddComponentParameter(78, "CssClass", bEntity.InvalidControllerListName ? "e-error" : "e-success");
                    listBuilder.AddComponentParameter(79, "Placeholder", "Controller name");
                    listBuilder.AddComponentParameter(80, "ValueChange", EventCallback.Factory.Create<Syncfusion.Blazor.Inputs.ChangedEventArgs>(this, changed => ValidateControllerListName(bEntity)));
                    listBuilder.AddComponentParameter(81, "Value", bEntity.ControllerListName);
                    listBuilder.AddComponentParameter(82, "ValueChanged", EventCallback.Factory.Create<string>(this, value => bEntity.ControllerListName = value));
                    listBuilder.AddComponentParameter(83, "ValueExpression", (Expression<Func<string>>)(() => bEntity.ControllerListName));
                    listBuilder.CloseComponent();
                    listBuilder.CloseElement();
                }
            }));
            builder.CloseComponent();

            // Every row shows the same fixed text in this column.
            builder.OpenComponent<GridColumn>(84);
            builder.AddComponentParameter(85, "HeaderText", "Column Description");
            builder.AddComponentParameter(86, "TextAlign", TextAlign.Justify);
            builder.AddAttribute(87, "Template", (RenderFragment<object>)(description => descriptionBuilder =>
            {
                descriptionBuilder.AddMarkupContent(88, "<div title=\"A Description for this data base column\">\n    A Description for this data base column\n</div>");
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Runs on every parameter set: it looks the solution up again, rebuilds every list and
        /// identifier through ConstructData, and re-registers the reload handler.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            Solution = solutionService.GetSolutionById(SolutionId);
            // Removing before adding keeps exactly one subscription however often parameters are
            // set; Dispose removes it when the page goes away.
            appState.OnApplicationReload -= OnApplicationReload;
            appState.OnApplicationReload += OnApplicationReload;

            if (Solution is null)
            {
                error = "solution not found!";
                return;
            }

            // ConstructData dereferences Solution.Configuration, so it runs only when the lookup
            // above found a solution.
            ConstructData();
            // A domain preselected by ConstructData or still held from an earlier selection turns
            // the server status on without any user action.
            if (selectedDomain is not null)
            {
                showServerStatus = true;
            }
        }

        private bool showServerStatus = false;
        private bool showNewBaseEntityDialog = false;

        /// <summary>
        /// Looks the solution up again when the app state reloads, but leaves the identifier and
        /// entity lists as they were until ConstructData runs. InvokeAsync queues StateHasChanged
        /// on the component's dispatcher, so the render is safe even if the event comes from
        /// another thread.
        /// </summary>
        private void OnApplicationReload()
        {
            Solution = solutionService.GetSolutionById(SolutionId);
            InvokeAsync(StateHasChanged);
        }


        public void Dispose()
        {
            appState.OnApplicationReload -= OnApplicationReload;
        }

        private void ConstructData()
        {
            // Loads the existing entities and the OleDB, OData and Exact Online identifiers, then
            // preselects when the choice is forced; CreateBaseEntities calls it again so new
            // entities count as existing.
            BaseEntityEditModelList = BaseEntityES.GetBaseEntityList(Solution);
            Identifiers = domainService.GetOldbDomainList(Solution);
            OdataIdentifiers = domainService.GetOdataDomainList(Solution);
            // Exact Online identifiers are the OData domains whose ODataType is "ExactOnline",
            // keeping only Identifier and BaseURL.
            ExactIdentifiers = Solution.Configuration.Domains.OData
                .Where(domain => domain.ODataType == "ExactOnline")
                .Select(domain => new OdataEditModel
                {
                    Identifier = domain.Identifier,
                    BaseUrl = domain.BaseURL
                })
                .ToList();
            availableDomains = domainService.GetAvailableDomainNames(Solution);

            // Preselection needs exactly one available domain name and exactly one OleDB
            // identifier; for example one domain name and one OleDB identifier select it and list
            // its tables at once, while two OleDB identifiers leave the choice to the user.
            if ( availableDomains != null && availableDomains.Count == 1&& Identifiers?.Count == 1)
            {
                selectedOleDBIdentifier = Identifiers.First();
                selectedDomain = "OleDB";
                GetTableNames();
            }
        }

        /// <summary>
        /// Only the OleDB path fills anything: GetOledbAvailableBaseEntities stores its list in
        /// NewBaseEntityList, which is what the grid reads, so the local variable is not needed.
        /// </summary>
        private void GetTableNames()
        {
            var tableNames = new List<BaseEntityEditModel>();

            if (selectedOleDBIdentifier is not null)
            {
                tableNames = GetOledbAvailableBaseEntities();
            }
        }

        /// <summary>
        /// The full configuration entry behind the picked OData identifier, limited to domains of
        /// ODataType "OData"; it is null when no identifier is picked or none matches.
        /// </summary>
        private PelvevanSolutionDomainOData SelectedODataDomain =>
            Solution?.Configuration.Domains.OData.FirstOrDefault(domain =>
                domain.ODataType == "OData" && domain.Identifier == selectedOdataIdentifier?.Identifier);

        /// <summary>
        /// Lists Exact Online endpoints from the catalog that no existing entity under the same
        /// identifier maps. A null pick leaves an empty list and no error.
        /// </summary>
        private void GetExactEntities(SelectEventArgs<OdataEditModel> args)
        {
            selectedExactIdentifier = args.ItemData;
            error = "";
            NewBaseEntityList = new List<BaseEntityEditModel>();
            if (selectedExactIdentifier is null)
            {
                return;
            }

            foreach (var endpoint in ExactOnlineCatalog.Current.Endpoints)
            {
                // An endpoint counts as mapped when an entity with this identifier has its
                // RelativePath as ServiceName or ResourceName, or has the endpoint Name as
                // BusinessObjectName.
                if (BaseEntityEditModelList.Any(existing =>
                        existing.Domain?.OData?.Identifier == selectedExactIdentifier.Identifier &&
                        (existing.Domain.OData.ServiceName == endpoint.RelativePath ||
                         existing.Domain.OData.ResourceName == endpoint.RelativePath ||
                         existing.BusinessObjectName == endpoint.Name)))
                {
                    continue;
                }

                // The endpoint name is singularized for the entity name and kept as is for
                // BusinessObjectName, and the RelativePath goes into both ServiceName and
                // ResourceName; for example an endpoint named "Accounts" gives the entity
                // "Account".
                NewBaseEntityList.Add(new BaseEntityEditModel
                {
                    Name = pluralizer.Singularize(endpoint.Name),
                    BusinessObjectName = endpoint.Name,
                    Domain = new Domain
                    {
                        OData = new OData
                        {
                            Identifier = selectedExactIdentifier.Identifier,
                            ServiceName = endpoint.RelativePath,
                            ResourceName = endpoint.RelativePath
                        }
                    },
                    _Domain = "OData",
                    Version = EditorService.EntityVersion()
                });
            }
        }

        /// <summary>
        /// Loads the metadata of the picked OData domain and then lists its entity sets that are
        /// not mapped yet; any failure leaves the candidate list empty and sets error.
        /// </summary>
        private async Task GetOdataTables(SelectEventArgs<OdataEditModel> args)
        {
            selectedOdataIdentifier = args.ItemData;
            NewBaseEntityList = new List<BaseEntityEditModel>();
            error = "";

            var domain = SelectedODataDomain;
            if (domain is null)
            {
                return;
            }

            try
            {
                // An empty Meta falls back to "$metadata". Trimming avoids a doubled slash:
                // BaseURL "base/" with Meta "/meta" gives "base/meta", and with an empty Meta
                // "base/$metadata".
                var metadataPath = string.IsNullOrWhiteSpace(domain.Meta) ? "$metadata" : domain.Meta;
                var metadataUrl = domain.BaseURL.TrimEnd('/') + "/" + metadataPath.TrimStart('/');
                var metadata = await odataService.GetEdmxObject(metadataUrl);

                if (metadata is null)
                {
                    error = "Could not load OData metadata. Check the domain URL, metadata path, and authentication.";
                    return;
                }

                // The entity sets are read from odataService after the metadata call; the loaded
                // metadata object is only checked for null here.
                GetOdataAvailableBaseEntities();
            }
            catch (Exception)
            {
                // Any exception from the URL build, the metadata call or the listing lands here,
                // with no details kept.
                error = "Could not load OData metadata. Check the domain settings and sign in through the authentication profile if required.";
            }
        }

        /// <summary>
        /// Reads the table schema for the selected OleDB connection, drops tables whose full name
        /// is already some entity's DataTableName, and turns the rest into candidates. It also
        /// stores the result in NewBaseEntityList.
        /// </summary>
        private List<BaseEntityEditModel> GetOledbAvailableBaseEntities()
        {
            var odleTables = domainService.GetOledbDataBaseTableSchema(selectedOleDBIdentifier.ConnectionString);
            TableNames = new List<string>();
            foreach (var tableName in odleTables)
            {
                if (BaseEntityEditModelList.Any(x =>
                        x.Domain.OleDB?.DataTableName == tableName.FullTableName))
                {
                    continue;
                }

                TableNames.Add(tableName.FullTableName);
            }

            NewBaseEntityList = new List<BaseEntityEditModel>();

            foreach (var tableName in TableNames)
            {
                var entity = new BaseEntityEditModel();
                // The singular form becomes the entity name and the raw table name the
                // BusinessObjectName; for example the table "Customers" gives "Customer".
                entity.Name = pluralizer.Singularize(tableName);
                entity.BusinessObjectName = tableName;
                entity.Domain = new Domain
                {
                    OleDB = new OleDB() { OleDBIdentifier = selectedOleDBIdentifier.Identifier, DataTableName = tableName }
                };
                NewBaseEntityList.Add(entity);
            }

            return NewBaseEntityList;
        }

        /// <summary>
        /// Skips entity sets whose name is already a BusinessObjectName under the same OData
        /// identifier, so the same set under another identifier is still offered. Each candidate
        /// gets _Domain "OData" and the current entity version.
        /// </summary>
        private List<BaseEntityEditModel> GetOdataAvailableBaseEntities()
        {
            NewBaseEntityList = new List<BaseEntityEditModel>();

            var entitySetList = odataService.GetAvailableEntitySetList();
            var entityTypes = odataService.GetAvailableEntities();
            foreach (var tableName in entitySetList)
            {
                if (BaseEntityEditModelList.Any(x =>
                        x.BusinessObjectName == tableName.Name &&
                        x.Domain.OData?.Identifier == selectedOdataIdentifier.Identifier))
                {
                    continue;
                }

                var entity = new BaseEntityEditModel();
                entity.BusinessObjectName = tableName.Name;
                var entityType = entityTypes.FirstOrDefault(x => tableName.EntityType.EndsWith(x.Name));
                entity.Name = pluralizer.Singularize(tableName.Name);
                entity.Domain = new Domain
                {
                    OData = new OData()
                        { ServiceName = tableName.Name, Identifier = selectedOdataIdentifier.Identifier, ResourceName = tableName.Name }
                };
                entity._Domain = "OData";
                entity.Version = EditorService.EntityVersion();
                NewBaseEntityList.Add(entity);
            }

            return NewBaseEntityList;
        }

        /// <summary>
        /// Builds candidates from odataService.Entities with the type name as both entity and
        /// service name; it filters out no existing entities and stays empty when no identifier is
        /// picked.
        /// </summary>
        private void GetOdataTableNames()
        {
            NewBaseEntityList = new List<BaseEntityEditModel>();
            if (selectedOdataIdentifier is not null && odataService.Entities is not null)
            {
                foreach (var entityType in odataService.Entities)
                {
                    var entity = new BaseEntityEditModel();
                    entity.Name = entityType.Name;
                    entity.Domain = new Domain
                    {
                        OData = new OData() { ServiceName = entityType.Name, Identifier = selectedOdataIdentifier.Identifier }
                    };
                    NewBaseEntityList.Add(entity);
                }
            }
        }

        /// <summary>
        /// Resets every identifier, the candidates and the error, then sets up the new domain; only
        /// OleDB gets an identifier chosen here, while OData and Exact Online wait for the
        /// identifier dropdown.
        /// </summary>
        private void SelectDomain(ChangeEventArgs<string, string> args)
        {
            selectedOleDBIdentifier = null;
            selectedOdataIdentifier = null;
            selectedExactIdentifier = null;
            NewBaseEntityList = new List<BaseEntityEditModel>();
            error = "";
            selectedDomain = args.Value;
            if (args.Value is not null)
            {
                // "odata" and "oledb" match in any case, and OleDB is stored back as "OleDB" so
                // the render's exact comparisons still match; "ExactOnline" must match its case
                // exactly.
                if (args.Value.ToLower() == "odata")
                {
                    var identifiers = domainService.GetDomainsIdentifiers(Solution, args.Value.ToString());

                    showServerStatus = true;
                }

                if (args.Value.ToLower() == "oledb")
                {
                    // The first OleDB identifier is chosen; with no identifiers this stays null.
                    selectedOleDBIdentifier = Identifiers.FirstOrDefault();
                    selectedDomain = "OleDB";

                    showServerStatus = true;
                }

                if (args.Value == "ExactOnline")
                {
                    showServerStatus = true;
                }

                // Only an OleDB selection fills the grid at this point.
                GetTableNames();
            }
        }

        private void SelectODataIdentifier(ChangeEventArgs<string, string> args)
        {
        }

        /// <summary>
        /// Runs its checks only for selected rows, in order: required, not an existing entity name,
        /// not plural; the first failure sets the message and returns. NameIsValid true marks a
        /// failure and false marks a pass, the value CreateBaseEntities tests. Example: "Orders"
        /// that is unused fails on the plural check.
        /// </summary>
        private void ValidateBaseEntityName(BaseEntityEditModel beem)
        {
            if (beem.IsSelected)
            {
                if (beem.Name is null || beem.Name.Length == 0)
                {
                    beem.InvalidNameErrror = "BaseEntityName is Required";
                    beem.NameIsValid = true;
                    return;
                }

                if (BaseEntityEditModelList.Any(x => x.Name == beem.Name))
                {
                    beem.InvalidNameErrror = "Base Entity already exists";
                    beem.NameIsValid = true;
                    return;
                }
                if (pluralizer.IsPlural(beem.Name))
                {
                    beem.InvalidNameErrror = "Base Entity Cannot be plural!";
                    beem.NameIsValid = true;
                    return;
                }


                beem.NameIsValid = false;
            }
        }

        /// <summary>
        /// Same pattern for the controller name: required, then the existing-entity check, which
        /// compares beem.Name with the names in BaseEntityEditModelList, then not plural.
        /// InvalidControllerName true marks a failure.
        /// </summary>
        private void ValidateControllerName(BaseEntityEditModel beem)
        {
            if (beem.IsSelected)
            {
                if (beem.ControllerName is null || beem.ControllerName.Length == 0)
                {
                    beem.InvalidControllerNameError = "Controller name is Required";
                    beem.InvalidControllerName = true;
                    return;
                }

                if (BaseEntityEditModelList.Any(x => x.Name == beem.Name))
                {
                    beem.InvalidControllerNameError = "Controller already exists";
                    beem.InvalidControllerName = true;
                    return;
                }
                if (pluralizer.IsPlural(beem.ControllerName))
                {
                    beem.InvalidControllerNameError = "Cannot Use plural name for controller";
                    beem.InvalidControllerName = true;
                    return;
                }

                beem.InvalidControllerName = false;
            }
        }

        private void ValidateControllerListName(BaseEntityEditModel beem)
        {
            if (beem.IsSelected)
            {
                // The list-name check reads ControllerListName and sets InvalidControllerListName.
                // Its message shares the InvalidControllerNameError field with ValidateControllerName.
                if (beem.ControllerListName is null || beem.ControllerListName.Length == 0)
                {
                    beem.InvalidControllerNameError = "Controller list name is Required";
                    beem.InvalidControllerListName = true;
                    return;
                }

                // The list name has to be plural; for example "Orders" passes and "Order" fails.
                if (pluralizer.IsSingular(beem.ControllerListName))
                {
                    beem.InvalidControllerNameError = "Cannot Use singular name for controller";
                    beem.InvalidControllerListName = true;
                    return;
                }

                beem.InvalidControllerListName = false;
            }
        }


        /// <summary>
        /// Checks that rows are selected and that every selected row passes validation, and only
        /// then creates the rows one at a time. Any failure sets error, scrolls to the top and
        /// creates nothing.
        /// </summary>
        private async Task CreateBaseEntities()
        {

            var selectedEntities = await grid.GetSelectedRecordsAsync();

            if (selectedEntities is null|| selectedEntities.Count ==0  )
            {
                error = "No Base Entity is selected";
                await jsHandler.ScrollIntoView("anchor-top");
                return;
            }
            
            foreach (var se in selectedEntities)
            {
                // The validators act only on rows with IsSelected set, so it is forced on for each
                // checked row first.
                se.IsSelected = true;

                ValidateBaseEntityName(se);

                if (se.CreateController)
                {
                    ValidateControllerName(se);
                    ValidateControllerListName(se);
                }
            }

            // Any failed name stops the whole run, so either all selected rows pass or none is
            // created.
            if (selectedEntities.Any(x => x.NameIsValid))
            {
                error = "One or more Base entities have invalid Name";

                await jsHandler.ScrollIntoView("anchor-top");
                return;
            }

            if (selectedEntities.Any(x => x.InvalidControllerName || x.InvalidControllerListName))
            {
                error = "One or more Base entities have invalid Controller Name";

                await jsHandler.ScrollIntoView("anchor-top");
                return;
            }

            // Each creation is awaited before the next starts, since CreateBaseEntity edits the
            // shared solution and the grid.
            foreach (var se in selectedEntities)
            {
            
                await CreateBaseEntity(se);
            }

            // Reloading makes the new entities part of BaseEntityEditModelList for later duplicate
            // checks and can preselect the domain again.
            ConstructData();
        }

        /// <summary>
        /// Fills the entity's properties from the domain, tags its domain kind and version, adds it
        /// to the solution cache and takes it off the grid. When CreateController is set, it then
        /// promotes the entity to a business entity and that one to a business controller.
        /// </summary>
        private async Task CreateBaseEntity(BaseEntityEditModel be)
        {
            if (!String.IsNullOrEmpty(error))
            {
                error = "";
            }

            be.Properties = new Properties();
            be.Properties.Property = new ObservableCollection<Property>();
            // The domain service supplies the property list, and each property gets a link back to
            // its entity before it is added.
            var availableProperties = await domainService.GetAvailablePropertyListAsync(Solution, be);

            foreach (var property in availableProperties)
            {
                property.BaseEntity = be;
                be.Properties.Property.Add(property);
            }

            if (be.Domain is not null && be.Domain.OleDB is not null)
            {
                be._Domain = "OleDB";
            }

            // OData is checked second, so an entity carrying both domains ends up tagged "OData".
            if (be.Domain is not null && be.Domain.OData is not null)
            {
                be._Domain = "OData";
            }

            be.Version = ConfigurationMaintenance.EntityVersion();

            var baseEntities = BaseEntityES.GetBaseEntityList(Solution);

            baseEntities.Add(be);
            // update the cached object
            ES.ApplyChange(Solution, be);
            appState.AddPendingSolution(Solution);
            // The created row leaves NewBaseEntityList, and Refresh(false) redraws the grid from
            // that list.
            NewBaseEntityList.Remove(be);
            await grid.Refresh(false); 
            toastService.ShowSuccess($"BaseEntity {be.Name} is created in cache!");

            // If Should Create Controller ? Create Business Entity and Controller
            if (be.CreateController)
            {
                // The configuration is saved before the promotion, and the entity is then found by
                // name in a freshly read list.
                Solution.ConfigurationManager.SaveConfiguration();
                var baseEntities1 = BaseEntityES.GetBaseEntityList(Solution);
                var baseEntity = baseEntities1.FirstOrDefault(x => x.Name == be.Name);
                // The business entity takes the entity name and the controller list name; the
                // controller is created only if this step reports Success.
                var result = ES.PromoteBaseToBusinessEntity(Solution, baseEntity, be.Name, be.ControllerListName);
                toastService.ShowSuccess($"Business Entity {be.Name} is created in cache!");
                if (result.Result == PelvevanActionResult.PelvevanActionsResults.Success)
                {
                    var businessEntities = BusinessEntityES.GetList(Solution);

                    var businessEntity = businessEntities.FirstOrDefault(x => x.Name == be.Name);

                    var controllerResult = ES.PromoteBusinessEntityToBusinessController(Solution, businessEntity, be.ControllerName);

                    if (controllerResult.Result == PelvevanActionResult.PelvevanActionsResults.Success)
                    {
                        toastService.ShowSuccess($"BusinessController {be.ControllerName} is created in cache!");
                    }
                }
                var sct = PelvevanControlerES.GetControllersList(Solution);
            }

            // The solution is marked pending by name and its entities reloaded after every
            // creation, whether or not a controller was made.
            appState.AddPendingSolution(Solution.Configuration.Name);
            ES.ReloadEntities(Solution);
        }
    }
}
