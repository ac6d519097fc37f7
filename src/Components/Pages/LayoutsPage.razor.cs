/*
 * Blazor page for a solution's layouts: it lists and filters them, picks one to edit, creates new
 * ones and deletes them. OnParametersSetAsync resolves the solution from the route, loads the
 * layout collection, builds the page's base URI and chooses the editing layout from the LayoutId
 * route value or the "new" query key. BuildRenderTree cascades the solution and gates content with
 * an AuthorizeView whose role is the solution's configuration name. Authorized users see either
 * the error alert or a splitter holding the list pane and the editor pane. Edits go into the copy
 * returned by appState.Clone, and UpsertLayout writes them back into the collection and saves it.
 * The reload subscription is made once and removed in Dispose.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Primitives;
using Pelvevan.Application;
using Pelvevan.Blazor.Components.User;
using Pelvevan.Blazor.Editor.Components.Shared;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Blazor.ExtendedServices;
using Pelvevan.Core;
using Pelvevan.Models;
using Pelvevan.Models.Layouts;
using Pelvevan.Services;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Layouts;
using Syncfusion.Blazor.Spinner;

namespace Pelvevan.Blazor.Editor.Components.Pages
{
	/// <summary>
	/// The second route carries a LayoutId to open directly; without it, OnParametersSetAsync looks
	/// for "new" and "listname" in the query string instead.
	/// </summary>
	[Layout(typeof(EditorMainLayout))]
	[Route("/Editor/{SolutionId}/Layout")]
	[Route("/Editor/{SolutionId}/Layout/{LayoutId}")]
	public class LayoutsPage : PelvevanSolutionComponentBase, IDisposable
	{
		[Inject] private IUserService userService { get; set; }
		[Inject] private ILayoutService layoutService { get; set; }
		[Inject] NavigationManager navManager { get; set; }
		[Inject] IPelvevanJsHandler jsHandler { get; set; }
		[Inject] IEditorAppState appState { get; set; }
		[Inject] ISolutionService solutionService { get; set; }

		/// <summary>
		/// Any non-empty value replaces the splitter with an alert in BuildAuthorizedContent.
		/// </summary>
		string error;
		/// <summary>
		/// Matched with string.Contains, so it is case-sensitive and an empty string keeps every
		/// layout.
		/// </summary>
		private string filter = "";
		/// <summary>
		/// Filled in OnParametersSetAsync and used by SelectLayout to rewrite the browser URL.
		/// </summary>
		private string baseUri = "";

		[Parameter] public string SolutionId { get; set; }
		[Parameter] public string LayoutId { get; set; }
		/// <summary>
		/// Null shows the "Layout not selected" placeholder in the editor pane.
		/// </summary>
		public PelvevanLayout EditingLayout { get; set; }
		/// <summary>
		/// Stays null until loaded, and the spinner is visible while it is null.
		/// </summary>
		public PelvevanLayouts PelvevanLayouts { get; set; }

		/// <summary>
		/// Keeps repeated parameter sets from adding the reload handler twice, and tells Dispose
		/// whether there is anything to remove.
		/// </summary>
		private bool applicationReloadSubscribed;

		/// <summary>
		/// Renders the page when a solution is loaded.
		/// </summary>
		/// <param name="builder">The render tree builder.</param>
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			// The error alert is rendered inside this branch, so when GetSolutionById returns null
			// the page renders nothing even though error is set.
			if (Solution != null)
			{
				builder.OpenComponent<CascadingValue<PelvevanSolution>>(0);
				builder.AddComponentParameter(1, "Name", "Solution");
				builder.AddComponentParameter(2, "Value", Solution);
				builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(solutionBuilder =>
				{
					solutionBuilder.OpenComponent<AuthorizeView>(0);
					// The role checked is the solution's configuration name, so access is granted
					// per solution.
					solutionBuilder.AddComponentParameter(1, "Roles", Solution.Configuration.Name);
					solutionBuilder.AddComponentParameter(2, "Authorized", (RenderFragment<AuthenticationState>)(context => BuildAuthorizedContent));
					solutionBuilder.AddComponentParameter(3, "NotAuthorized", (RenderFragment<AuthenticationState>)(context => loginBuilder =>
					{
						loginBuilder.OpenComponent<Login>(0);
						loginBuilder.AddComponentParameter(1, "SolutionName", Solution.Configuration.Name);
						loginBuilder.CloseComponent();
					}));
					solutionBuilder.CloseComponent();
				}));
				builder.CloseComponent();
			}
		}

		/// <summary>
		/// Renders the content for authorized users: an error or the layout splitter.
		/// </summary>
		/// <param name="builder">The render tree builder.</param>
		private void BuildAuthorizedContent(RenderTreeBuilder builder)
		{
			// A null or empty error both mean no error.
			if (error != null && error.Length > 0)
			{
				builder.OpenElement(0, "div");
				builder.AddAttribute(1, "class", "alert alert-danger");
				builder.AddAttribute(2, "role", "alert");
				builder.AddContent(3, error);
				builder.CloseElement();
			}
			else
			{
				builder.OpenComponent<SfSplitter>(4);
				builder.AddComponentParameter(5, "ChildContent", (RenderFragment)(splitterBuilder =>
				{
					splitterBuilder.OpenComponent<SplitterPanes>(0);
					splitterBuilder.AddComponentParameter(1, "ChildContent", (RenderFragment)(panesBuilder =>
					{
						panesBuilder.OpenComponent<SplitterPane>(0);
						panesBuilder.AddComponentParameter(1, "Collapsible", true);
						// The list pane is fixed at 170px and can be collapsed; the second pane
						// takes the remaining width.
						panesBuilder.AddComponentParameter(2, "Size", "170px");
						panesBuilder.AddComponentParameter(3, "ChildContent", (RenderFragment)BuildLayoutList);
						panesBuilder.CloseComponent();

						panesBuilder.OpenComponent<SplitterPane>(4);
						panesBuilder.AddComponentParameter(5, "ChildContent", (RenderFragment)BuildEditorPane);
						panesBuilder.CloseComponent();
					}));
					splitterBuilder.CloseComponent();
				}));
				builder.CloseComponent();
			}
		}

		/// <summary>
		/// Renders the list of layouts with the filter box.
		/// </summary>
		/// <param name="builder">The render tree builder.</param>
		private void BuildLayoutList(RenderTreeBuilder builder)
		{
			builder.OpenElement(0, "div");
			// The spinner wrapper gets d-none once the layouts are loaded, so it leaves no gap
			// above the list.
			builder.AddAttribute(1, "class", "position-relative mt-5 " + (PelvevanLayouts != null ? "d-none" : ""));
			builder.OpenComponent<SfSpinner>(2);
			builder.AddComponentParameter(3, "Label", "Loading Layouts");
			builder.AddComponentParameter(4, "Visible", PelvevanLayouts == null);
			builder.CloseComponent();
			builder.CloseElement();

			if (PelvevanLayouts != null)
			{
				builder.OpenElement(5, "div");
				builder.AddAttribute(6, "class", "p-1");

				builder.OpenElement(7, "div");
				builder.AddAttribute(8, "class", "d-flex justify-content-between mb-1");
				builder.OpenElement(9, "button");
				builder.AddAttribute(10, "type", "button");
				builder.AddAttribute(11, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AddNew));
				builder.AddAttribute(12, "class", "btn btn-primary");
				builder.AddContent(13, "New Layout");
				builder.CloseElement();
				builder.CloseElement();

				builder.OpenElement(14, "div");
				builder.AddAttribute(15, "class", "d-flex");
				builder.OpenComponent<SfTextBox>(16);
				// Both ValueChange and oninput write filter, so the list narrows on every
				// keystroke and not only when the box commits its value; the callbacks are bound
				// to this component, so it re-renders after each one.
				builder.AddComponentParameter(17, "ValueChange", EventCallback.Factory.Create<ChangedEventArgs>(this, x => { filter = x.Value; }));
				builder.AddComponentParameter(18, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, x => { filter = x.Value.ToString(); }));
				builder.CloseComponent();
				// The Clear button appears only while a filter is set.
				if (filter.Length > 0)
				{
					builder.OpenElement(19, "button");
					builder.AddAttribute(20, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { filter = ""; }));
					builder.AddAttribute(21, "class", "btn btn-outline-secondary");
					builder.AddContent(22, "Clear");
					builder.CloseElement();
				}
				builder.CloseElement();

				builder.CloseElement();

				builder.OpenElement(23, "div");
				builder.AddAttribute(24, "class", "list-group pr-2 ");
				// The empty message depends on the whole collection, so a filter that matches
				// nothing shows an empty list with no message.
				if (PelvevanLayouts.Layouts.Count == 0)
				{
					builder.AddMarkupContent(25, "<div><small>There is no Layout. make a new one!</small></div>");
				}
				else
				{
					// Filtering with "Main" keeps "Main page" but drops "main page", because
					// Contains compares case-sensitively.
					foreach (var layout in PelvevanLayouts.Layouts.Where(x => x.Name.Contains(filter)))
					{
						builder.OpenElement(26, "div");
						builder.AddAttribute(27, "class", "d-flex");
						builder.AddAttribute(28, "title", layout.Name);

						builder.OpenElement(29, "div");
						builder.AddAttribute(30, "class", "main-container w-100");
						builder.OpenElement(31, "button");
						builder.AddAttribute(32, "type", "button");
						// Each foreach iteration has its own layout variable, so every button's
						// lambda selects its own row.
						builder.AddAttribute(33, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SelectLayout(layout)));
						// Rows are compared by ID because EditingLayout is a clone and never the
						// same instance as the listed item.
						builder.AddAttribute(34, "class", "py-2 list-group-item list-group-item-action " + (EditingLayout != null && EditingLayout.ID == layout.ID ? "active" : "") + " ");
						builder.AddContent(35, layout.Name);
						builder.CloseElement();
						builder.CloseElement();

						builder.OpenElement(36, "div");
						builder.AddAttribute(37, "class", "side-btn-container");
						builder.OpenElement(38, "button");
						builder.AddAttribute(39, "class", "btn");
						builder.AddAttribute(40, "title", "Delete Dynamic Menu");
						// The listed instance is passed, not the clone, so Delete removes the
						// entry that is actually in the collection.
						builder.AddAttribute(41, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Delete(layout)));
						builder.AddMarkupContent(42, "<i class=\"fas fa-trash-alt text-danger\"></i>");
						builder.CloseElement();
						builder.CloseElement();

						builder.CloseElement();
					}
				}
				builder.CloseElement();
			}
		}

		/// <summary>
		/// Renders the editing pane or a hint when no layout is selected.
		/// </summary>
		/// <param name="builder">The render tree builder.</param>
		private void BuildEditorPane(RenderTreeBuilder builder)
		{
			if (Solution != null)
			{
				// The collection is cascaded under the name "PelvevanLayouts" to components inside
				// the editor pane.
				builder.OpenComponent<CascadingValue<PelvevanLayouts>>(0);
				builder.AddComponentParameter(1, "Name", "PelvevanLayouts");
				builder.AddComponentParameter(2, "Value", PelvevanLayouts);
				builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(paneBuilder =>
				{
					if (EditingLayout == null)
					{
						paneBuilder.AddMarkupContent(0, "<div class=\" h-100 d-flex align-items-center justify-content-center radial-background\"><div class><h1 class=\"display-4\">Layout not selected!</h1>\n                                                    <p class=\"lead\">Please select a Layout from the list or create a new one.</p></div></div>");
					}
				}));
				builder.CloseComponent();
			}
		}

		protected override async Task OnParametersSetAsync()
		{
			// All parameter handling, including the service calls, runs inside Task.Run.
			await Task.Run(() =>
			{
				Guid res;
				// SolutionId must parse as a Guid, but the lookup is still done with the original
				// string.
				if (SolutionId != null && Guid.TryParse(SolutionId, out res))
				{
					Solution = solutionService.GetSolutionById(SolutionId);

					// Subscribe to application reload events
					if (!applicationReloadSubscribed)
					{
						appState.OnApplicationReload += OnApplicationReload;
						applicationReloadSubscribed = true;
					}

					if (Solution == null)
					{
						// Execution continues after this, so the layouts and base URI are still
						// loaded for a missing solution.
						error = "solution not found!";
					}

					PelvevanLayouts = layoutService.GetPelvevanLayouts(false);

					// For a BaseUri ending in "/" and SolutionId abc, this gives BaseUri +
					// "Editor/abc/Layout" (this page's route). SelectLayout appends "/{ID}" to it.
					baseUri = navManager.BaseUri + $"Editor/{SolutionId}" + "/Layout";

					if (LayoutId != null)
					{
						// Both sides are lowercased, so a route value in upper-case hex still
						// finds the layout whose ID prints in lower case.
						var loadedLayout = PelvevanLayouts.Layouts.FirstOrDefault(x => x.ID.ToString().ToLower() == LayoutId.ToLower());
						if (loadedLayout != null)
						{
							// Clone the layout to avoid any references to the settings object
							EditingLayout = appState.Clone(loadedLayout);
						}
					}
					else
					{
						// The query is read only when no LayoutId is in the route: "?new" starts a
						// blank layout, and "&listname=x" also presets its ListName.
						var uriquery = new Uri(navManager.Uri).Query;
						Dictionary<string, StringValues> queryParams = QueryHelpers.ParseQuery(uriquery);
						if (queryParams.ContainsKey("new"))
						{
							EditingLayout = new PelvevanLayout();
							if (queryParams.ContainsKey("listname"))
							{
								// StringValues converts implicitly to string, so repeated listname
								// keys arrive joined with commas.
								EditingLayout.ListName = queryParams["listname"];
							}
						}
					}
				}
				else
				{
					error = "solutionIdNotValid";
				}
			});
		}

		/// <summary>
		/// The solution is fetched again on every application reload, and the handler may be raised
		/// outside the renderer's context.
		/// </summary>
		private void OnApplicationReload()
		{
			Solution = solutionService.GetSolutionById(SolutionId);
			// Use InvokeAsync to ensure StateHasChanged is called on the correct thread context
			InvokeAsync(StateHasChanged);
		}

		/// <summary>
		/// Adds the new.
		/// </summary>
		private async Task AddNew()
		{
			// The blank layout replaces the current one without checking for unsaved changes and
			// without changing the URL.
			EditingLayout = new PelvevanLayout();
		}

		/// <summary>
		/// Selects the layout.
		/// </summary>
		/// <param name="layout">The layout.</param>
		private async Task SelectLayout(PelvevanLayout layout)
		{
			// Unsaved changes are checked on the layout being edited before the clicked one
			// replaces it; a new layout has no tracker.
			if (EditingLayout?.ChangeTracker != null)
			{
				// Answering yes saves the current layout and then switches; answering no returns
				// early, so the current layout stays in the editor.
				if (EditingLayout.ChangeTracker.HasChanges)
				{
					var result = await jsHandler.Confirm("You have done some changes on current Layout without applying. would you like to apply it?");
					if (result)
					{
						await UpsertLayout(EditingLayout);
					}
					else
					{
						return;
					}
				}
			}

			// The clicked layout's clone becomes the editing layout, and the URL then changes to
			// baseUri plus "/" plus its ID, for example ".../Editor/abc/Layout/{ID}".
			EditingLayout = appState.Clone(layout);
			await jsHandler.UpdateUrl($"{baseUri}/{layout.ID}", true);
			// Called directly because the state changes after awaited JS calls.
			StateHasChanged();
		}

		/// <summary>
		/// Upserts the Layout (modified).
		/// </summary>
		/// <param name="Layout">The pelvevan Layout.</param>
		private async Task UpsertLayout(PelvevanLayout Layout)
		{
			// A layout is matched by ID, so one that is not yet in the collection is appended, and
			// an existing one has only its Name, ListName and Sections copied onto the stored
			// instance.
			PelvevanLayout layoutInLayouts = PelvevanLayouts.Layouts.FirstOrDefault(x => x.ID == Layout.ID);
			if (layoutInLayouts == null)
			{
				PelvevanLayouts.Layouts.Add(Layout);
			}
			else
			{
				layoutInLayouts.Name = Layout.Name;
				layoutInLayouts.ListName = Layout.ListName;
				layoutInLayouts.Sections = Layout.Sections;
			}

			// The whole collection is saved, not just the one layout, and the notification follows
			// only after the save finishes.
			await layoutService.SavePelvevanLayouts(PelvevanLayouts);
			userService.SetNotification(new Notification()
			{
				Message = "Layout Saved successfully!",
				TypeOfNotification = INotification.NotificationType.Information
			});
		}

		/// <summary>
		/// Discards the layout being edited.
		/// </summary>
		private void Discard()
		{
			// Clearing EditingLayout brings back the placeholder, and there is no confirmation
			// step.
			EditingLayout = null;
		}

		/// <summary>
		/// Deletes the specified pelvevan layout.
		/// </summary>
		/// <param name="layout">The pelvevan Layout.</param>
		private async Task Delete(PelvevanLayout layout)
		{
			// Only after the user confirms is the layout removed from the in-memory collection and
			// the whole collection saved.
			var confirm = await jsHandler.Confirm($"Do you confirm to delete Layout {layout.Name}");
			if (confirm)
			{
				PelvevanLayouts.Layouts.Remove(layout);
				await layoutService.SavePelvevanLayouts(PelvevanLayouts);
			}
		}

		/// <summary>
		/// Disposes the component
		/// </summary>
		public void Dispose()
		{
			// The flag is checked so that a page that never subscribed does nothing here, and it
			// is reset after unsubscribing.
			if (applicationReloadSubscribed)
			{
				appState.OnApplicationReload -= OnApplicationReload;
				applicationReloadSubscribed = false;
			}
		}

	}
}
