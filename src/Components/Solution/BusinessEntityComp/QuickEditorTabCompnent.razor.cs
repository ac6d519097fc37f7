/*
 * Backs a quick-editor tab view for one business entity that arrives as a cascading parameter. It
 * flattens the properties of every base entity into one cached list, picks the active tab from the
 * URI or a cookie, and lets rows be reordered by drag and drop. Every time parameters are set, the
 * cached list and the distinct header-text list are rebuilt before the tab is chosen. The drag
 * handlers share currentIndex, so StartDrag must run before RowClass or Drop reads it. Lookup
 * helpers match a property back to its base entity definition by name to read its data type,
 * required flag and label text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.DropDowns;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Blazor.ExtendedServices;
using Pelvevan.Models.Actions;
using Pelvevan.Models.EditModel;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Services.EditorServices;
using Property = Pelvevan.Models.EditModel.BusinessEntity.Property;

namespace Pelvevan.Blazor.Editor.Components.Solution.BusinessEntityComp
{
    public partial class QuickEditorTabCompnent
    {
        [Parameter] public string Uri { get; set; }
        [Inject] private IEditorAppState appState { get; set; } = null;
        [Inject] private IAppUriUpdate uriUpdate { get; set; } = null;
        [Inject] private IPelvevanJsHandler jsHandler { get; set; } = null;
        [Inject] private IEditorService es { get; set; } = null;
        [Inject] private IBaseEntityEditService baseEEs { get; set; } = null;
        [CascadingParameter(Name = "BusinessEntity")] public BusinessEntityEditModel BSE { get; set; }
        private string displayRole;
        private List<Property> cachedProperties;
        private List<string> headerTextList;
        private int dragOverIndex;
        private int currentIndex;
        private bool dragStarted;

        protected override async Task OnParametersSetAsync()
        {
            if (BSE != null)
            {
                // Order follows base entities, then their properties, and reordering and ordinal
                // positions build on this order; when BSE is null the previous list is kept.
                cachedProperties = BSE.BaseEntity.SelectMany(be => be.Property.Select(p => p)).ToList();
            }
            UpdateHeaderTextList();
            string cookieTabName = await jsHandler.GetCookie("BeQuickEditorDisplayRole");
            if (Uri != null && Uri.Contains("QuickEditor"))
            {
                // Only URIs with more than six slash-separated segments carry a tab name as their
                // last segment, e.g. "a/b/c/d/e/f/label" has seven.
                if (Uri.Split("/").Count() > 6)
                {
                    var availableTabName = new string[] { "attributes", "label", "input", "list", "search", "source" };
                    var tabName = Uri.Split("/").LastOrDefault();
                    if (tabName != null && availableTabName.Contains(tabName.ToLower()))
                    {
                        // Normalizes casing, so "LABEL" becomes "Label", matching the "Attributes"
                        // default; the tab is then saved to the cookie and the return skips the
                        // default selection.
                        cookieTabName = $"{tabName.Substring(0, 1).ToUpper()}{tabName[1..].ToLower()}";
                        await SetDisplayRole(cookieTabName, true);
                        return;
                    }
                }
            }
            await HandleDefaultTabSelection(cookieTabName);
        }
        private async Task SetDisplayRole(string value, bool setCoockie = false)
        {
            displayRole = value;
            if (BSE != null)
            {
                // The entity URI gets the segments "QuickEditor" and the tab name, so the address
                // tracks the active tab.
                var uri = new UriInfo(false, false, UriInfo.UriEntityType.BusinessEntities, BSE.Name, new List<string> { "QuickEditor", displayRole });
                uriUpdate.InvokeBSEUriUpdate(uri);
                await Task.Delay(100);
            }
            if (setCoockie)
            {
                await jsHandler.SetCookie("BeQuickEditorDisplayRole", value, false);
            }
        }

        private async Task HandleDefaultTabSelection(string coockieTabName)
        {
            if (!string.IsNullOrEmpty(coockieTabName))
            {
                // A cookie value is applied without writing the cookie again; with no cookie,
                // "Attributes" is chosen and stored.
                await SetDisplayRole(coockieTabName);
            }
            else
            {
                await SetDisplayRole("Attributes", true);
            }
        }
        private void DragOver(DragEventArgs arg, Property property)
        {
            dragOverIndex = GetIndex(property);
        }
        private void StartDrag(Property property)
        {
            dragStarted = true;
            // The re-render is queued through InvokeAsync so rows can pick up the dragged-row
            // class from RowClass.
            InvokeAsync(StateHasChanged);
            currentIndex = GetIndex(property);
        }
        private string RowClass(Property property)
        {
            if (!dragStarted)
                return "";
            if (property == cachedProperties[currentIndex])
                return "dragged-row";
            return "";
        }
        private int GetIndex(Property beProperty)
        {
            // Matches by reference, not by value, and returns -1 when the instance is not in the
            // list.
            return cachedProperties.FindIndex(x => x == beProperty);
        }
        private void Drop(Property property)
        {
            if (property != null)
            {
                // The target index is taken before removal. For [A,B,C,D], dragging A (0) onto C
                // (2) removes A to give [B,C,D], and inserting at 2 gives [B,C,A,D]. Dragging D
                // (3) onto B (1) gives [A,D,B,C].
                int targetIndex = GetIndex(property);
                Property temp = cachedProperties[currentIndex];
                cachedProperties.RemoveAt(currentIndex);
                cachedProperties.Insert(targetIndex, temp);
                currentIndex = targetIndex;
                // Renumbers from 100 in list order, e.g. [B,C,A,D] becomes 100,101,102,103. This
                // changes the property objects shared with BSE.
                RecacluteOrdinalPositions();
                StateHasChanged();
            }
            else
            {
                Console.WriteLine($"Drop - null");
            }
        }
        private void RecacluteOrdinalPositions()
        {
            for (var i = 0; i < cachedProperties.Count(); i++)
            {
                cachedProperties[i].OrdinalPosition = 100 + i;
            }
        }
        private string GetPropertyDataType(Property prop)
        {
            var baseEntity = GetBaseEntity(prop);
            if (baseEntity != null)
            {
                // Matches by BaseEntityPropertyName within the definition found by GetBaseEntity.
                // An empty string results if either lookup fails.
                var property = baseEntity.Properties.Property.FirstOrDefault(p => p.BaseEntityPropertyName == prop.BaseEntityPropertyName);
                if (property != null)
                {
                    return property.DataType;
                }
            }
            return "";
        }

        private BaseEntityEditModel GetBaseEntity(Property prop)
        {
            // Works in two steps: it finds the BSE.BaseEntity entry holding this exact property
            // instance, then returns the BSE.BaseEntities definition with the same Name.
            var baseBusiness = BSE.BaseEntity.FirstOrDefault(be => be.Property.Any(p => p == prop));
            if (baseBusiness != null)
            {
                return BSE.BaseEntities.FirstOrDefault(x => x.Name == baseBusiness.Name);
            }
            return null;
        }

        private void CheckHeaderText(ChangeEventArgs<string, string> args)
        {
            // The event arguments are ignored; the whole header list is rebuilt on each change.
            UpdateHeaderTextList();
        }
        private void UpdateHeaderTextList()
        {
            // The same list instance is cleared and refilled, skipping null or empty header texts.
            // Distinct then keeps the first occurrence of each text.
            if (headerTextList == null) headerTextList = new List<string>();
            headerTextList.Clear();
            if (cachedProperties != null)
            {
                foreach (var property in cachedProperties)
                {
                    if (!string.IsNullOrEmpty(property.Label.HeaderText))
                    {
                        headerTextList.Add(property.Label.HeaderText);
                    }
                }
                headerTextList = headerTextList.Distinct().ToList();
            }
        }
        private bool CheckBaseEntityPropertyRequired(Property property)
        {
            var baseBeE = GetBaseEntity(property);
            var existingProperty = baseBeE?.Properties.Property.FirstOrDefault(x => x.BaseEntityPropertyName == property.BaseEntityPropertyName);
            // Yields false when either the base entity or the matching property cannot be found.
            return existingProperty?.Required ?? false;
        }
        private bool SearchDisable(string dataType)
        {
            // Only the exact, case-sensitive string "oledbimage" disables search.
            return dataType == "oledbimage" ? true : false;
        }
        private string LabelPlaceholder(Property property)
        {
            var holderText = "Invisible Label";
            // Scans every base entity, not only the owner, so the last match with a non-empty
            // label wins; otherwise "Invisible Label" is returned.
            foreach (var baseEntity in BSE.BaseEntities)
            {
                var existingProperty = baseEntity.Properties.Property.FirstOrDefault(p => p.BaseEntityPropertyName == property.BaseEntityPropertyName);
                if (existingProperty != null)
                {
                    if (!string.IsNullOrEmpty(existingProperty.Label.LabelText))
                    {
                        holderText = $"({existingProperty.Label.LabelText}) from BaseEntity Property Label";
                    }
                }
            }
            return holderText;
        }

        private void DynamicIdendifierChange(Source source, string value)
        {
            source.DynamicIdentifier = value;
            // Also sets IdentifierType to "dynamic" so the source records which kind of identifier
            // is active.
            source.IdentifierType = "dynamic";
        }

        private void IdentifierMethodChange(Source source, MethodCallerAction methodCallerAction)
        {
            source.IdentifierMethod = methodCallerAction;
            // Sets IdentifierType to "method", replacing a previous "dynamic" choice.
            source.IdentifierType = "method";
        }
    }
}
