/*
 * Lists the cards of a solution's configuration and edits one at a time, with the route choosing
 * the solution and, optionally, the card. OnParametersSetAsync checks that SolutionId is a Guid,
 * loads the solution and its configurations, and opens the card named by CardId or, when the query
 * has new, a blank card. The left splitter pane lists cards with a name filter and select and
 * delete buttons; the right pane hosts CardEditComponent for EditingCard. Selecting or loading a
 * card edits a clone under a fresh ChangeTracker, and UpsertCard writes the edit back into the
 * configuration list and saves the whole configuration.
 */
using Pelvevan.Application;
using Pelvevan.Core;
using Pelvevan.Models;
using Pelvevan.Models.EditModel;
using Pelvevan.Models.Template;
using Pelvevan.Services;
using Pelvevan.Services.EditorServices;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Configuration.UserSecrets;
using Microsoft.Extensions.Primitives;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Layouts;
using Syncfusion.Blazor.Spinner;
using System.Collections.Generic;
using System.Threading.Tasks;
using Pelvevan.Blazor.Editor.Components.Shared;
using System.Linq;
using System.Xml.Linq;
using System;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Blazor.Editor.Components.Solution.Cards.Containers;
using Microsoft.AspNetCore.Components.Web;
using Pelvevan.Blazor.ExtendedServices;
using Syncfusion.Blazor.Buttons;
using Pelvevan.Blazor.Components.User;
using Microsoft.AspNetCore.WebUtilities;

namespace Pelvevan.Blazor.Editor.Components.Pages
{
    [Layout(typeof(EditorMainLayout))]
    [Route("/Editor/{SolutionId}/Cards")]
    [Route("/Editor/{SolutionId}/Cards/{CardId}")]
    public class CardsPage : PelvevanSolutionComponentBase, IDisposable
    {
        [Inject] IUserService userService { get; set; }
        [Inject] ICardEditorService CardEs { get; set; }
        [Inject] NavigationManager navManager { get; set; }
        [Inject] IPelvevanJsHandler jsHandler { get; set; }
        [Inject] private IEditorAppState appState { get; set; }
        [Inject] private ISolutionService solutionService { get; set; }

        [Parameter]
        public string SolutionId { get; set; }
        [Parameter]
        public string CardId { get; set; }

        /// <summary>
        /// Clone of the list entry being edited, or a new card; null makes the editor pane show the
        /// placeholder.
        /// </summary>
        public BeCard? EditingCard { get; set; }
        /// <summary>
        /// Null while loading; the card list shows a spinner until it is set.
        /// </summary>
        public SolutionConfigurations? SolutionConfigurations { get; set; }

        /// <summary>
        /// Substring filter on card names; the empty string matches every card.
        /// </summary>
        string filter = "";

        /// <summary>
        /// Absolute address of this page's card list, set in OnParametersSetAsync; SelectCard
        /// appends a ControlId to it.
        /// </summary>
        string baseUri = "";

        string error;

        /// <summary>
        /// Tracks edits to EditingCard; SelectCard asks before switching cards when it reports
        /// changes.
        /// </summary>
        private IChangeTracker tracker;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (Solution == null)
                return;

