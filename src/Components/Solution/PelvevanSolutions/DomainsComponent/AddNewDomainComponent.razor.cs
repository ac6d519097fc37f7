/*
 * Shows an add button that opens a modal dialog for adding a domain to the cascaded Domains model.
 * Clicking the button sets isVisible, which puts a Syncfusion SfDialog into the render tree.
 * Inside the dialog, three toggle buttons set domainType, and that choice decides which add form
 * is rendered. When a form raises its added callback, the matching AddNew handler appends the item
 * to the right list on Domains. AddNewDomainCompleted then starts the parent's UpdateState
 * callback and hides the dialog.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Pelvevan.Models.EditModel.Solution;
using Syncfusion.Blazor.Popups;

namespace Pelvevan.Blazor.Editor.Components.Solution.PelvevanSolutions.DomainsComponent;

public class AddNewDomainComponent : PelvevanSolutionComponentBase
{
    /// <summary>
    /// Tracks whether the dialog is open. It decides both whether the SfDialog exists at all and
    /// what its Visible parameter is. It becomes true from the add button and false from the close
    /// event, an overlay click, VisibleChanged or a completed add.
    /// </summary>
    private bool isVisible = false;

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "d-flex justify-content-between");
        __builder.OpenElement(2, "button");
        __builder.AddAttribute(3, "type", "button");
        __builder.AddAttribute(4, "class", "btn btn-sm btn-primary");
        __builder.AddAttribute(5, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => isVisible = true));
        // Stops the click from bubbling to onclick handlers on enclosing elements, so opening the
        // dialog does not also trigger a parent's click action.
        __builder.AddEventStopPropagationAttribute(6, "onclick", true);
        __builder.AddAttribute(7, "title", "Add domain");
        __builder.AddMarkupContent(8, "<i class=\"fa fa-plus\"></i>");
        __builder.CloseElement();
        __builder.CloseElement();
        // The dialog is only in the tree while open, so closing it disposes it and its forms, and
        // each opening starts with empty forms.
        if (isVisible)
        {
            __builder.OpenComponent<SfDialog>(9);
            __builder.AddComponentParameter(10, "AllowDragging", true);
            __builder.AddComponentParameter(11, "IsModal", true);
            __builder.AddComponentParameter(12, "ShowCloseIcon", true);
            __builder.AddComponentParameter(13, "Width", "40vw");
            __builder.AddComponentParameter(14, "Visible", isVisible);
            // Two-way binding, so when the dialog hides itself (for example through its close
            // icon) the false value is written back to isVisible.
            __builder.AddComponentParameter(15, "VisibleChanged", EventCallback.Factory.Create<bool>(this, __value => isVisible = __value));
            __builder.AddAttribute(16, "ChildContent", (RenderFragment)(__builder2 =>
            {
                __builder2.OpenComponent<DialogEvents>(17);
                __builder2.AddComponentParameter(18, "OnClose", EventCallback.Factory.Create<BeforeCloseEventArgs>(this, OnModalClose));
                __builder2.AddComponentParameter(19, "OnOverlayModalClick", EventCallback.Factory.Create<OverlayModalClickEventArgs>(this, () => isVisible = false));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(20, "\n    ");
                __builder2.OpenComponent<DialogTemplates>(21);
                __builder2.AddAttribute(22, "Header", (RenderFragment)(__builder3 =>
                {
                    __builder3.AddMarkupContent(23, "\n            Add new ");
                    // The header echoes the current domainType, so it changes as soon as another
                    // type button is clicked.
                    __builder3.AddContent(24, domainType);
                    __builder3.AddMarkupContent(25, " domain\n        ");
                }));
                __builder2.AddAttribute(26, "Content", (RenderFragment)(__builder3 =>
                {
                    __builder3.OpenElement(27, "div");
                    __builder3.AddAttribute(28, "class", "btn-group p-0 m-0 d-flex py-2");
                    __builder3.AddAttribute(29, "role", "group");
                    __builder3.OpenElement(30, "button");
                    // Only the button whose string matches domainType gets the "active" class. For
                    // example, with "OData" the second button's class ends in "active" and the
                    // other two end in a bare space.
                    __builder3.AddAttribute(31, "class", "btn btn-outline-secondary px-1 py-0 " + (domainType == "OleDB" ? "active" : ""));
                    __builder3.AddAttribute(32, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => domainType = "OleDB"));
                    __builder3.AddContent(33, "OleDB");
                    __builder3.CloseElement();
                    __builder3.AddMarkupContent(34, "\n                ");
                    __builder3.OpenElement(35, "button");
                    __builder3.AddAttribute(36, "class", "btn btn-outline-secondary px-1 py-0 " + (domainType == "OData" ? "active" : ""));
                    __builder3.AddAttribute(37, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => domainType = "OData"));
                    __builder3.AddContent(38, "OData");
                    __builder3.CloseElement();
                    __builder3.AddMarkupContent(39, "\n                ");
                    __builder3.OpenElement(40, "button");
                    __builder3.AddAttribute(41, "class", "btn btn-outline-secondary px-1 py-0 text-nowrap " + (domainType == "ExactOnline" ? "active" : ""));
                    __builder3.AddAttribute(42, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => domainType = "ExactOnline"));
                    __builder3.AddContent(43, "ExactOnline");
                    __builder3.CloseElement();
                    __builder3.CloseElement();
                    __builder3.AddMarkupContent(44, "\n\n            ");
                    __builder3.OpenElement(45, "div");
                    // Exactly one form renders, chosen by an exact string match. A domainType
                    // outside these three values leaves the div empty. Switching type swaps the
                    // form component, so values typed into the previous form are not kept.
                    if (domainType == "OleDB")
                    {
                        __builder3.OpenComponent<DomainEditForms.AddOledb>(46);
                        __builder3.AddComponentParameter(47, "OledbAdded", EventCallback.Factory.Create<OleDB>(this, AddNewOledb));
                        __builder3.CloseComponent();
                    }
                    else if (domainType == "OData")
                    {
                        __builder3.OpenComponent<DomainEditForms.AddOdata>(48);
                        __builder3.AddComponentParameter(49, "OdataAdded", EventCallback.Factory.Create<OData>(this, AddNewOdata));
                        __builder3.CloseComponent();
                    }
                    else if (domainType == "ExactOnline")
                    {
                        __builder3.OpenComponent<DomainEditForms.AddExactOnline>(50);
                        __builder3.AddComponentParameter(51, "ExactOnlineAdded", EventCallback.Factory.Create<ExactOnline>(this, AddNewExactOnline));
                        __builder3.CloseComponent();
                    }
                    __builder3.CloseElement();
                }));
                __builder2.CloseComponent();
            }));
            __builder.CloseComponent();
        }
    }
    /// <summary>
    /// The handlers mutate this cascaded object in place rather than replacing it, so whoever
    /// supplies it sees the new domains. It must be non-null by the time a form reports an added
    /// item.
    /// </summary>
    [CascadingParameter(Name = "Domains")]
    public Domains Domains { get; set; }

    [Parameter]
    public EventCallback UpdateState { get; set; }

    private void OnModalClose()
    {
        isVisible = false;
    }

    private void AddNewOledb(OleDB oledb)
    {
        // Containers are created lazily. If OleDBDomains is null, both it and its list are
        // created, and the list then holds just the new item; existing lists are appended to.
        Domains.OleDBDomains ??= new();
        Domains.OleDBDomains.OleDB ??= new();
        Domains.OleDBDomains.OleDB.Add(oledb);
        AddNewDomainCompleted();
    }

    private void AddNewOdata(OData odata)
    {
        Domains.ODataDomains ??= new();
        Domains.ODataDomains.OData ??= new();
        Domains.ODataDomains.OData.Add(odata);
        AddNewDomainCompleted();
    }

    private void AddNewExactOnline(ExactOnline domain)
    {
        Domains.ExactOnlineDomains ??= new();
        Domains.ExactOnlineDomains.ExactOnline ??= new();
        Domains.ExactOnlineDomains.ExactOnline.Add(domain);
        AddNewDomainCompleted();
    }

    /// <summary>
    /// Shared ending for all three add paths: it notifies the parent through UpdateState, then
    /// clears isVisible so the next render removes the dialog.
    /// </summary>
    private void AddNewDomainCompleted()
    {
        UpdateState.InvokeAsync();
        isVisible = false;
    }

    public OData OData = new OData();

    /// <summary>
    /// Defaults to "OleDB". Because it lives on the component and not in the dialog, reopening the
    /// dialog shows the type chosen last time.
    /// </summary>
    private string domainType = "OleDB";
}
