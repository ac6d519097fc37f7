/*
 * Shows a data type picker for a property, with choices narrowed by the property's database column
 * type unless a caller passes its own DataTypeList. Rendering is gated: ShouldRender returns a
 * flag that the parameter setters, a changed column type and revalidation events raise, and that
 * reading Enabled or Value lowers. OnParametersSet tracks one Property at a time and moves the
 * revalidation handlers from the old instance to the new one, and Dispose removes them. Selecting
 * an item raises OnDataTypeChange and then the app state's data type change notice.
 */
using Blazored.Modal;
using Microsoft.AspNetCore.Components;
using Pelvevan.Application;
using Pelvevan.Blazor.Editor.Services;
using Pelvevan.Models.EditModel;
using Pelvevan.Models.ViewModels;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using ChangeEventArgs = Syncfusion.Blazor.DropDowns.ChangeEventArgs<string, Pelvevan.Models.ViewModels.PelvevanComboBoxModel>;
using Pelvevan.Blazor.Editor.Data;

namespace Pelvevan.Blazor.Editor.Components.General.Dropdowns;

public partial class DatatypeDropDownlist : IDisposable
{
    private string value;
    private bool enabled = true;
    /// <summary>
    /// Column data type seen on the last parameter pass; a different type on a later pass marks the
    /// component for re-render.
    /// </summary>
    private string sourceType;
    /// <summary>
    /// Property whose RevalidateRequested events, and those of its Input, currently point at
    /// RefreshRequest; it is kept apart from Property so the old instance can still be unsubscribed
    /// after the parameter changes.
    /// </summary>
    private Property subscribedProperty;


    /// <summary>
    /// Render gate read by ShouldRender; set when Enabled or Value actually changes, the column
    /// type changes or revalidation is requested, and cleared whenever either getter is read.
    /// </summary>
    private bool shouldRerender = false;

    [Inject]
    private IDataTypeService dataTypeService { get; set; } = null!;
    [Inject] private IEditorAppState appState { get; set; } = null!;

    [Parameter]
    public string Title { get; set; }

    [Parameter]
    public bool Enabled
    {
        get
        {
            shouldRerender = false;
            return enabled;
        }
        set
        {
            if (enabled != value)
                shouldRerender = true;
            enabled = value;
        }
    }

    [Parameter]
    public Property Property { get; set; }

    [Parameter]
    public string Value
    {
        get
        {
            shouldRerender = false;
            return value;
        }
        set
        {
            // A null assignment is stored without notifying ValueChanged or flagging a render.
            if (value is not null)
            {

                if (this.value != value)
                {
                    // ValueChanged runs synchronously before the field is updated, so a handler
                    // that reads Value still sees the old value.
                    ValueChanged?.Invoke(value);
                    shouldRerender = true;
                }
            }

            this.value = value;
        }
    }

    [Parameter]
    public Action<string> ValueChanged { get; set; }

    [Parameter]
    public EventCallback<string> OnDataTypeChange { get; set; }

    [Parameter]
    public List<PelvevanComboBoxModel> DataTypeList { get; set; }

    protected override void OnParametersSet()
    {
        if (!ReferenceEquals(subscribedProperty, Property))
        {
            // Subscribes only when the Property instance changes, releasing the previous one.
            if (subscribedProperty != null)
            {
                subscribedProperty.RevalidateRequested -= RefreshRequest;
                subscribedProperty.Input.RevalidateRequested -= RefreshRequest;
            }
            subscribedProperty = Property;
            if (Property != null)
            {
                Property.RevalidateRequested += RefreshRequest;
                Property.Input.RevalidateRequested += RefreshRequest;
            }
        }


        // A null Property takes this branch on every pass, so each parameter set re-renders while
        // no Property is bound.
        if (Property is null || sourceType != Property?.DbColumnInfo.DATA_TYPE)
        {

            sourceType = Property?.DbColumnInfo.DATA_TYPE;
            if (Property?.DbColumnInfo?.DATA_TYPE == "tinyint")
            {
                sourceType = Property.DbColumnInfo.DATA_TYPE;
            }

            shouldRerender = true;
        }

    }

    /// <summary>
    /// Returning false suppresses re-renders until a flagged change occurs.
    /// </summary>
    protected override bool ShouldRender()
    {
        return shouldRerender;
    }

