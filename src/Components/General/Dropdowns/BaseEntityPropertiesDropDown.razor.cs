/*
 * Offers a filterable drop-down of a base entity's property names, leaving out any listed in
 * ExcludedProperties. OnParametersSet resolves the entity, fetching it by BaseEntityName when
 * needed, rebuilds the item list and may correct Value. BuildRenderTree binds that list to a
 * Syncfusion SfDropDownList. A selection is reported two ways: the two-way binding writes through
 * the Value setter, which raises ValueChanged, and the ValueChange event reaches ValueUpdated,
 * which raises ValueHasChanged and OnPropertySelect.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.BusinessControllers;
using Pelvevan.Models.EditModel;
using Pelvevan.Models.Enums;
using Pelvevan.Models.ViewModels;
using Pelvevan.Security;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Popups;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using ChangeEventArgs = Syncfusion.Blazor.DropDowns.ChangeEventArgs<string, Pelvevan.Models.ViewModels.PelvevanComboBoxModel>;
using Pelvevan.Services.EditorServices;
using Microsoft.AspNetCore.Components.Forms;

namespace Pelvevan.Blazor.Editor.Components.General.Dropdowns;

public class BaseEntityPropertiesDropDown : PelvevanSolutionComponentBase
{
    [Parameter]
    public EventCallback<PelvevanComboBoxModel> ValueHasChanged { get; set; }

    [Parameter]
    public BaseEntityEditModel BaseEntity { get; set; }

    [Parameter]
    public string BaseEntityName { get; set; }

    [Parameter]
    public List<string> ExcludedProperties { get; set; }

    [Inject]
    private IBaseEntityEditService baseEntityEs { get; set; }

    [Parameter]
    public string CssClass { get; set; }
    [Parameter]
    public string Width { get; set; } = "100%";

    /// <summary>
    /// This is the class actually passed to the list: CssClass, with " e-error" appended when
    /// UpdateUIOnValidation finds an error state.
    /// </summary>
    private string cssString = "";

    /// <summary>
    /// Holds the instance and name this component fetched itself, so a self-loaded entity can be
    /// told apart from one the parent supplied.
    /// </summary>
    private BaseEntityEditModel loadedBaseEntity;

    private string loadedBaseEntityName;


    private SfDropDownList<string, PelvevanComboBoxModel> comp;

    private List<PelvevanComboBoxModel> source;

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<SfDropDownList<string, PelvevanComboBoxModel>>(0);
        __builder.AddComponentParameter(1, "CssClass", cssString);
        __builder.AddComponentParameter(2, "Enabled", Enabled);
        __builder.AddComponentParameter(3, "AllowFiltering", true);
        __builder.AddComponentParameter(4, "Width", Width);
        __builder.AddComponentParameter(5, "FilterType", Syncfusion.Blazor.DropDowns.FilterType.Contains);
        __builder.AddComponentParameter(6, "DataSource", (IEnumerable<PelvevanComboBoxModel>)source);
        __builder.AddComponentParameter(7, "Value", Value);
        // Picks made in the list go through the Value setter, which raises ValueChanged and
        // recomputes cssString.
        __builder.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create<string>(this, (string newValue) => Value = newValue));
        __builder.AddComponentParameter(9, "ValueExpression", (System.Linq.Expressions.Expression<Func<string>>)(() => Value));
        __builder.AddAttribute(10, "ChildContent", (RenderFragment)(childBuilder =>
        {
            childBuilder.OpenComponent<DropDownListEvents<string, PelvevanComboBoxModel>>(11);
            childBuilder.AddComponentParameter(12, "ValueChange", EventCallback.Factory.Create<ChangeEventArgs>(this, ValueUpdated));
            childBuilder.CloseComponent();
            childBuilder.AddMarkupContent(13, "\n    ");
            childBuilder.OpenComponent<DropDownListFieldSettings>(14);
            // Text and Value name the PelvevanComboBoxModel members the list binds to for display
            // and selection.
            childBuilder.AddComponentParameter(15, "Text", "Text");
            childBuilder.AddComponentParameter(16, "Value", "Value");
            childBuilder.CloseComponent();
        }));
        __builder.CloseComponent();
    }

    protected override void OnParametersSet()
    {
        if (CssClass != null)
        {
            this.UpdateUIOnValidation();
        }

        // load the baseEntity
        if(BaseEntityName != null && (BaseEntity == null || (ReferenceEquals(BaseEntity, loadedBaseEntity) && loadedBaseEntityName != BaseEntityName)))
        {
            BaseEntity = baseEntityEs.GetBaseEntity(base.Solution, BaseEntityName);
            loadedBaseEntity = BaseEntity;
            loadedBaseEntityName = BaseEntityName;
        }

        if(BaseEntity != null)
        {
            // The list is rebuilt on each parameter pass. Each item holds the property name as
            // Text, as StringValue and under the AdditionalData key "BaseEntityName".
            this.source = new List<PelvevanComboBoxModel>();

            foreach (var property in this.BaseEntity.Properties.Property.Where(x => propertyIsAvailable(x)))
            {
                var entry = new PelvevanComboBoxModel();
                entry.Text = property.BaseEntityPropertyName;
                entry.StringValue = property.BaseEntityPropertyName;
                entry.AdditionalData = new Dictionary<string, object>();
                entry.AdditionalData.Add("BaseEntityName", property.BaseEntityPropertyName);

                source.Add(entry);
            }

            // This runs only when nothing is excluded. If a non-empty Value matches no item's
            // Value (ignoring case), Value becomes the first item's, and the setter raises
            // ValueChanged.
            if (ExcludedProperties == null || ExcludedProperties.Count == 0)
            {
                if (!string.IsNullOrEmpty(Value) && this.source.Count > 0)
                {
                    if (!this.source.Any(x => x.Value?.ToString().ToLower() == Value.ToLower()))
                    {
                        Value = this.source.First().Value.ToString();
                    }
                }
                
            }

            StateHasChanged();
        }
    }

    private bool propertyIsAvailable(Property property)
    {
        // Exclusion is an exact, case-sensitive name match; a null or empty list keeps every
        // property.
        if(ExcludedProperties != null && ExcludedProperties.Count > 0)
        {
            if (ExcludedProperties.Contains(property.BaseEntityPropertyName))
            {
                return false; 
            }
        }

        return true;
    }

    private string _value;
    [Parameter]
    public string Value
    {
        get { return _value; }
        set
        {
            // Only a non-empty value that differs from the stored one notifies ValueChanged, and
            // it does so before the field is updated. Null or empty values are stored without
            // notification.
            if (!string.IsNullOrEmpty(value))
            {
                if (_value != value)
                {
                    if (this.ValueChanged != null)
                    {
                        this.ValueChanged(value);
                    }
                }
            }

            _value = value;

            this.UpdateUIOnValidation();
        }
    }

    /// <summary>
    /// This is a plain Action, not an EventCallback, so calling it does not re-render the parent by
    /// itself.
    /// </summary>
    [Parameter]
    public Action<string> ValueChanged { get; set; }

    [Parameter]
    public Action<Property> OnPropertySelect { get; set; }


    async Task ValueUpdated(ChangeEventArgs args)
    {
        // ValueHasChanged receives the selected item. The property named by the item's StringValue
        // then goes to OnPropertySelect, which receives null if no property matches.
        if (args.Value != null)
        {
            await this.ValueHasChanged.InvokeAsync(args.ItemData);

            var prop = this.BaseEntity.Properties.Property.FirstOrDefault(x => x.BaseEntityPropertyName == args.ItemData.StringValue);

            OnPropertySelect?.Invoke(prop);
        }
    }

    [CascadingParameter(Name = "EditContext")]
    public EditContext EditContext { get; set; }

    private void UpdateUIOnValidation()
    {
        // Any validation message in the EditContext counts, not only ones for this field. With
        // messages present and Value empty, a CssClass of "w-50" becomes "w-50 e-error".
        if (EditContext != null && EditContext.GetValidationMessages().Any() && string.IsNullOrEmpty(Value))
        {
            cssString = CssClass + " e-error";
        }
        else
        {
            cssString = CssClass;
        }
    }


    [Parameter]
    public bool Enabled { get; set; } = true;
}
