/*
 * Renders, by hand through RenderTreeBuilder, a modal dialog that confirms deleting the lookup
 * named by LookupName. It scans DeleteLookupReferences for entity properties whose Input or Label
 * names that lookup. When it finds any, it lists them, offers Clear or Replace with, and keeps
 * Delete disabled. No action is carried out here: each button only raises a parent callback
 * (ClearLookup, ApplyReplaceLookup, DeleteLookup, CloseDialog), so the parent must update the
 * references and IsLoading for the dialog to change. The only local state is the replace toggle
 * and the chosen replacement name.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Pelvevan.Blazor.Editor.Components.General.Dropdowns;
using Pelvevan.Models.EditModel;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.Spinner;
using Syncfusion.Blazor.SplitButtons;
using System.Collections.Generic;
using System.Linq;

namespace Pelvevan.Blazor.Editor.Components.Solution.Lookups
{
	public class DeleteLookupReferenceComponent : PelvevanSolutionComponentBase
	{
		/// <summary>
		/// Matched against property Input and Label lookup names with ==, an ordinal,
		/// case-sensitive comparison. A null or empty value hides the whole dialog.
		/// </summary>
		[Parameter] public string LookupName { get; set; }
		[Parameter] public EventCallback ClearLookup { get; set; }
		[Parameter] public EventCallback<string> ApplyReplaceLookup { get; set; }
		[Parameter] public EventCallback DeleteLookup { get; set; }
		[Parameter] public EventCallback CloseDialog { get; set; }
		/// <summary>
		/// Models that are not BaseEntityEditModel are ignored both when listing references and
		/// when deciding whether Delete is blocked.
		/// </summary>
		[Parameter] public List<BaseEditModel> DeleteLookupReferences { get; set; }
		[Parameter] public bool IsLoading { get; set; }

		/// <summary>
		/// Switches the footer between the "Replace with" button and the dropdown with Apply. Apply
		/// and the footer Cancel set it back to false.
		/// </summary>
		private bool showReplaceLookup;
		/// <summary>
		/// Bound to the dropdown and not cleared after Apply, so reopening replace mode shows the
		/// last chosen name.
		/// </summary>
		private string localLookupValue;

		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			// Returning before any frame is added renders nothing, so the parent hides the dialog
			// by clearing LookupName.
			if (string.IsNullOrEmpty(LookupName))
				return;

			builder.OpenComponent<SfDialog>(0);
			builder.AddComponentParameter(1, "IsModal", true);
			builder.AddComponentParameter(2, "Width", "550px");
			// Sequence numbers are literal per call site so the renderer can match frames between
			// renders. New frames need new fixed numbers, not computed ones.
			builder.AddAttribute(3, "ChildContent", (RenderFragment)BuildDialogContent);
			builder.CloseComponent();
		}

		private void BuildDialogContent(RenderTreeBuilder builder)
		{
			builder.OpenComponent<DialogEvents>(4);
			// A close raised by the dialog itself is forwarded to the parent, which decides
			// whether to clear LookupName.
			builder.AddComponentParameter(5, "OnClose", EventCallback.Factory.Create<BeforeCloseEventArgs>(this, () => CloseDialog.InvokeAsync()));
			builder.CloseComponent();
			builder.AddMarkupContent(6, "\n        ");
			builder.OpenComponent<DialogTemplates>(7);
			builder.AddAttribute(8, "Header", (RenderFragment)BuildHeader);
			builder.AddAttribute(14, "Content", (RenderFragment)BuildContent);
			builder.AddAttribute(49, "FooterTemplate", (RenderFragment)BuildFooter);
			builder.CloseComponent();
		}

		private void BuildHeader(RenderTreeBuilder builder)
		{
			builder.OpenElement(9, "div");
			builder.AddContent(10, "The ");
			builder.OpenElement(11, "strong");
			builder.AddContent(12, LookupName);
			builder.CloseElement();
			builder.AddContent(13, " lookup will remove");
			builder.CloseElement();
		}

		private void BuildContent(RenderTreeBuilder builder)
		{
			// While loading, the spinner replaces the body, but the footer still renders and
			// deleteBlocked keeps Delete disabled.
			if (IsLoading)
			{
				builder.OpenElement(43, "div");
				builder.AddAttribute(44, "class", "position-relative text-nowrap");
				builder.AddAttribute(45, "style", "height: 65px;");
				builder.OpenComponent<SfSpinner>(46);
				builder.AddComponentParameter(47, "Label", "Gathering Information...");
				builder.AddComponentParameter(48, "Visible", true);
				builder.CloseComponent();
				builder.CloseElement();
				return;
			}

			// With no matching reference the body is just a confirmation, and Delete is enabled.
			if (!ShowOptions())
			{
				builder.OpenElement(39, "div");
				builder.AddContent(40, "Found no reference, do you confirm to delete Lookup ");
				builder.OpenElement(41, "strong");
				builder.AddContent(42, LookupName);
				builder.CloseElement();
				builder.CloseElement();
				return;
			}

			foreach (BaseEditModel model in DeleteLookupReferences)
			{
				// Uses the same predicate as ShowOptions, so a heading is written only for
				// entities that get at least one list item. For example, with LookupName "Colors",
				// property A with Input "Colors" and property B with Label "Colors" give one
				// heading and two items.
				if (!(model is BaseEntityEditModel entityModel) ||
					!entityModel.Properties.Property.Any((prop) => (prop.Input != null && prop.Input.LookupName == LookupName) || (prop.Label != null && prop.Label.LookupName == LookupName)))
					continue;

				builder.OpenElement(15, "div");
				builder.AddContent(16, "The BaseEntityEditModel ");
				builder.OpenElement(17, "strong");
				builder.AddContent(18, entityModel.Name);
				builder.CloseElement();
				builder.AddContent(19, " has reference to ");
				builder.OpenElement(20, "strong");
				builder.AddContent(21, LookupName);
				builder.CloseElement();
				builder.AddContent(22, ".");
				builder.CloseElement();
				builder.AddMarkupContent(23, "\n                                ");
				builder.OpenElement(24, "ul");
				foreach (Property property in entityModel.Properties.Property)
				{
					// A property can match on both Input and Label and then yields two items.
					if (property.Input != null && property.Input.LookupName == LookupName)
					{
						builder.OpenElement(25, "li");
						builder.AddMarkupContent(26, "\n                                                Found reference in ");
						builder.OpenElement(27, "strong");
						builder.AddContent(28, property.BaseEntityPropertyName);
						builder.CloseElement();
						builder.AddContent(29, " property ");
						builder.AddMarkupContent(30, "<span>&#8594;</span> ");
						builder.AddMarkupContent(31, "<strong> Input</strong>.\n                                            ");
						builder.CloseElement();
					}
					if (property.Label != null && property.Label.LookupName == LookupName)
					{
						builder.OpenElement(32, "li");
						builder.AddMarkupContent(33, "\n                                                Found reference in ");
						builder.OpenElement(34, "strong");
						builder.AddContent(35, property.BaseEntityPropertyName);
						builder.CloseElement();
						builder.AddContent(36, " property ");
						builder.AddMarkupContent(37, "<span>&#8594;</span> ");
						builder.AddMarkupContent(38, "<strong> Label</strong>.\n                                            ");
						builder.CloseElement();
					}
				}
				builder.CloseElement();
			}
		}

		private void BuildFooter(RenderTreeBuilder builder)
		{
			builder.OpenElement(50, "div");
			builder.AddAttribute(51, "class", "d-flex justify-content-between");
			builder.OpenElement(52, "div");
			builder.AddAttribute(53, "class", "d-flex justify-content-between");
			// Clear and Replace are offered only while a reference exists. Once the parent removes
			// them, the footer shows just Cancel and Delete.
			if (ShowOptions())
			{
				builder.OpenElement(54, "div");
				builder.AddAttribute(55, "class", "mr-2");
				builder.OpenElement(56, "button");
				builder.AddAttribute(57, "type", "button");
				builder.AddAttribute(58, "class", "btn btn-danger mr-2");
				builder.AddAttribute(59, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ClearLookup.InvokeAsync()));
				builder.AddContent(60, "Clear");
				builder.CloseElement();
				if (!showReplaceLookup)
				{
					builder.OpenElement(61, "button");
					builder.AddAttribute(62, "type", "button");
					builder.AddAttribute(63, "class", "btn btn-outline-dark");
					builder.AddAttribute(64, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => showReplaceLookup = true));
					builder.AddContent(65, "Replace with");
					builder.CloseElement();
				}
				else
				{
					builder.OpenElement(66, "button");
					builder.AddAttribute(67, "type", "button");
					builder.AddAttribute(68, "class", "btn btn-outline-dark");
					builder.AddAttribute(69, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => showReplaceLookup = false));
					builder.AddContent(70, "Cancel");
					builder.CloseElement();
				}
				builder.CloseElement();
				builder.AddMarkupContent(71, "\n                            ");
				builder.OpenElement(72, "div");
				builder.AddAttribute(73, "class", "d-flex");
				if (showReplaceLookup)
				{
					builder.OpenComponent<LookupDropDownComponent>(74);
					// Leaving out the lookup being deleted keeps it from being chosen as its own
					// replacement.
					builder.AddComponentParameter(75, "ExcludedLookup", new string[] { LookupName ?? "" });
					builder.AddComponentParameter(76, "Value", localLookupValue);
					builder.AddComponentParameter(77, "ValueChanged", new System.Action<string>((value) => localLookupValue = value));
					builder.CloseComponent();
					builder.AddMarkupContent(78, "\n                                    ");
					builder.OpenElement(79, "button");
					builder.AddAttribute(80, "type", "button");
					builder.AddAttribute(81, "class", "btn btn-primary ml-2");
					builder.AddAttribute(82, "style", "max-height:28.6px;");
					builder.AddAttribute(83, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
					{
						// The callback is not awaited, so replace mode closes at once. The value
						// may be null if nothing was picked.
						ApplyReplaceLookup.InvokeAsync(localLookupValue);
						showReplaceLookup = false;
					}));
					builder.AddContent(84, "Apply");
					builder.CloseElement();
				}
				builder.CloseElement();
			}
			builder.CloseElement();
			builder.AddMarkupContent(85, "\n                    ");
			builder.OpenElement(86, "div");
			builder.OpenElement(87, "button");
			builder.AddAttribute(88, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
			{
				// Resetting the toggle makes the next opening start with the "Replace with"
				// button, not the dropdown.
				CloseDialog.InvokeAsync();
				showReplaceLookup = false;
			}));
			builder.AddAttribute(89, "class", "btn btn-outline-dark mr-2");
			builder.AddAttribute(90, "type", "button");
			builder.AddContent(91, "Cancel");
			builder.CloseElement();
			builder.AddMarkupContent(92, "\n                        ");
			// Delete stays disabled while loading or while any reference remains. The tooltip text
			// is the same in both cases.
			bool deleteBlocked = IsLoading || ShowOptions();
			builder.OpenElement(93, "button");
			builder.AddAttribute(94, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteLookup.InvokeAsync()));
			builder.AddAttribute(95, "class", "btn btn-danger");
			builder.AddAttribute(96, "type", "button");
			builder.AddAttribute(97, "disabled", deleteBlocked);
			builder.AddAttribute(98, "title", deleteBlocked ? "lookup has references. Replace or clear them." : "");
			builder.AddContent(99, "Delete");
			builder.CloseElement();
			builder.CloseElement();
			builder.CloseElement();
		}

		private bool ShowOptions()
		{
			// Returns true at the first entity model with a matching property. A null or empty
			// list gives false, and so does a list holding only non-entity models. It runs on
			// every render of the body and of the footer, so its result follows the current
			// parameters.
			if(DeleteLookupReferences != null && DeleteLookupReferences.Count > 0)
			{
				foreach (BaseEditModel model in DeleteLookupReferences)
				{
					if (model is BaseEntityEditModel entityModel && entityModel.Properties.Property.Any((prop) => (prop.Input != null && prop.Input.LookupName == LookupName) || (prop.Label != null && prop.Label.LookupName == LookupName)))
						return true;
				}
			}
			return false;
		}
	}
}