    /// <summary>
    /// Builds the dropdown items. With no DataTypeList, all known types are filtered by the
    /// lowercased column type. For example, a BIT column maps to Boolean and String, and only
    /// entries whose Text matches one of those, ignoring case, are kept. An empty or unrecognised
    /// column type yields the full list.
    /// </summary>
    private List<PelvevanComboBoxModel> GetDropdownSource()
    {
        List<PelvevanComboBoxModel> list = new();
        if (DataTypeList == null)
        {
            var all = PelvevanComboBoxModel.GetListOfTypes().ToList();

            var dbType = Property?.DbColumnInfo?.DATA_TYPE?.ToLowerInvariant();

            if (string.IsNullOrEmpty(dbType))
            {
                // No constraints, or unknown type: show everything
                list = all;
            }
            else
            {
                // 2) Map DB_DataType → allowed typeName strings
                string[]? allowedTypeNames = dbType switch
                {
                    // integral bits
                    "tinyint" => new[] { "Boolean", "String", "Integer" },
                    "bit" => new[] { "Boolean", "String" },
                    "int" or "smallint" or "bigint" => new[] { "Integer", "String" },

                    // decimals
                    "decimal" or "numeric" or "money" or "smallmoney" => new[] { "Float", "String" },
                    "float" or "real" => new[] { "Float", "String" },

                    // date/time all over the place
                    "datetime" or "datetime2" or "smalldatetime" or "timestamp" => new[] { "Datetime", "String" },
                    "date" => new[] { "Date", "String" },
                    "time" => new[] { "Time", "String" },
                    "uniqueidentifier" => new[] { "uniqueidentifier", "String" },

                    // strings
                    "nchar" or "char" or "nvarchar" or "varchar" or "text" or "ntext" => new[] { "String" },

                    // binary or blob
                    "image" or "varbinary" or "binary" or "blob" or "oledbimage" => new[] { "BLOB" },

                    // anything we don’t recognise => give full list
                    _ => null
                };

                if (allowedTypeNames == null)
                {
                    list = all;
                }
                else
                {
                    // 3) Filter for only those typeName’s that show up in the allowed set
                    var allowedSet = new HashSet<string>(allowedTypeNames, StringComparer.OrdinalIgnoreCase);
                    list = all
                        .Where(c => allowedSet.Contains(c.Text))
                        .ToList();
                }
            }
        }
        else
        {
            list = DataTypeList;
        }

        // Membership is checked on StringValue, while the filter above uses Text. If Value is
        // empty or not among the items, it is reset to the first item, which raises ValueChanged
        // and flags a render. An empty list makes First throw, so at least one item must remain.
        if (string.IsNullOrEmpty(Value) || !list.Any(x => x.StringValue == Value))
        {
            Value = list.First().StringValue;
        }

        return list;
    }

    private void HandleChange(ChangeEventArgs args)
    {

        // The callback's task is not awaited, so the app state notice can run before the parent's
        // handler finishes.
        OnDataTypeChange.InvokeAsync(args.Value);
        appState.InvokeDataTypeChanged();
    }

    /// <summary>
    /// Returns the error class only when validation reports an Invalid result in one of two cases:
    /// a tinyint column not treated as boolean, or a char or nchar column whose input allows more
    /// than one character (for example MaxLength 5). Any other invalid result gives an empty class.
    /// </summary>
    private string GetDataTypeDropDownCssClass()
    {
        if (Property != null)
        {
            var validation = dataTypeService.DataTypeValidation(Property, Solution);

            if (validation.StartsWith("Invalid"))
            {
                if (Property.DbColumnInfo.DATA_TYPE == "tinyint" && !Property.TreatAsBoolean)
                {
                    return "e-error";
                }
                else if ((Property.DbColumnInfo.DATA_TYPE == "nchar" || Property.DbColumnInfo.DATA_TYPE == "char") && Property.Input.MaxLength > 1)
                {

                    return "e-error";
                }
            }
        }
        return "";
    }

    private void RefreshRequest()
    {
        // Revalidation events are handled on the component's dispatcher. The flag must be raised
        // first, or ShouldRender would drop the StateHasChanged request.
        InvokeAsync(() =>
        {
            shouldRerender = true;
            StateHasChanged();
        });
    }

    void IDisposable.Dispose()
    {
        // Detaching both handlers stops the Property from holding and calling a disposed
        // component.
        if (subscribedProperty != null)
        {
            subscribedProperty.RevalidateRequested -= RefreshRequest;
            subscribedProperty.Input.RevalidateRequested -= RefreshRequest;
            subscribedProperty = null;
        }
    }
}