            builder.OpenComponent<CascadingValue<PelvevanSolution>>(0);
            builder.AddComponentParameter(1, "Name", "Solution");
            builder.AddComponentParameter(2, "Value", Solution);
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(solutionBuilder =>
            {
                solutionBuilder.OpenComponent<AuthorizeView>(4);
                solutionBuilder.AddComponentParameter(5, "Roles", Solution.Configuration.Name);
                solutionBuilder.AddAttribute(6, "Authorized", (RenderFragment<AuthenticationState>)(context => BuildAuthorizedContent));
                solutionBuilder.AddAttribute(77, "NotAuthorized", (RenderFragment<AuthenticationState>)(context => BuildLogin));
                solutionBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void BuildAuthorizedContent(RenderTreeBuilder builder)
        {
            if (!string.IsNullOrEmpty(error))
            {
                builder.OpenElement(7, "div");
                builder.AddAttribute(8, "class", "alert alert-danger");
                builder.AddAttribute(9, "role", "alert");
                builder.AddContent(10, error);
                builder.CloseElement();
                return;
            }

            // Two panes: a collapsible 170px list on the left and the editor filling the rest.
            builder.OpenComponent<SfSplitter>(11);
            builder.AddAttribute(12, "ChildContent", (RenderFragment)(splitterBuilder =>
            {
                splitterBuilder.OpenComponent<SplitterPanes>(13);
                splitterBuilder.AddAttribute(14, "ChildContent", (RenderFragment)(panesBuilder =>
                {
                    panesBuilder.OpenComponent<SplitterPane>(15);
                    panesBuilder.AddComponentParameter(16, "Collapsible", true);
                    panesBuilder.AddComponentParameter(17, "Size", "170px");
                    panesBuilder.AddAttribute(18, "ChildContent", (RenderFragment)BuildCardList);
                    panesBuilder.CloseComponent();

                    panesBuilder.OpenComponent<SplitterPane>(66);
                    panesBuilder.AddAttribute(67, "ChildContent", (RenderFragment)BuildCardEditor);
                    panesBuilder.CloseComponent();
                }));
                splitterBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void BuildCardList(RenderTreeBuilder builder)
        {
            builder.OpenElement(19, "div");
            // Once the configurations are loaded, the spinner's wrapper is hidden with d-none as
            // well as the spinner itself.
            builder.AddAttribute(20, "class", "position-relative mt-5 " + (SolutionConfigurations != null ? "d-none" : ""));
            builder.OpenComponent<SfSpinner>(21);
            builder.AddComponentParameter(22, "Label", "Loading DynamicMenus");
            builder.AddComponentParameter(23, "Visible", SolutionConfigurations == null);
            builder.CloseComponent();
            builder.CloseElement();

            // Everything below reads SolutionConfigurations, so nothing more is rendered until it
            // is loaded.
            if (SolutionConfigurations == null)
                return;

            builder.OpenElement(24, "div");
            builder.AddAttribute(25, "class", "p-1");

            builder.OpenElement(26, "div");
            builder.AddAttribute(27, "class", "d-flex justify-content-between mb-1");
            builder.OpenElement(28, "button");
            builder.AddAttribute(29, "type", "button");
            builder.AddAttribute(30, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AddNew));
            builder.AddAttribute(31, "class", "btn btn-primary");
            builder.AddContent(32, "New Card");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(34, "div");
            builder.AddAttribute(35, "class", "d-flex");
            builder.OpenComponent<SfTextBox>(36);
            // The filter is set both on committed changes and on each keystroke, so the list
            // narrows while typing; each callback has this page as receiver, so the page
            // re-renders after it.
            builder.AddComponentParameter(37, "ValueChange", EventCallback.Factory.Create<Syncfusion.Blazor.Inputs.ChangedEventArgs>(this, (Syncfusion.Blazor.Inputs.ChangedEventArgs x) => filter = x.Value));
            builder.AddComponentParameter(38, "oninput", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.ChangeEventArgs>(this, (Microsoft.AspNetCore.Components.ChangeEventArgs x) => filter = x.Value.ToString()));
            builder.CloseComponent();
            // The Clear button appears only while a filter is active and resets it to the empty
            // string, which shows all cards again.
            if (filter.Length > 0)
            {
                builder.OpenElement(39, "button");
                builder.AddAttribute(40, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => filter = ""));
                builder.AddAttribute(41, "class", "btn btn-outline-secondary");
                builder.AddContent(42, "Clear");
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.CloseElement();

            builder.OpenElement(44, "div");
            builder.AddAttribute(45, "class", "list-group pr-2 ");
            if (SolutionConfigurations.BusinessEntityCards.Count == 0)
            {
                builder.AddMarkupContent(46, "<div><small>There is no Card. make a new one!</small></div>");
            }
            else
            {
                // Example: the filter "Ord" keeps "Order Card" but not "order card", since
                // string.Contains compares ordinally and case-sensitively.
                foreach (var card in SolutionConfigurations.BusinessEntityCards.Where(x => x.Name.Contains(filter)))
                {
                    builder.OpenElement(47, "div");
                    builder.AddAttribute(48, "class", "main-card-container d-flex");
                    builder.AddAttribute(49, "title", card.Name);

                    builder.OpenElement(50, "div");
                    builder.AddAttribute(51, "class", "button-container w-100");
                    builder.OpenElement(52, "button");
                    builder.AddAttribute(53, "type", "button");
                    builder.AddAttribute(54, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SelectCard(card)));
                    // The row whose ControlId equals the edited card's ControlId gets the active
                    // class, marking which list entry is open in the editor.
                    builder.AddAttribute(55, "class", "py-2 list-group-item list-group-item-action " + (card.ControlId == EditingCard?.ControlId ? "active" : "") + " ");
                    builder.AddContent(56, card.Name);
                    builder.CloseElement();
                    builder.CloseElement();

                    builder.OpenElement(58, "div");
                    builder.AddAttribute(59, "class", "side-btn-container");
                    builder.OpenElement(60, "button");
                    builder.AddAttribute(61, "class", "btn");
                    builder.AddAttribute(62, "title", "Delete Dynamic Menu");
                    // The card captured here is the list's own instance from the loop, so Delete
                    // removes that entry.
                    builder.AddAttribute(63, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Delete(card)));
                    builder.AddMarkupContent(64, "<i class=\"fas fa-trash-alt text-danger\"></i>");
                    builder.CloseElement();
                    builder.CloseElement();

                    builder.CloseElement();
                }
            }
            builder.CloseElement();
        }

        private void BuildCardEditor(RenderTreeBuilder builder)
        {
            if (Solution == null)
                return;

            // CardEditComponent and its descendants read the configurations through the cascading
            // value named SolutionConfigurations.
            builder.OpenComponent<CascadingValue<SolutionConfigurations>>(68);
            builder.AddComponentParameter(69, "Name", "SolutionConfigurations");
            builder.AddComponentParameter(70, "Value", SolutionConfigurations);
            builder.AddComponentParameter(71, "ChildContent", (RenderFragment)(editorBuilder =>
            {
                if (EditingCard != null)
                {
                    editorBuilder.OpenComponent<CardEditComponent>(72);
                    editorBuilder.AddComponentParameter(73, "SelectedCard", EditingCard);
                    // These callbacks let the editor component hand the edited card back to
                    // UpsertCard or close it through Discard.
                    editorBuilder.AddComponentParameter(74, "OnCardUpsert", EventCallback.Factory.Create<BeCard>(this, UpsertCard));
                    editorBuilder.AddComponentParameter(75, "OnDiscard", EventCallback.Factory.Create<BeCard>(this, Discard));
                    editorBuilder.CloseComponent();
                }
                else
                {
                    editorBuilder.AddMarkupContent(76, "<div class=\" h-100 d-flex align-items-center justify-content-center radial-background\"><div class><h1 class=\"display-4\">Card not selected!</h1>\n                                                    <p class=\"lead\">Please select a Card from the list or create a new one.</p></div></div>");
                }
            }));
            builder.CloseComponent();
        }

        private void BuildLogin(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Login>(78);
            builder.AddComponentParameter(79, "SolutionName", Solution.Configuration.Name);
            builder.CloseComponent();
        }

        protected override Task OnParametersSetAsync()
        {
            // The lookup runs on a thread-pool task; Blazor awaits it and renders again once it
            // completes, so the fields set here show in the next render.
            return Task.Run(() =>
            {
                Guid gridId;

                // SolutionId must parse as a Guid before any lookup; for example "abc" skips
                // loading and only sets error.
                if (SolutionId != null && Guid.TryParse(SolutionId, out gridId))
                {

                    Solution = solutionService.GetSolutionById(SolutionId);
                    // Removed before it is added, so one subscription is kept; Dispose removes it.
                    // The handler is empty.
                    appState.OnApplicationReload -= OnApplicationReload;
                    appState.OnApplicationReload += OnApplicationReload;

                    if (Solution == null)
                    {
                        // data source not found
                        error = "solution not found!";
                    }
                    
                    SolutionConfigurations = solutionService.GetSolutionConfigurations(Solution);

                    // NavigationManager.BaseUri ends with a slash, so appending
                    // Editor/{SolutionId}/Cards gives the list's absolute address.
                    this.baseUri = navManager.BaseUri + $"Editor/{SolutionId}/Cards" ;

                    if (CardId != null)
                    {
                        // CardId is compared case-insensitively with the ControlId's string form,
                        // so an upper-case id in the URL still finds the card; no match leaves
                        // EditingCard as it was.
                        var card = SolutionConfigurations.BusinessEntityCards.FirstOrDefault(x => x.ControlId.ToString().ToLower() == CardId.ToLower());
                        if (card != null)
                        {
                            // Editing a clone leaves the list entry untouched until UpsertCard
                            // copies fields back onto it.
                            EditingCard = CardEs.Clone(card);
                            tracker = new ChangeTracker();
                            EditingCard?.AttachTracker(tracker, true);
                            EditingCard.BusinessEntity= card.BusinessEntity;
                        }
                    }
                    else
                    {

                        // Without a CardId the query string decides: ?new opens a blank card, and
                        // ?new&businessEntity=X also presets its BusinessEntity to X.
                        string uri = new Uri(navManager.Uri).Query;

                        var accessQueryString =QueryHelpers.ParseQuery(uri);

                        if (accessQueryString.ContainsKey("new"))
                        {
                            EditingCard = new();
                            if(accessQueryString.ContainsKey("businessEntity"))
                                EditingCard.BusinessEntity= accessQueryString["businessEntity"];
                        }
                        
                    }
                    
                }
                else
                {
                    error = "solutionIdNotValid";
                }
            });
        }

        private void OnApplicationReload()
        {
        }


        /// <summary>
        /// Removes the single subscription kept by OnParametersSetAsync.
        /// </summary>
        public void Dispose() => appState.OnApplicationReload -= OnApplicationReload;

        /// <summary>
        /// A card made here gets its own tracker, so HasChanges reflects only this card.
        /// </summary>
        private async Task AddNew()
        {
            EditingCard = new();
            tracker = new ChangeTracker();
            EditingCard.AttachTracker(tracker, true);
        }

        async Task SelectCard(BeCard card)
        {

            // With pending edits the user is asked first: yes saves the current card and then
            // switches; no keeps the current card open and leaves the URL unchanged.
            if (card !=null && tracker?.HasChanges == true)
            {
                var result = await jsHandler.Confirm($"You have done some changes on current Card without applying. would you like to apply it?");
                if (result == true)
                {
                    // Saves the pending edits held in EditingCard.
                    await UpsertCard(EditingCard);
                }
                else
                {
                    return;
                }
            }

            // The new clone gets its own tracker, so HasChanges reflects only this card.
            EditingCard = CardEs.Clone(card);
            tracker = new ChangeTracker();
            EditingCard?.AttachTracker(tracker, true);

            // Writing the card's ControlId into the URL makes the CardId route reopen this card on
            // reload.
            await jsHandler.UpdateUrl($"{baseUri}/{card.ControlId}", true);
        }

        async Task UpsertCard(BeCard card)
        {
            // Cards are matched by ControlId; an unknown id means a new card, which is added as
            // the passed instance itself, so later edits to that object also change the list
            // entry.
            var cardInCards = SolutionConfigurations.BusinessEntityCards.FirstOrDefault(x => x.ControlId == card.ControlId);

            if (cardInCards == null)
            {
                SolutionConfigurations.BusinessEntityCards.Add(card);
            }
            else
            {
                // An existing entry is updated field by field instead of being replaced, so the
                // same object stays in the list; only these seven fields are copied.
                cardInCards.ContainerPlaceHolder = card.ContainerPlaceHolder;
                cardInCards.BusinessEntity = card.BusinessEntity;
                cardInCards.BusinessEntityId = card.BusinessEntityId;
                cardInCards.Style = card.Style;
                cardInCards.Controls = card.Controls;
                cardInCards.Name = card.Name;
                cardInCards.HtmlContent = card.HtmlContent;
            }


            // The whole configuration is saved on every upsert, not just the changed card.
            solutionService.SaveSolutionConfigurations(Solution, SolutionConfigurations);

            this.userService.SetNotification(new Notification() { Message = $"Card Saved successfully!", TypeOfNotification = INotification.NotificationType.Success });

        }

        void Discard()
        {
            // Returns the editor pane to the placeholder; a card opened by SelectCard or CardId is
            // a clone, so its list entry keeps its saved values.
            EditingCard= null;
        }


        async Task Delete(BeCard card)
        {
            // Nothing changes unless the user confirms; on confirmation the card is removed and
            // the configuration is saved at once.
            bool confirm = await jsHandler.Confirm("Do you confirm to delete Card " + card.Name);
            if (confirm)
            {
                    SolutionConfigurations.BusinessEntityCards.Remove(card);
                    solutionService.SaveSolutionConfigurations(Solution, SolutionConfigurations);
            }
        }
    }
}
