/*
 * Renders a Blazor "Security" card for an extended method that arrives as a cascading value. Each
 * parameter update looks up the matching business entity and makes sure success and failure URL
 * objects exist. With no Security object, the card shows only a Create button. Otherwise it shows
 * a Remove button and a table whose editors write their changes straight into
 * ExtendedMethod.Security and its success and failure URLs. Removal first asks for a browser
 * confirmation, then clears the Security object and both URLs together.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Pelvevan.Blazor.Editor.Components.General.BasementCalls;
using Pelvevan.Blazor.Editor.Components.General.Dropdowns;
using Pelvevan.Blazor.Editor.Components.General.Navigation;
using Pelvevan.Blazor.ExtendedServices;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Models.EditModel.Controller;
using Pelvevan.Models.Navigation;
using Pelvevan.Services.EditorServices;
using System.ComponentModel.DataAnnotations;

namespace Pelvevan.Blazor.Editor.Components.Solution.Controllers.ExtendedMethodsComponents
{
    using Security = Pelvevan.Models.EditModel.Controller.Security;

    /// <summary>
    /// Builds its markup by hand in BuildRenderTree, so each sequence number must stay fixed for
    /// its position; otherwise render diffing cannot match frames between renders.
    /// </summary>
    public class ExtendedMethodSecurityComponent : PelvevanSolutionComponentBase
    {
        /// <summary>
        /// Matched to the cascading value by the name "ExtendedMethod". While it is null,
        /// OnParametersSetAsync stops after the entity lookup and BuildRenderTree emits nothing.
        /// </summary>
        [CascadingParameter(Name = nameof(ExtendedMethod))]
        public ExtendedMethod? ExtendedMethod { get; set; }

        /// <summary>
        /// Its PelvevanBusinessEntities.PelvevanBusinessEntity.Name chooses which entry of the
        /// service's list becomes BusinessEntity.
        /// </summary>
        [Parameter]
        public BusinessControllerEditModel SBC { get; set; }

        /// <summary>
        /// Supplies the entity list for the current Solution, searched in OnParametersSetAsync.
        /// </summary>
        [Inject]
        private IBusinessEntityEditService beEs { get; set; } = null;

        /// <summary>
        /// Used only for the confirmation prompt in RemoveSecurity.
        /// </summary>
        [Inject]
        private IPelvevanJsHandler jsHandler { get; set; } = null;

        /// <summary>
        /// Assigned by the reference captures in RenderSuccessUrl and RenderFailureUrl each time
        /// those fragments render.
        /// </summary>
        private NavigationUrlComponent navSuccessComponent;
        private NavigationUrlComponent navFailureComponent;

        /// <summary>
        /// Null when no entity has the wanted name; it is still cascaded to the URL editors as
        /// "BusinessEntity".
        /// </summary>
        private BusinessEntityEditModel? BusinessEntity { get; set; }

        protected override async Task OnParametersSetAsync()
        {

            // Runs on every parameter update, before the ExtendedMethod null check, so the lookup
            // happens even when nothing will be drawn. FirstOrDefault yields null when no name
            // matches.
            BusinessEntity = beEs.GetList(Solution).FirstOrDefault(x => x.Name == SBC.PelvevanBusinessEntities.PelvevanBusinessEntity.Name);

            if (ExtendedMethod == null)
            {
                return;
            }
            // The ??= operator keeps existing URLs and only fills gaps, so the URL editors always
            // get a non-null NavigateUrl, including on data saved without them.
            ExtendedMethod.SuccessUrl ??= new NewNavigationUrl();
            ExtendedMethod.FailureUrl ??= new NewNavigationUrl();

        }

        /// <summary>
        /// Wired to the Create button. Because it runs through an EventCallback, the component
        /// re-renders afterwards and takes the Security branch.
        /// </summary>
        private void CreateSecurity()
        {
            // Leaves an existing Security untouched; the URLs are also filled here because
            // RemoveSecurity nulls them.
            ExtendedMethod.Security ??= new Security();

            ExtendedMethod.SuccessUrl ??= new NewNavigationUrl();
            ExtendedMethod.FailureUrl ??= new NewNavigationUrl();
        }
        /// <summary>
        /// Wired to the Remove button.
        /// </summary>
        private async Task RemoveSecurity()
        {
            // A false answer leaves Security and both URLs as they were.
            var res = await jsHandler.Confirm("This process is irreversible, do you want to continue?");

            if (res)
            {
                // Clears all three together, so a later CreateSecurity starts again from empty URL
                // objects.
                ExtendedMethod.SuccessUrl = null;
                ExtendedMethod.FailureUrl = null;
                ExtendedMethod.Security = null;
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (ExtendedMethod == null)
            {
                return;
            }

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "card w-100");
            builder.AddMarkupContent(2, "<div class=\"card-header font-weight-bold\">\n            Security\n        </div>\n        ");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "card-body");

            // Null Security selects the Create button; otherwise the Remove button and the editing
            // table are shown.
            if (ExtendedMethod.Security == null)
            {
                builder.OpenElement(5, "button");
                builder.AddAttribute(6, "type", "button");
                builder.AddAttribute(7, "class", "btn btn-primary mb-2");
                // Creating the callback with this as receiver makes Blazor call StateHasChanged on
                // this component once the handler finishes.
                builder.AddAttribute(8, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CreateSecurity));
                builder.AddMarkupContent(9, "Create <i class=\"fa fa-plus\"></i>");
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(10, "button");
                builder.AddAttribute(11, "type", "button");
                builder.AddAttribute(12, "class", "btn btn-outline-secondary mb-2");
                builder.AddAttribute(13, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, RemoveSecurity));
                builder.AddMarkupContent(14, "Remove <i class=\"fa fa-trash-alt text-danger\"></i>");
                builder.CloseElement();
                builder.AddMarkupContent(15, "\n                ");

                builder.OpenElement(16, "table");
                builder.AddAttribute(17, "class", "table table-sm table-valign-center");
                builder.OpenElement(18, "tbody");

                builder.OpenElement(19, "tr");
                builder.AddMarkupContent(20, "<td colspan=\"1\">Function</td>\n                            ");
                builder.OpenElement(21, "td");
                builder.AddAttribute(22, "colspan", "1");
                builder.OpenComponent<BasementCallSelector>(23);
                builder.AddComponentParameter(24, "Value", ExtendedMethod.Security.Method);
                // Unlike the EventCallbacks further down, a plain Action does not by itself make
                // this component re-render; it only stores the selected function in
                // Security.Method.
                builder.AddComponentParameter(25, "ValueChanged", new Action<string>(value => ExtendedMethod.Security.Method = value));
                builder.CloseComponent();
                builder.CloseElement();
                builder.AddMarkupContent(26, "\n                            <td colspan=\"1\"></td>");
                builder.CloseElement();

                // The domain and identifier rows appear only when the solution's configuration
                // enables multiple domains.
                if (Solution.Configuration.Domains.IsMultiDomain)
                {
                    builder.OpenElement(27, "tr");
                    builder.AddMarkupContent(28, "<td colspan=\"1\">Domain</td>\n                                ");
                    builder.OpenElement(29, "td");
                    builder.AddAttribute(30, "colspan", "1");
                    builder.OpenComponent<DomainDropDownComponent>(31);
                    builder.AddComponentParameter(32, "Value", ExtendedMethod.Security.Domain);
                    builder.AddComponentParameter(33, "ValueChanged", EventCallback.Factory.Create<string>(this, value => ExtendedMethod.Security.Domain = value));
                    builder.CloseComponent();
                    builder.CloseElement();
                    builder.AddMarkupContent(34, "\n                                <td colspan=\"1\"></td>\n                                ");
                    builder.AddMarkupContent(35, "<td colspan=\"1\">Identifier</td>\n                                ");
                    builder.OpenElement(36, "td");
                    builder.AddAttribute(37, "colspan", "1");
                    builder.OpenComponent<DomainIdentifierDropDownComponent>(38);
                    // The identifier dropdown receives the current Domain. A domain change goes
                    // through an EventCallback, so this component re-renders and hands the new
                    // domain to the identifier dropdown.
                    builder.AddComponentParameter(39, "Domain", ExtendedMethod.Security.Domain);
                    builder.AddComponentParameter(40, "Value", ExtendedMethod.Security.Identifier);
                    builder.AddComponentParameter(41, "ValueChanged", EventCallback.Factory.Create<string>(this, value => ExtendedMethod.Security.Identifier = value));
                    builder.CloseComponent();
                    builder.CloseElement();
                    builder.CloseElement();
                }

                // Cascades the looked-up entity, possibly null, under the name "BusinessEntity" to
                // everything rendered inside, including both URL editors.
                builder.OpenComponent<CascadingValue<BusinessEntityEditModel>>(42);
                builder.AddComponentParameter(43, "Name", "BusinessEntity");
                builder.AddComponentParameter(44, "Value", BusinessEntity);
                builder.AddComponentParameter(45, "ChildContent", (RenderFragment)(childBuilder =>
                {
                    childBuilder.OpenElement(46, "tr");
                    childBuilder.AddMarkupContent(47, "<td colspan=\"1\">Success Url</td>\n                                ");
                    childBuilder.OpenElement(48, "td");
                    childBuilder.AddAttribute(49, "colspan", "1");
                    // An exception thrown while rendering the success URL editor is caught by this
                    // ErrorBoundary and shown in place, so it does not take down the rest of the
                    // card.
                    childBuilder.OpenComponent<ErrorBoundary>(50);
                    childBuilder.AddAttribute(51, "ChildContent", (RenderFragment)RenderSuccessUrl);
                    childBuilder.CloseComponent();
                    childBuilder.CloseElement();
                    childBuilder.AddMarkupContent(63, "\n                                <td colspan=\"1\"></td>\n                                ");
                    childBuilder.AddMarkupContent(64, "<td colspan=\"1\">Failure Url</td>\n                                ");
                    childBuilder.OpenElement(65, "td");
                    childBuilder.AddAttribute(66, "colspan", "1");
                    // Has its own ErrorBoundary, so a failure in one URL editor leaves the other
                    // working.
                    childBuilder.OpenComponent<ErrorBoundary>(67);
                    childBuilder.AddAttribute(68, "ChildContent", (RenderFragment)RenderFailureUrl);
                    childBuilder.CloseComponent();
                    childBuilder.CloseElement();
                    childBuilder.CloseElement();
                }));
                builder.CloseComponent();

                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
        }

        private void RenderSuccessUrl(RenderTreeBuilder builder)
        {
            // True only when the parameter list exists and has at least one entry. For example, a
            // list with Count 0 gives false, and the flex div below renders empty.
            bool hasParameters = ExtendedMethod?.SuccessUrl?.Parameters.Parameters != null
                && ExtendedMethod?.SuccessUrl?.Parameters.Parameters.Count > 0;

            builder.OpenElement(52, "div");
            builder.AddAttribute(53, "class", "d-flex  p-0 m-0");
            if (hasParameters)
            {
                builder.OpenComponent<NavigationUrlViewer>(54);
                // Truncate is true, so this passes the URL in its truncated display form as a
                // preview beside the editor.
                builder.AddComponentParameter(55, "Navigation", ExtendedMethod?.SuccessUrl);
                builder.AddComponentParameter(56, "Truncate", true);
                builder.CloseComponent();
            }
            builder.CloseElement();
            builder.AddMarkupContent(57, "\n                                        ");
            builder.OpenComponent<NavigationUrlComponent>(58);
            // A valid submit in the editor triggers StateHasChanged here, so hasParameters is
            // recomputed and the preview reflects the new parameters.
            builder.AddComponentParameter(59, "OnValidSubmit", EventCallback.Factory.Create(this, StateHasChanged));
            builder.AddComponentParameter(60, "Title", "SuccessUrl");
            // Uses ExtendedMethod without null checks; this fragment only renders inside
            // BuildRenderTree after ExtendedMethod has been checked for null.
            builder.AddComponentParameter(61, "NavigateUrl", ExtendedMethod.SuccessUrl);
            builder.AddComponentReferenceCapture(62, value => navSuccessComponent = (NavigationUrlComponent)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// Mirrors RenderSuccessUrl for FailureUrl, with its own sequence numbers 69 to 79 so they
        /// do not collide with those of the success editor.
        /// </summary>
        private void RenderFailureUrl(RenderTreeBuilder builder)
        {
            bool hasParameters = ExtendedMethod?.FailureUrl?.Parameters.Parameters != null
                && ExtendedMethod?.FailureUrl?.Parameters.Parameters.Count > 0;

            builder.OpenElement(69, "div");
            builder.AddAttribute(70, "class", "d-flex  p-0 m-0");
            if (hasParameters)
            {
                builder.OpenComponent<NavigationUrlViewer>(71);
                builder.AddComponentParameter(72, "Navigation", ExtendedMethod?.FailureUrl);
                builder.AddComponentParameter(73, "Truncate", true);
                builder.CloseComponent();
            }
            builder.CloseElement();
            builder.AddMarkupContent(74, "\n                                        ");
            builder.OpenComponent<NavigationUrlComponent>(75);
            // As with the success editor, a valid submit re-renders this component so the failure
            // preview updates.
            builder.AddComponentParameter(76, "OnValidSubmit", EventCallback.Factory.Create(this, StateHasChanged));
            builder.AddComponentParameter(77, "Title", "FailureUrl");
            builder.AddComponentParameter(78, "NavigateUrl", ExtendedMethod.FailureUrl);
            builder.AddComponentReferenceCapture(79, value => navFailureComponent = (NavigationUrlComponent)value);
            builder.CloseComponent();
        }

    }
}
