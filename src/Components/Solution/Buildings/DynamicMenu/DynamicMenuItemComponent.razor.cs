/*
 * Renders one menu item as a table row of an editable menu tree, then renders itself again for
 * each child, so the whole tree is built from nested instances of this component. Top-level items
 * (Dept 0) read and change the cascaded Menu's Items, and deeper items read and change the Items
 * of the MenuContainer passed down by their parent. The Edit button switches the row to edit mode,
 * where an EditForm over the item runs the custom validation wired in OnInitialized; Apply leaves
 * edit mode only when that validation passes. Duplicating goes upward: a child raises OnDuplicate
 * with its item and the parent clones it into its own Items. Reordering and edits are reported
 * through OnUpdate, deletions through OnDelete.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Pelvevan.Blazor.ExtendedServices;
using Pelvevan.Blazor.Models;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Models.PelvevanMenus;

namespace Pelvevan.Blazor.Editor.Components.Solution.Buildings.DynamicMenu
{
	/// <summary>
	/// Holds per-row UI state (edit mode and whether children are expanded) and an EditContext that
	/// lives from OnInitialized until Dispose, when its two event handlers are detached.
	/// </summary>
	public class DynamicMenuItemComponent : PelvevanSolutionComponentBase, IDisposable
	{
		/// <summary>
		/// Looked up by FullName matching MenuItem.Target, both to validate required component
		/// parameters and to get the display name for the target column.
		/// </summary>
		[CascadingParameter(Name = "CustomComponentList")]
		public List<CustomComponentInfo> CustomComponentList { get; set; }

		#region parameters
		/// <summary>
		/// When false the row gets d-none. Each child receives ShowChild &amp;&amp; ShowMeAsChild,
		/// so collapsing an item hides its whole subtree, not only its direct children.
		/// </summary>
		[Parameter] public bool ShowMeAsChild { get; set; }
		/// <summary>
		/// When true every delete button is disabled, whatever the item holds.
		/// </summary>
		[Parameter] public bool ToggleDelete { get; set; }
		/// <summary>
		/// Shows the move up and move down buttons, though the first and last items in a list still
		/// hide the arrow they cannot use.
		/// </summary>
		[Parameter] public bool ToggleOrder { get; set; }
		/// <summary>
		/// Nesting depth: 0 means a top-level item stored in Menu.Items, and any higher value means
		/// an item stored in MenuContainer.Items. It also drives indentation at 15px per level, so
		/// Dept 2 gives padding-left:30px.
		/// </summary>
		[Parameter] public int Dept { get; set; }
		[Parameter] public PelvevanMenuItem MenuItem { get; set; }
		/// <summary>
		/// The item whose Items list holds this one. Each child gets its parent's MenuItem here,
		/// and validation checks sibling names against this list.
		/// </summary>
		[Parameter] public IPelvevanMenuItemContainer MenuContainer { get; set; }

		[Parameter] public EventCallback OnDelete { get; set; }
		[Parameter] public EventCallback OnUpdate { get; set; }
		[Parameter] public EventCallback IconChanged { get; set; }
		[Parameter] public EventCallback OnCollapse { get; set; }
		/// <summary>
		/// Raised with this row's own MenuItem. The parent binds it to its Duplicate, which clones
		/// the item into the parent's Items.
		/// </summary>
		[Parameter] public EventCallback<PelvevanMenuItem> OnDuplicate { get; set; }

		[CascadingParameter(Name = "PelvevanDynamicMenu")] public PelvevanDynamicMenu Menu { get; set; }
		#endregion

		//if menuitem edit is called
		public bool isEdit { get; set; } = false;

		/// <summary>
		/// Built once in OnInitialized over the MenuItem present at that time, and shared by the
		/// EditForm, the validation handlers and Submit.
		/// </summary>
		EditContext editContext;
		/// <summary>
		/// Collects the messages added by HandleRequestedValidation. It is cleared before each
		/// validation pass so old messages do not remain.
		/// </summary>
		ValidationMessageStore messageStore;
		/// <summary>
		/// Outcome of the last Submit: true when validation failed.
		/// </summary>
		bool invalidInput;

		//Inject handler to use confirm modal
		[Inject] IPelvevanJsHandler jsHandler { get; set; }

		//should accordion item be shown or hidden
		public bool ShowChild { get; set; } = true;

		/// <summary>
		/// Builds either the display row or the two edit-mode rows, then one child component per
		/// child item. The sequence numbers are fixed literals tied to their source position, which
		/// Blazor's diffing uses to match frames between renders, so new frames need new literal
		/// numbers rather than computed ones.
		/// </summary>
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			//values other than "true" and "false" are resolved by a basement call
			bool lockByCall = MenuItem.Enable != "false" && MenuItem.Enable != "true";
			bool visibilityByCall = MenuItem.Visibility != "false" && MenuItem.Visibility != "true";
			// A null Enable also counts as decided by call. For example, Enable "false" gives the
			// class "fas fa-lock " with the title "Menu item is locked", any value other than
			// "true" or "false" gives "fas fa-lock text-info" with the basement-call title, and
			// "true" leaves only "fas " and an empty title.
			string lockTitle = lockByCall ? "Menu item lock determined by basement call" : MenuItem.Enable == "false" ? "Menu item is locked" : "";
			string lockClass = $"fas {(MenuItem.Enable == "false" || lockByCall ? "fa-lock" : "")} {(lockByCall ? "text-info" : "")}";
			string visibilityTitle = visibilityByCall ? "Menu item visibility determined by basement call" : MenuItem.Visibility == "false" ? "Menu item is hidden" : "";
			// Visibility follows the same rules, with fa-eye-slash in place of fa-lock.
			string visibilityClass = $"fas {(MenuItem.Visibility == "false" || visibilityByCall ? "fa-eye-slash" : "")} {(visibilityByCall ? "text-info" : "")}";
			string padding = Dept > 0 ? $"padding-left:{Dept * 15}px;" : "";

			if (!isEdit)
			{
				builder.OpenElement(0, "tr");
				// table-danger marks item types that CheckOnlyAccordionItemType flags for this
				// menu type, and the same check disables the Edit button below.
				builder.AddAttribute(1, "class", $"mena-bar d-{Dept} {(ShowMeAsChild ? "" : "d-none")} {(CheckOnlyAccordionItemType() ? "table-danger" : "")}");

				builder.OpenElement(2, "td");
				builder.AddAttribute(3, "width", "100px");
				builder.AddAttribute(4, "align", "right");
				builder.OpenElement(5, "div");
				builder.AddAttribute(6, "class", "d-flex");
				builder.OpenElement(7, "button");
				builder.AddAttribute(8, "type", "button");
				builder.AddAttribute(9, "class", "btn btn-sm");
				// Only flips the flag. The event callback re-renders this component, which then
				// takes the edit branch.
				builder.AddAttribute(10, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => isEdit = true));
				builder.AddAttribute(11, "title", "Edit");
				builder.AddAttribute(12, "disabled", CheckOnlyAccordionItemType());
				builder.AddMarkupContent(13, "<i class=\"fas fa-pencil-alt text-info\"></i>");
				builder.CloseElement();
				builder.OpenElement(15, "button");
				builder.AddAttribute(16, "type", "button");
				builder.AddAttribute(17, "class", "btn btn-sm");
				// Does not clone here: the parent receives the item and shows the confirm dialog.
				builder.AddAttribute(18, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CreateDuplicate));
				builder.AddAttribute(19, "title", "Create a Duplicate");
				builder.AddMarkupContent(20, "<i class=\"fas fa-copy text-primary\"></i>");
				builder.CloseElement();
				builder.CloseElement();
				builder.CloseElement();

				builder.OpenElement(22, "td");
				builder.AddAttribute(23, "style", padding + " width:1%;white-space: nowrap;");
				builder.OpenElement(24, "div");
				builder.AddAttribute(25, "class", "d-flex");
				builder.OpenElement(26, "button");
				builder.AddAttribute(27, "style", "width:20px;");
				builder.AddAttribute(28, "type", "button");
				// SingleCollapse only toggles ShowChild, and the caret and the children's
				// ShowMeAsChild follow from that on the next render.
				builder.AddAttribute(29, "class", "btn btn-sm " + CheckCollapseButtonVisibility());
				builder.AddAttribute(30, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SingleCollapse));
				builder.AddAttribute(31, "title", ShowChild ? "Close" : "Open");
				builder.OpenElement(32, "i");
				builder.AddAttribute(33, "class", "fas " + (ShowChild ? "fa-caret-down" : "fa-caret-right"));
				builder.CloseElement();
				builder.CloseElement();
				builder.OpenElement(35, "button");
				builder.AddAttribute(36, "type", "button");
				builder.AddAttribute(37, "class", "btn btn-sm " + CheckAddButtonVisibility());
				builder.AddAttribute(38, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AddNewItem));
				// Only Enable "true" gets the active title and colour, but the button is disabled
				// only for "false". Items decided by a basement call therefore stay clickable,
				// showing the "Menu item disabled" title.
				builder.AddAttribute(39, "title", MenuItem.Enable == "true" ? "Add New Item" : "Menu item disabled");
				builder.AddAttribute(40, "disabled", MenuItem.Enable == "false");
				builder.OpenElement(41, "i");
				builder.AddAttribute(42, "class", "fas fa-plus " + (MenuItem.Enable == "true" ? "text-success" : "text-gray"));
				builder.CloseElement();
				builder.CloseElement();
				builder.OpenElement(44, "i");
				builder.AddAttribute(45, "class", "fas fa-grip-lines-vertical align-self-center " + (Dept > 0 ? "visible" : "invisible"));
				builder.CloseElement();
				builder.OpenElement(47, "div");
				builder.AddAttribute(48, "class", "ml-3 ");
				builder.OpenElement(49, "button");
				builder.AddAttribute(50, "type", "button");
				// Hidden rather than removed, so the column keeps its width. The first item in its
				// list hides the up arrow.
				builder.AddAttribute(51, "class", "m-0 p-0 btn btn-sm " + (!ToggleOrder || CheckTopIndex() ? "invisible" : "visible"));
				builder.AddAttribute(52, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, IncrementIndex));
				builder.AddAttribute(53, "title", "Move item up");
				builder.AddMarkupContent(54, "<i class=\"fas fa-long-arrow-alt-up\"></i>");
				builder.CloseElement();
				builder.OpenElement(56, "button");
				builder.AddAttribute(57, "type", "button");
				builder.AddAttribute(58, "class", "m-0 p-0 btn btn-sm " + (!ToggleOrder || CheckBottomIndex() ? "invisible" : "visible"));
				builder.AddAttribute(59, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, DecrementIndex));
				builder.AddAttribute(60, "title", "Move item down");
				builder.AddMarkupContent(61, "<i class=\"fas fa-long-arrow-alt-down \"></i>");
				builder.CloseElement();
				builder.CloseElement();
				builder.CloseElement();
				builder.CloseElement();

				builder.OpenElement(63, "td");
				builder.AddAttribute(64, "style", "width:1%");
				builder.OpenElement(65, "div");
				builder.AddAttribute(66, "class", "d-flex mr-1");
				builder.OpenElement(67, "div");
				builder.AddAttribute(68, "style", "width:18px;");
				builder.AddAttribute(69, "class", "mr-1");
				builder.AddAttribute(70, "title", lockTitle);
				builder.OpenElement(71, "i");
				builder.AddAttribute(72, "class", lockClass);
				builder.CloseElement();
				builder.CloseElement();
				builder.OpenElement(74, "div");
				builder.AddAttribute(75, "style", "width:13px;");
				builder.AddAttribute(76, "title", visibilityTitle);
				builder.OpenElement(77, "i");
				builder.AddAttribute(78, "class", visibilityClass);
				builder.CloseElement();
				builder.CloseElement();
				builder.CloseElement();
				builder.CloseElement();

				builder.OpenElement(80, "td");
				builder.AddContent(81, MenuItem.Name);
				builder.AddContent(82, " ");
				builder.OpenElement(83, "small");
				builder.AddAttribute(84, "class", "text-navy-light");
				// "(New Tab)" is shown only for these three types, and only when TargetType is
				// "_blank".
				bool opensTarget = MenuItem.Type == "Link" || MenuItem.Type == "SingleItem" || MenuItem.Type == "ListOfItems";
				builder.AddContent(85, opensTarget && MenuItem.TargetType == "_blank" ? "(New Tab)" : "");
				builder.CloseElement();
				builder.CloseElement();

				builder.OpenElement(87, "td");
				builder.AddAttribute(88, "style", "width:3%");
				if (MenuItem.Type == "Seperator")
				{
					builder.AddMarkupContent(89, "<i class=\"fas fa-grip-lines\"></i>");
				}
				else if (!string.IsNullOrEmpty(MenuItem.Icon))
				{
					builder.OpenElement(90, "i");
					builder.AddAttribute(91, "class", MenuItem.Icon);
					builder.CloseElement();
				}
				builder.CloseElement();

				builder.OpenElement(93, "td");
				// Without a Text the row shows a "default" marker followed by Name.
				if (!string.IsNullOrEmpty(MenuItem.Text))
				{
					builder.AddContent(94, MenuItem.Text);
				}
				else
				{
					builder.OpenElement(95, "span");
					builder.AddMarkupContent(96, "<small><i>default</i></small>");
					builder.AddContent(97, MenuItem.Name);
					builder.CloseElement();
				}
				builder.CloseElement();

				builder.OpenElement(99, "td");
				builder.AddAttribute(100, "style", "width:1%; ");
				// Picks one colour class from Type; the placeholders for the other types leave
				// blank space in the class string.
				builder.AddAttribute(101, "class", $"text-nowrap {(MenuItem.Type == "Link" ? "text-navy-light" : "")} {(MenuItem.Type == "ListOfItems" || MenuItem.Type == "SingleItem" ? "text-info" : "")} {(MenuItem.Type == "MenuItem" ? "text-primary" : "")} {(MenuItem.Type == "Seperator" ? "text-gray-dark" : "")} {(MenuItem.Type == "CustomComponent" ? "text-indigo-custom" : "")}");
				builder.AddContent(102, MenuItem.Type);
				builder.CloseElement();

				builder.OpenElement(104, "td");
				builder.AddContent(105, ControllerQueryString());
				builder.CloseElement();

				builder.OpenElement(107, "td");
				builder.AddAttribute(108, "style", "width:40px;");
				builder.OpenElement(109, "button");
				builder.AddAttribute(110, "type", "button");
				builder.AddAttribute(111, "class", "btn btn-sm");
				builder.AddAttribute(112, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Delete));
				// Disabled when ToggleDelete is on or the item has children, so this button never
				// removes an item that still holds a subtree.
				builder.AddAttribute(113, "disabled", CheckDeletion(MenuItem));
				builder.AddAttribute(114, "title", ToggleDelete ? "Toggle delete is on" : CheckDeletion(MenuItem) ? "Current item has child" : "delete");
				builder.AddMarkupContent(115, "<i class=\"fas fa-trash text-danger\"></i>");
				builder.CloseElement();
				builder.CloseElement();
				builder.CloseElement();
			}
			else
			{
				// Edit mode renders two rows: a summary row with the Apply button and a full-width
				// row holding the form.
				builder.OpenElement(116, "tr");
				builder.AddAttribute(117, "class", "table-active");

				builder.OpenElement(118, "td");
				builder.AddAttribute(119, "width", "100px");
				builder.AddAttribute(120, "align", "center");
				builder.OpenElement(121, "button");
				builder.AddAttribute(122, "type", "button");
				builder.AddAttribute(123, "class", "btn btn-sm btn-primary");
				// Apply runs the same validation as the form's submit and then raises OnUpdate.
				// The row stays in edit mode if validation fails.
				builder.AddAttribute(124, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseEditMenuItem));
				builder.AddContent(125, "Apply");
				builder.CloseElement();
				builder.CloseElement();

				builder.OpenElement(127, "td");
				builder.AddAttribute(128, "style", padding);
				if (Dept > 0)
				{
					builder.AddMarkupContent(129, "<i class=\"fas fa-grip-lines-vertical\" style=\"margin-left:43px;\"></i>");
				}
				builder.CloseElement();

				builder.OpenElement(131, "td");
				builder.AddAttribute(132, "style", "width:1%");
				builder.OpenElement(133, "div");
				builder.AddAttribute(134, "class", "d-flex mr-1");
				builder.OpenElement(135, "div");
				builder.AddAttribute(136, "style", "width:18px;");
				builder.AddAttribute(137, "class", "mr-1");
				builder.AddAttribute(138, "title", lockTitle);
				builder.OpenElement(139, "i");
				builder.AddAttribute(140, "class", lockClass);
				builder.CloseElement();
				builder.CloseElement();
				builder.OpenElement(142, "div");
				builder.AddAttribute(143, "style", "width:13px;");
				builder.AddAttribute(144, "title", visibilityTitle);
				builder.OpenElement(145, "i");
				builder.AddAttribute(146, "class", visibilityClass);
				builder.CloseElement();
				builder.CloseElement();
				builder.CloseElement();
				builder.CloseElement();

				builder.OpenElement(148, "td");
				builder.AddContent(149, MenuItem.Name);
				builder.CloseElement();

				builder.OpenElement(151, "td");
				builder.AddAttribute(152, "style", "width:3%");
				if (MenuItem.Type == "Seperator")
				{
					builder.AddMarkupContent(153, "<i class=\"fas fa-grip-lines\"></i>");
				}
				else if (!string.IsNullOrEmpty(MenuItem.Icon))
				{
					builder.OpenElement(154, "i");
					builder.AddAttribute(155, "class", MenuItem.Icon);
					builder.CloseElement();
				}
				builder.CloseElement();

				builder.OpenElement(157, "td");
				if (!string.IsNullOrEmpty(MenuItem.Text))
				{
					builder.AddContent(158, MenuItem.Text);
				}
				else
				{
					builder.OpenElement(159, "span");
					builder.AddMarkupContent(160, "<small><i>default</i></small>");
					builder.AddContent(161, MenuItem.Name);
					builder.CloseElement();
				}
				builder.CloseElement();

				builder.OpenElement(163, "td");
				builder.AddAttribute(164, "style", "width:1%; ");
				// Here "Controller" gets text-info, whereas display mode gives it to the
				// SingleItem and ListOfItems types.
				builder.AddAttribute(165, "class", $"text-nowrap {(MenuItem.Type == "Link" ? "text-navy-light" : "")} {(MenuItem.Type == "Controller" ? "text-info" : "")} {(MenuItem.Type == "MenuItem" ? "text-primary" : "")} {(MenuItem.Type == "Seperator" ? "text-gray-dark" : "")} {(MenuItem.Type == "CustomComponent" ? "text-indigo-custom" : "")}");
				builder.AddContent(166, MenuItem.Type);
				builder.CloseElement();

				builder.OpenElement(168, "td");
				builder.AddContent(169, ControllerQueryString());
				builder.CloseElement();
				builder.AddMarkupContent(170, "<td></td>");
				builder.CloseElement();

				builder.OpenElement(172, "tr");
				builder.AddAttribute(173, "class", "table-active");
				builder.OpenElement(174, "td");
				builder.AddAttribute(175, "colspan", "12");
				builder.OpenComponent<EditForm>(176);
				// Passing the shared EditContext instead of a model makes the form use the
				// handlers attached in OnInitialized.
				builder.AddComponentParameter(177, "EditContext", editContext);
				builder.AddComponentParameter(178, "OnSubmit", EventCallback.Factory.Create<EditContext>(this, Submit));
				builder.AddComponentParameter(179, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder =>
				{
					formBuilder.OpenComponent<DynamicEditMenuItemComponent>(180);
					formBuilder.AddComponentParameter(181, "MenuItem", MenuItem);
					// The inner editor gets the same Apply path as a callback, so closing from
					// inside the form also validates and raises OnUpdate.
					formBuilder.AddComponentParameter(182, "CloseEditModel", EventCallback.Factory.Create(this, CloseEditMenuItem));
					formBuilder.AddComponentParameter(183, "DepPadding", Dept * 15);
					formBuilder.CloseComponent();
				}));
				builder.CloseComponent();
				builder.CloseElement();
				builder.CloseElement();
			}

			// Children are rendered only for item types that can contain items, and only when
			// Enable is exactly "true". A locked or call-decided item keeps its Items but shows
			// none of them.
			if (MenuItem.Type != "Seperator" && MenuItem.Type != "UserProfile" && MenuItem.Type != "Logout" && MenuItem.Enable == "true")
			{
				foreach (PelvevanMenuItem child in MenuItem.Items)
				{
					builder.OpenComponent<DynamicMenuItemComponent>(184);
					builder.AddComponentParameter(185, "MenuItem", child);
					// Each child treats this item as its container, so its delete, move and name
					// validation work on this item's Items.
					builder.AddComponentParameter(186, "MenuContainer", (IPelvevanMenuItemContainer)MenuItem);
					builder.AddComponentParameter(187, "Dept", Dept + 1);
					// A child's duplicate request lands in this component's Duplicate, which
					// inserts the copy next to the child's item in MenuItem.Items.
					builder.AddComponentParameter(188, "OnDuplicate", EventCallback.Factory.Create<PelvevanMenuItem>(this, Duplicate));
					builder.AddComponentParameter(189, "ShowMeAsChild", ShowChild && ShowMeAsChild);
					builder.AddComponentParameter(190, "OnDelete", EventCallback.Factory.Create(this, StateHasChanged));
					// Forwards updates upward, so a change at any depth reaches the OnUpdate given
					// to the top-level row.
					builder.AddComponentParameter(191, "OnUpdate", EventCallback.Factory.Create(this, () => OnUpdate.InvokeAsync()));
					builder.AddComponentParameter(192, "ToggleDelete", ToggleDelete);
					builder.AddComponentParameter(193, "ToggleOrder", ToggleOrder);
					builder.CloseComponent();
				}
			}
		}

		protected override void OnInitialized()
		{
			// Order matters: the validation handler and the message store must be bound to this
			// context before the form first validates.
			editContext = new EditContext(MenuItem);

			editContext.OnValidationRequested += HandleRequestedValidation;

			messageStore = new ValidationMessageStore(editContext);

			// Every field change re-runs the full validation, so messages on other fields are
			// refreshed too.
			editContext.OnFieldChanged += HandleFieldChanged;
		}

		void HandleFieldChanged(object sender, FieldChangedEventArgs args)
		{
			// Cleared before Validate because Validate raises OnValidationRequested, and that
			// handler only adds messages.
			messageStore?.Clear();
			editContext.Validate();
		}
		/// <summary>
		/// Adds messages and never removes them, so callers clear the store first. Name must be
		/// non-empty and unique among the container's items, although separators skip the
		/// uniqueness check. Target must pass the per-type checks below.
		/// </summary>
		void HandleRequestedValidation(object sender, ValidationRequestedEventArgs args)
		{
			//Need to check if the required field is empty or duplicated
			if (string.IsNullOrEmpty(MenuItem.Name))
				messageStore?.Add(() => MenuItem.Name, $"Menu Item name cannot be empty!");
			else
			{
				// The Id comparison keeps the item from matching itself, so keeping an item's
				// current name passes.
				if (MenuContainer.Items.Any(x => x.Name == MenuItem.Name && x.Id != MenuItem.Id && MenuItem.Type != "Seperator"))
					messageStore?.Add(() => MenuItem.Name, $"Duplicate name, please choose another name!");
			}
			if (MenuItem.Type == "Link" || MenuItem.Type == "Controller" || MenuItem.Type == "CustomComponent"
				|| MenuItem.Type == "SingleItem" || MenuItem.Type == "ListOfItems")
			{
				if (string.IsNullOrEmpty(MenuItem.Target) && MenuItem.Type == "CustomComponent")
					messageStore?.Add(() => MenuItem.Target, $"Custom component name cannot be empty!");
				else if (!string.IsNullOrEmpty(MenuItem.Target) && MenuItem.Type == "CustomComponent")
				{
					// When no registered component matches the Target, no message is added.
					var customCompInfo = CustomComponentList.FirstOrDefault(x => x.FullName == MenuItem.Target);
					if (customCompInfo != null)
					{
						List<string> values = new();
						List<string> parametersList = new();
						// Each required property needs an entry in MenuItem.Parameters with the
						// same PropertyName, because First throws when none matches.
						parametersList = customCompInfo.Properties
							.Where(x => x.Required).Select(x => x.Name).ToList();
						//lets get required parameter's value!
						foreach (string item in parametersList)
							values.Add(MenuItem.Parameters.First(x => x.PropertyName == item).Value);

						// For example, required properties Title and Size with parameter values
						// "Sales" and "" give one message on Target.
						if (customCompInfo.Properties.Count != 0)
							if (values.Any(x => string.IsNullOrEmpty(x)))
								messageStore?.Add(() => MenuItem.Target, $"Custom component parameter's should be filled!");
					}
				}
				else if (string.IsNullOrEmpty(MenuItem.Target) &&
					(MenuItem.Type == "SingleItem" || MenuItem.Type == "ListOfItems"))
				{
					// These two types need a Target because ControllerQueryString builds their
					// path from it.
					messageStore?.Add(() => MenuItem.Target, "Controller name cannot be empty!");
				}
				else
				{
					if (MenuItem.Type == "Link" && !string.IsNullOrEmpty(MenuItem.Target))
					{
						//let's check whether uri is absolute or relative
						var res = Uri.IsWellFormedUriString(MenuItem.Target, UriKind.RelativeOrAbsolute);
						// RelativeOrAbsolute accepts both a relative path and an absolute URI, so
						// only strings that are well formed in neither form are rejected.
						if (!res)
							messageStore?.Add(() => MenuItem.Target, "Provided uri is not valid!");
					}
				}
			}
		}
		/// <summary>
		/// Also the form's OnSubmit handler. It clears old messages, then validates, and only a
		/// passing result leaves edit mode.
		/// </summary>
		async Task Submit(EditContext editContext)
		{
			messageStore?.Clear();
			if (editContext.Validate())
			{
				isEdit = false;
				invalidInput = false;
			}
			else
			{
				invalidInput = true;
			}
		}
		async Task Delete()
		{
			//Menu receive zero dept, while others are menubar's children
			if (Dept == 0) Menu.Items.Remove(MenuItem);
			else MenuContainer.Items.Remove(MenuItem);
			// Removal happens before the callback, so the re-render that the callback triggers no
			// longer sees the item.
			await OnDelete.InvokeAsync();
		}
		async Task AddNewItem()
		{
			PelvevanMenuItem newItem = new();
			// The new child's name is derived from this item's own name and made unique among its
			// children.
			newItem.Name = CheckNewItemName(MenuItem);
			// Repeated because CheckNewItemName rebuilds numbered names from the unreplaced parent
			// name. For example, a parent "Seperator A" with a child "New Item A" yields
			// "Seperator A1", which becomes "New Item A1" here.
			if (newItem.Name.Contains("Seperator"))
				newItem.Name = newItem.Name.Replace("Seperator", "New Item");
			MenuItem.Items.Add(newItem);
			// Expands this item so the added child is visible at once.
			ShowChild = true;
		}
		/// <summary>
		/// Public so the inner editor can call it through CloseEditModel. OnUpdate is raised
		/// whether or not validation passed.
		/// </summary>
		public async Task CloseEditMenuItem()
		{
			await Submit(editContext);
			await OnUpdate.InvokeAsync();
		}

		/// <summary>
		/// Runs on the parent of the item being copied. Nothing changes if the user declines the
		/// confirm dialog.
		/// </summary>
		async Task Duplicate(PelvevanMenuItem menuItem)
		{
			bool res = await jsHandler.Confirm("Do you really want to clone this item?");
			if (res)
			{
				var duplicated = menuItem.Clone();
				string name = menuItem.Name + " (Copy)";
				int c = 0;
				// For example, copying "Home" when "Home (Copy)" exists tries "Home (Copy)1", then
				// "Home (Copy)2", and so on until no sibling has that name.
				if (MenuItem.Items.Any(x => x.Name == name))
					while (MenuItem.Items.Any(x => x.Name == name))
					{
						c++;
						name = menuItem.Name + " (Copy)" + c.ToString();
					}

				duplicated.Name = name;
				// Target is set again after cloning so the copy points to the same target as the
				// original.
				duplicated.Target = menuItem.Target;
				int index = MenuItem.Items.IndexOf(menuItem);
				// The copy goes directly after the original, so copying the item at index 2 puts
				// the copy at index 3.
				MenuItem.Items.Insert(index + 1, duplicated);
			}
		}
		async Task CreateDuplicate()
		{
			await OnDuplicate.InvokeAsync(MenuItem);
		}

		/// <summary>
		/// Builds the text for the target column. SingleItem with Target "Orders" and one parameter
		/// valued 5 gives "/Orders/5", and with zero or several parameters just "/Orders".
		/// ListOfItems with parameters status=open and page=2 gives
		/// "/Orders?status=open&amp;page=2". CustomComponent shows the matching component's Name or
		/// an empty string, and every other type shows Target as it is.
		/// </summary>
		public string ControllerQueryString()
		{
			string controllerQuery;
			if (MenuItem.Type == "ListOfItems" || MenuItem.Type == "SingleItem")
			{
				//let's specially handle single entity prooperties
				if (MenuItem.Type == "SingleItem")
				{
					if (MenuItem.Parameters != null && MenuItem.Parameters.Count == 1)
						controllerQuery = $"/{MenuItem.Target}/{MenuItem.Parameters.FirstOrDefault()?.Value}";
					else
						controllerQuery = $"/{MenuItem.Target}";
				}
				else
				{
					if (MenuItem.Parameters == null || MenuItem.Parameters.Count == 0)
					{
						controllerQuery = $"/{MenuItem.Target}";
					}
					else
					{
						// An empty parsed collection is used because its ToString joins the pairs
						// as key=value with ampersands and URL-encodes them.
						NameValueCollection queryString = HttpUtility.ParseQueryString(string.Empty);
						foreach (Parameter item in MenuItem.Parameters)
						{
							queryString.Add(item.PropertyName, item.Value);
						}
						controllerQuery = $"/{MenuItem.Target}?" + queryString.ToString();
					}
				}
			}
			else if (MenuItem.Type == "CustomComponent")
			{
				if (CustomComponentList.Any(x => x.FullName == MenuItem.Target))
				{
					var item = CustomComponentList.FirstOrDefault(x => x.FullName == MenuItem.Target);
					if (item != null)
						controllerQuery = item.Name;
					else controllerQuery = "";
				}
				else
					controllerQuery = "";
			}
			else
			{
				controllerQuery = MenuItem.Target;
			}
			return controllerQuery;
		}
		/// <summary>
		/// Returns true when the delete button must be disabled: ToggleDelete is on, or the item
		/// has at least one child.
		/// </summary>
		bool CheckDeletion(PelvevanMenuItem menuItem)
		{
			//is there child item?
			if (ToggleDelete)
				return true;
			else
			{
				if (menuItem.Items.Count > 0)
					return true;
				else
					return false;
			}

		}
		/// <summary>
		/// True when this item is first in its list (Menu.Items at depth 0, MenuContainer.Items
		/// otherwise). This hides the up arrow.
		/// </summary>
		bool CheckTopIndex()
        {
			if(Dept==0)
            {
				return Menu.Items.IndexOf(MenuItem) == 0;
            }
            else
            {
				return MenuContainer.Items.IndexOf(MenuItem) == 0;
			}
		}
		/// <summary>
		/// True when this item is last in its list, which hides the down arrow. The list holds at
		/// least this item, so Last always has an element to return.
		/// </summary>
		bool CheckBottomIndex()
        {
			if(Dept==0)
            {
				return Menu.Items.Last() == MenuItem;
            }
			else
            {
				return MenuContainer.Items.Last() == MenuItem;
            }
		}
		
		/// <summary>
		/// Moves the item one place up its list. For example, moving C in [A,B,C] removes index 2
		/// to give [A,B], and inserting at 1 gives [A,C,B].
		/// </summary>
		async Task IncrementIndex()
		{
			if (Dept == 0)
			{
				int currentIndex = Menu.Items.IndexOf(MenuItem);
				Menu.Items.RemoveAt(currentIndex);
				if (currentIndex != 0)
				{
					Menu.Items.Insert(currentIndex - 1, MenuItem);
				}
			}
			else
			{
				int currentIndex = MenuContainer.Items.IndexOf(MenuItem);
				MenuContainer.Items.RemoveAt(currentIndex);
				if (currentIndex != 0) 
				{
					MenuContainer.Items.Insert(currentIndex - 1, MenuItem);
				}
			}

			CheckBottomIndex();
			CheckTopIndex();

			// Collapses the moved item's children before the container re-renders.
			ShowChild = false;
			//To update accordion partial
			await OnUpdate.InvokeAsync();
		}
		/// <summary>
		/// Moves the item one place down. For example, moving A in [A,B,C] removes index 0 to leave
		/// [B,C], and inserting at 1 gives [B,A,C]. The item must not be last, since the insert
		/// index must not exceed the shortened list's count; the hidden down button ensures this.
		/// </summary>
		async Task DecrementIndex()
		{
			if (Dept == 0)
			{
				int currentIndex = Menu.Items.IndexOf(MenuItem);
				Menu.Items.RemoveAt(currentIndex);
				Menu.Items.Insert(currentIndex + 1, MenuItem);
			}
			else
			{
				int currentIndex = MenuContainer.Items.IndexOf(MenuItem);
				MenuContainer.Items.RemoveAt(currentIndex);
				MenuContainer.Items.Insert(currentIndex + 1, MenuItem);
			}

			CheckBottomIndex();
			CheckTopIndex();

			ShowChild = false;
			//To update accordion partial
			await OnUpdate.InvokeAsync();
		}
		/// <summary>
		/// Re-rendering passes the new value down as ShowMeAsChild, which hides or shows the
		/// subtree.
		/// </summary>
		async Task SingleCollapse()
		{
			ShowChild = !ShowChild;
		}
		/// <summary>
		/// Returns the given item's name, with "Seperator" replaced, when no child already has that
		/// name. Otherwise it appends the first number c for which name + c is free. For example,
		/// children "Docs", "Docs1" and "Docs2" under "Docs" give "Docs3".
		/// </summary>
		string CheckNewItemName(PelvevanMenuItem menuItem)
		{
			string name = menuItem.Name;
			//Seperator is also a child of menu item, so lets not clone this type
			if (name.Contains("Seperator"))
				name = name.Replace("Seperator", "New Item");

			//Wanted name is exists?
			int c = 0;
			if (MenuItem.Items.Any(x => x.Name == name))
			{
				// Bounds the search by the child count, so with n children at most n numbers are
				// tried.
				int remaining = MenuItem.Items.Count;
				while (remaining > 0)
				{
					c++;
					//we found it will return back with incremented number
					if (!MenuItem.Items.Any(x => x.Name == name + c.ToString()))
						break;
					remaining--;
				}
				name = menuItem.Name + c.ToString();
			}
			return name;
		}

		/// <summary>
		/// Returns a CSS class that hides the caret in a UserMenu, for the listed types, and for
		/// items without children.
		/// </summary>
		string CheckCollapseButtonVisibility()
        {
			if(Menu.Type=="UserMenu")
            {
				return "invisible";
            }
            else
            {
				if (MenuItem.Type != "Seperator" && MenuItem.Type != "Logout" && MenuItem.Type != "UserProfile" && MenuItem.Type != "CustomComponent")
				{
					if (MenuItem.Items.Count == 0)
						return "invisible";
					else
						return "visible";
				}
				else
					return "invisible";
			}
		}
		/// <summary>
		/// Returns a CSS class that hides the add button in a UserMenu and for the listed types,
		/// and shows it for every other item whether or not it has children.
		/// </summary>
		string CheckAddButtonVisibility()
        {
			if (Menu.Type == "UserMenu")
			{
				return "invisible";
			}
			else
			{
				if (MenuItem.Type != "Seperator" && MenuItem.Type != "Logout" && MenuItem.Type != "UserProfile" && MenuItem.Type != "ThemeSelector" && MenuItem.Type != "CustomComponent")
				{
					if (MenuItem.Items.Count == 0)
						return "visible";
					else
						return "visible";
				}
				else
					return "invisible";
			}
		}

		/// <summary>
		/// True for item types that get table-danger and a disabled Edit button: custom components,
		/// Logout and UserProfile in a MenuBar or MenuColumn, and custom components, UserProfile
		/// and MainMenuItem in a UserMenu. Any other menu type flags nothing.
		/// </summary>
		bool CheckOnlyAccordionItemType()
        {
			if(Menu.Type=="MenuBar"||Menu.Type=="MenuColumn")
            {
				if (MenuItem.Type == "CustomComponent"|| MenuItem.Type == "Logout" 
					|| MenuItem.Type == "UserProfile")
					return true;
				else
					return false;
			}
			else if(Menu.Type== "UserMenu")
            {
				if (MenuItem.Type == "CustomComponent" || MenuItem.Type == "UserProfile"
					|| MenuItem.Type == "MainMenuItem")
					return true;
				else
					return false;
			}
			else return false;
        }
		/// <summary>
		/// Detaches both handlers added in OnInitialized so the context stops calling into this
		/// component after disposal.
		/// </summary>
		public void Dispose()
		{
			editContext.OnValidationRequested -= HandleRequestedValidation;

			editContext.OnFieldChanged -= HandleFieldChanged;
		}
	}
}
