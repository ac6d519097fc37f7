/*
 * Shows one Syncfusion editor picked by the DataType text and keeps the untyped Value parameter in
 * step with a typed copy of it. OnParametersSet converts Value into the backing field for the
 * current DataType and rebuilds the disabled and required attributes. BuildRenderTree then binds
 * the chosen editor to the matching typed property, whose setter writes each edit back into Value.
 * The parent hears of changes through OnUpdated, raised from typing, from the masked box and
 * switch callbacks, and from the date picker's Selected event. Validate checks Required against
 * Value and sets Invalid, which several editors render as the "invalid" CSS class.
 */
using Microsoft.AspNetCore.Components;
using Pelvevan.Blazor.ExtendedServices;
using Syncfusion.Blazor.Calendars;
using System;
using System.Collections.Generic;

namespace Pelvevan.Blazor.Editor.Components.General
{
    public class PelvevanBaseInput : PelvevanSolutionComponentBase
    {
        
        #region Protected Methods

        /// <summary>
        /// Each DataType branch opens one editor with its own block of sequence numbers, and the
        /// splatted AdditionalAttributes are added after the named parameters. The recognised
        /// types, after lower-casing, are int, int32, float, double, decimal, string, password,
        /// bool, date and datetime.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // DataType must be set before rendering, because a null DataType throws here. A type
            // with no matching case renders nothing.
            switch (DataType.ToLower())
            {
                case "int":
                case "int32":
                    // Both int spellings share a numeric box bound to IntValue. Its ValueChanged
                    // only sets IntValue, which boxes the int into Value. OnUpdated is raised from
                    // oninput, whose handler stores the event's raw value in Value, so until
                    // ValueChanged fires Value holds whatever object the input event carried
                    // rather than an int.
                    __builder.OpenComponent<Syncfusion.Blazor.Inputs.SfNumericTextBox<int>>(2);
                    __builder.AddComponentParameter(3, "Width", "100%");
                    __builder.AddComponentParameter(4, "Placeholder", appState.Translate(this.PlaceHolder));
                    __builder.AddComponentParameter(5, "CssClass", this.Invalid ? "invalid" : "");
                    __builder.AddComponentParameter(6, "oninput", (Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.ChangeEventArgs>)(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.ChangeEventArgs>((object)this, new System.Action<Microsoft.AspNetCore.Components.ChangeEventArgs>(this.OnInput))));
                    __builder.AddComponentParameter(7, "Value", (object)IntValue);
                    // The local copy is only handed to CreateInferredEventCallback so it can infer
                    // the int type of the callback; the same pattern repeats in the other typed
                    // branches.
                    int intValue = IntValue;
                    __builder.AddComponentParameter(8, "ValueChanged", (Microsoft.AspNetCore.Components.EventCallback<int>)(Microsoft.AspNetCore.Components.EventCallback.Factory.Create((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback((object)this, (Action<int>)(__value => IntValue = __value), intValue))));
                    // ValueExpression names IntValue as the bound field, which Blazor form
                    // validation uses to identify it.
                    __builder.AddComponentParameter(9, "ValueExpression", (System.Linq.Expressions.Expression<System.Func<int>>)(() => IntValue));
                    __builder.AddMultipleAttributes(55, AdditionalAttributes);
                    __builder.CloseComponent();
                    break;
                case "float":
                case "double":
                    // float and double share one box bound to DoubleValue; Format is passed
                    // through as given and the currency is fixed to EUR.
                    __builder.OpenComponent<Syncfusion.Blazor.Inputs.SfNumericTextBox<double>>(10);
                    __builder.AddComponentParameter(11, "Format", (object)Format);
                    __builder.AddComponentParameter(12, "Width", "100%");
                    __builder.AddComponentParameter(13, "Currency", (object)"EUR");
                    __builder.AddComponentParameter(14, "Placeholder", appState.Translate(this.PlaceHolder));
                    __builder.AddComponentParameter(15, "CssClass", this.Invalid ? "invalid" : "");
                    __builder.AddComponentParameter(16, "oninput", (Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.ChangeEventArgs>)(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.ChangeEventArgs>((object)this, new System.Action<Microsoft.AspNetCore.Components.ChangeEventArgs>(this.OnInput))));
                    __builder.AddComponentParameter(17, "Value", (object)DoubleValue);
                    double doubleValue = DoubleValue;
                    __builder.AddComponentParameter(18, "ValueChanged", (Microsoft.AspNetCore.Components.EventCallback<double>)(Microsoft.AspNetCore.Components.EventCallback.Factory.Create((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback((object)this, (Action<double>)(__value => DoubleValue = __value), doubleValue))));
                    __builder.AddComponentParameter(19, "ValueExpression", (System.Linq.Expressions.Expression<System.Func<double>>)(() => DoubleValue));
                    __builder.AddMultipleAttributes(56, AdditionalAttributes);
                    __builder.CloseComponent();
                    break;
                case "decimal":
                    // Same wiring as the double box but bound to DecimalValue, so a committed
                    // change leaves a boxed decimal in Value.
                    __builder.OpenComponent<Syncfusion.Blazor.Inputs.SfNumericTextBox<decimal>>(20);
                    __builder.AddComponentParameter(21, "Format", (object)Format);
                    __builder.AddComponentParameter(22, "Width", "100%");
                    __builder.AddComponentParameter(23, "Currency", (object)"EUR");
                    __builder.AddComponentParameter(24, "Placeholder", appState.Translate(this.PlaceHolder));
                    __builder.AddComponentParameter(25, "CssClass", this.Invalid ? "invalid" : "");
                    __builder.AddComponentParameter(26, "oninput", (Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.ChangeEventArgs>)(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.ChangeEventArgs>((object)this, new System.Action<Microsoft.AspNetCore.Components.ChangeEventArgs>(this.OnInput))));
                    __builder.AddComponentParameter(27, "Value", (object)DecimalValue);
                    decimal decimalValue = DecimalValue;
                    __builder.AddComponentParameter(28, "ValueChanged", (Microsoft.AspNetCore.Components.EventCallback<decimal>)(Microsoft.AspNetCore.Components.EventCallback.Factory.Create((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback((object)this, (Action<decimal>)(__value => DecimalValue = __value), decimalValue))));
                    __builder.AddComponentParameter(29, "ValueExpression", (System.Linq.Expressions.Expression<System.Func<decimal>>)(() => DecimalValue));
                    __builder.AddMultipleAttributes(57, AdditionalAttributes);
                    __builder.CloseComponent();
                    break;
                case "string":
                case "password":
                    //If Mask Specified then build editor as mask editor
                    if (Mask.Length > 0)
                    {
                        // With a mask, the masked box replaces the plain one and binds
                        // StringValue; it gets neither Multiline nor the password input type.
                        __builder.OpenComponent<Syncfusion.Blazor.Inputs.SfMaskedTextBox>(30);
                        __builder.AddComponentParameter(31, "Mask", (object)Mask);
                        __builder.AddComponentParameter(32, "Placeholder", appState.Translate(this.PlaceHolder));
                        __builder.AddComponentParameter(33, "CssClass", this.Invalid ? "invalid" : "");
                        __builder.AddComponentParameter(34, "Value", this.StringValue);
                        string stringValue = this.StringValue;
                        // The masked box has no oninput handler, so the parent is notified from
                        // ValueChanged.
                        __builder.AddComponentParameter(35, "ValueChanged", (Microsoft.AspNetCore.Components.EventCallback<string>)(Microsoft.AspNetCore.Components.EventCallback.Factory.CreateInferred((object)this, (Action<string>)(__value => { this.StringValue = __value; NotifyChange(); }), stringValue)));
                        __builder.AddComponentParameter(36, "ValueExpression", (System.Linq.Expressions.Expression<System.Func<string>>)(() => this.StringValue));
                        __builder.AddMultipleAttributes(58, AdditionalAttributes);
                        // Keying the component on Mask makes Blazor discard and recreate the
                        // masked box when Mask changes, instead of updating the existing one.
                        __builder.SetKey((object)this.Mask);
                        __builder.CloseComponent();
                    }
                    else
                    {
                        // password only switches the input Type; otherwise both spellings render
                        // the same box bound to StringValue. Here ValueChanged just sets
                        // StringValue, and OnUpdated comes from oninput.
                        __builder.OpenComponent<Syncfusion.Blazor.Inputs.SfTextBox>(37);
                        __builder.AddComponentParameter(38, "Multiline", this.MultiLine);
                        __builder.AddComponentParameter(54, "Type", DataType.ToLower() == "password" ? Syncfusion.Blazor.Inputs.InputType.Password : Syncfusion.Blazor.Inputs.InputType.Text);
                        __builder.AddComponentParameter(39, "Placeholder", appState.Translate(this.PlaceHolder));
                        __builder.AddComponentParameter(40, "CssClass", this.Invalid ? "invalid" : "");
                        __builder.AddComponentParameter(41, "oninput", (Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.ChangeEventArgs>)(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.ChangeEventArgs>((object)this, new System.Action<Microsoft.AspNetCore.Components.ChangeEventArgs>(this.OnInput))));
                        __builder.AddComponentParameter(42, "Value", this.StringValue);
                        string stringValue = this.StringValue;
                        __builder.AddComponentParameter(43, "ValueChanged", (Microsoft.AspNetCore.Components.EventCallback<string>)(Microsoft.AspNetCore.Components.EventCallback.Factory.CreateInferred((object)this, (Action<string>)(__value => this.StringValue = __value), stringValue)));
                        __builder.AddComponentParameter(44, "ValueExpression", (System.Linq.Expressions.Expression<System.Func<string>>)(() => this.StringValue));
                        __builder.AddMultipleAttributes(59, AdditionalAttributes);
                        __builder.CloseComponent();
                    }
                    break;
                case "bool":
                    __builder.OpenComponent<Syncfusion.Blazor.Buttons.SfSwitch<bool>>(0);
                    // Checked follows Value, and a change is written back to Value and reported.
                    __builder.AddComponentParameter(1, "Checked", Value is bool checkedBool ? checkedBool : bool.TryParse(Value?.ToString(), out var parsedBool) && parsedBool);
                    // The switch is not bound to a typed property; its callback writes the bool
                    // straight into Value before notifying.
                    __builder.AddComponentParameter(2, "CheckedChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>((object)this, (Action<bool>)(__value => { Value = __value; NotifyChange(); })));
                    __builder.AddMultipleAttributes(60, AdditionalAttributes);
                    __builder.CloseComponent();
                    break;
                case "datetime":
                case "date":
                    // date and datetime both use the date-time picker bound to DateTimeValue. Its
                    // ValueChanged only updates DateTimeValue, so OnUpdated fires from Selected
                    // with the picked value rather than from Value.
                    __builder.OpenComponent<Syncfusion.Blazor.Calendars.SfDateTimePicker<DateTime?>>(45);
                    __builder.AddComponentParameter(46, "Placeholder", appState.Translate(this.PlaceHolder));
                    __builder.AddComponentParameter(47, "Value", (object)DateTimeValue);
                    System.Nullable<DateTime> dateTimeValue = DateTimeValue;
                    __builder.AddComponentParameter(48, "ValueChanged", (Microsoft.AspNetCore.Components.EventCallback<DateTime?>)(Microsoft.AspNetCore.Components.EventCallback.Factory.Create((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback((object)this, (Action<DateTime?>)(__value => DateTimeValue = __value), dateTimeValue))));
                    __builder.AddComponentParameter(49, "ValueExpression", (System.Linq.Expressions.Expression<System.Func<DateTime?>>)(() => DateTimeValue));
                    __builder.AddMultipleAttributes(61, AdditionalAttributes);
                    // The events child component is how the picker exposes its Selected event;
                    // nothing else is placed inside the picker.
                    __builder.AddAttribute(50, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                        __builder2.OpenComponent<Syncfusion.Blazor.Calendars.DateTimePickerEvents<DateTime?>>(51);
                        __builder2.AddComponentParameter(52, "Selected", (Microsoft.AspNetCore.Components.EventCallback<Syncfusion.Blazor.Calendars.SelectedEventArgs<DateTime?>>)(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Syncfusion.Blazor.Calendars.SelectedEventArgs<DateTime?>>((object)this, (x) => this.OnUpdated.InvokeAsync((object)x.Value))));
                        __builder2.CloseComponent();
                    }));
                    // The captured instance is what OpenDateTimePicker uses to open the popup.
                    __builder.AddComponentReferenceCapture(53, (__value) => {
                        DateTimePickerObj = (SfDateTimePicker<DateTime?>)__value;
                    });
                    __builder.CloseComponent();
                    break;
            }
        }
        
        #endregion Protected Methods

        #region Public Properties

        /// <summary>
        /// Supplies Translate, which is applied to PlaceHolder for every editor except the switch.
        /// </summary>
        [Inject] IAppState appState { get; set; }

        /// <summary>
        /// This is the string value
        /// </summary>
        public string StringValue
        {
            get
            {
                return stringValue;
            }
            // OnParametersSet fills the backing fields directly instead of going through these
            // setters, so reading a parameter doesn't rewrite Value, while each edit made through
            // a setter does.
            set
            {
                stringValue = value;
                // Every typed setter also writes Value, so Value always mirrors the last editor
                // change.
                this.Value = stringValue;
            }
        }

        /// <summary>
        /// This is the int value
        /// </summary>
        public int IntValue
        {
            get
            {
                return intValue;
            }
            // Value becomes a boxed int, replacing whatever string or number the parent passed.
            set
            {
                intValue = value;
                this.Value = intValue;
            }
        }

        /// <summary>
        /// This is the double value
        /// </summary>
        public double DoubleValue
        {
            get
            {
                return doubleValue;
            }
            set
            {
                doubleValue = value;
                this.Value = doubleValue;
            }
        }

        /// <summary>
        /// This is the decimal value
        /// </summary>
        public decimal DecimalValue
        {
            get
            {
                return decimalValue;
            }
            set
            {
                decimalValue = value;
                this.Value = decimalValue;
            }
        }

        /// <summary>
        /// This is the datetime value
        /// </summary>
        public DateTime? DateTimeValue
        {
            get
            {
                return dateTimeValue;
            }
            // Clearing the picker sets both DateTimeValue and Value to null.
            set
            {
                dateTimeValue = value;
                this.Value = dateTimeValue;
            }
        }

        /// <summary>
        /// A non-empty mask turns the string and password editors into a masked box; a null Mask
        /// throws in BuildRenderTree on Mask.Length.
        /// </summary>
        [Parameter]
        public string Mask { get; set; } = "";

        /// <summary>
        /// Read only by the unmasked text box.
        /// </summary>
        [Parameter]
        public bool MultiLine { get; set; } = false;

        [Parameter]
        public string PlaceHolder { get; set; }

        /// <summary>
        /// This Field is a generic container for all datatypes
        /// </summary>
        [Parameter]
        public object Value
        {
            get
            {
                return value;
            }
            set
            {
                // The != operator on object compares references, so a freshly boxed number always
                // counts as new; the check only skips reassigning the very same instance.
                if (this.value != value)
                {
                    this.value = value;
                }
            }
        }

        /// <summary>
        /// The object passed depends on the path: the input event's raw value while typing, a
        /// string from the masked box, a bool from the switch and the selected DateTime? from the
        /// picker.
        /// </summary>
        [Parameter]
        public EventCallback<object> OnUpdated { get; set; }

        [Parameter]
        public bool EditMode { get; set; }

        /// <summary>
        /// Notify the parent that the value of the input has changed.
        /// </summary>
        private void NotifyChange()
        {
            // The returned task is not awaited, so NotifyChange returns before an asynchronous
            // parent handler finishes.
            OnUpdated.InvokeAsync(this.Value).ConfigureAwait(false);
        }

        /// <summary>
        /// Stores the raw event value without converting it to DataType; the typed property is only
        /// updated when the editor's own ValueChanged fires.
        /// </summary>
        private void OnInput(ChangeEventArgs arg)
        {
            Value = arg.Value;
            NotifyChange();
        }

        /// <summary>
        /// Takes effect as a disabled attribute on the next OnParametersSet.
        /// </summary>
        [Parameter]
        public bool Disable { get; set; }

        /// <summary>
        /// Not a parameter; it only names the field in the Required message, which reads "Field is
        /// Required!" unless FieldName is set in code.
        /// </summary>
        public string FieldName { get; set; } = "Field";

        [Parameter]
        public string DataType { get; set; }

        /// <summary>
        /// This property specifies if we display a label/value as a textbox or as a label as part of a table
        /// </summary>
        [Parameter]
        public bool CompactView { get; set; }

        /// <summary>
        /// Rebuilt on every OnParametersSet and splatted onto whichever editor renders.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, object> AdditionalAttributes { get; set; }

        [Parameter]
        public bool Required { get; set; }
        
        /// <summary>
        /// Html css style
        /// </summary>
        public string Style { get; set; } = "form-control";

        /// <summary>
        /// Read only by the double and decimal boxes.
        /// </summary>
        [Parameter] public string Format { get; set; }
        [Parameter] public string CssStyle { get; set; }

        #endregion Public Properties

        public PelvevanBaseInput()
        {
        }
        /// <summary>
        /// Set only by Validate and read into CssClass for the numeric, masked and plain text
        /// boxes; the switch and the picker don't show it.
        /// </summary>
        private bool Invalid { get; set; }
        private string ValidationError { get; set; }

        #region Protected Methods

        protected override void OnParametersSet()
        {
            // A new dictionary each time stops Add from failing on a key left from an earlier pass
            // and drops attributes whose flag was cleared. With Disable and Required both true it
            // ends as disabled=true and required="required".
            AdditionalAttributes = new Dictionary<string, object>();
            if (Disable)
            {
                AdditionalAttributes.Add("disabled", true);
            }

            switch (DataType.ToLower())
            {
                case "int":
                case "int32":
                    //If no value use default value 0
                    if (Value == null || Value.ToString() == "")
                    {
                        intValue = 0;
                    }
                    else
                    {
                        // Convert rounds a double or decimal Value to even, so 4.5 gives 4 and 5.5
                        // gives 6. A string must parse as an integer, so "42" works but "4.5" or
                        // "abc" throws.
                        intValue = Convert.ToInt32(Value);
                    }
                    break;
                case "float":
                case "double":
                    doubleValue = 0.0;
                    //If no value use default value 0
                    if (Value == null || Value.ToString() == "")
                    {
                        doubleValue = 0.0;
                    }
                    else
                    {
                        // A string Value is parsed with the current culture, so how "1,5" is read
                        // depends on it.
                        doubleValue = Convert.ToDouble(Value);
                    }
                    break;
                case "decimal":
                    //If no value use default value 0
                    if (Value == null || Value.ToString() == "")
                    {
                        decimalValue = 0;
                    }
                    else
                    {
                        // As in the int and double branches, a non-numeric string throws here.
                        decimalValue = Convert.ToDecimal(Value);
                    }
                    break;
                case "string":
                case "password":
                    // A null Value leaves stringValue as it was, so the box keeps the previous
                    // text instead of clearing.
                    if (Value != null)
                    {
                        stringValue = Value.ToString();
                    }
                    break;
                case "datetime":
                case "date":
                    //If no value use default value NULL
                    if (Value == null || Value.ToString() == "")
                    {
                        dateTimeValue = null;
                        // The backing field is written directly, which clears Value.
                        value = null;
                    }
                    else
                    {
                        // A string is parsed with the current culture. Unlike the other branches,
                        // Value is then replaced by the converted DateTime?, so text passed by the
                        // parent becomes a typed date.
                        dateTimeValue = Convert.ToDateTime(Value);
                        value = dateTimeValue;
                    }
                    break;
            }
            if(Required)
            {             
                // Added after the type switch, so it is present even for types that render
                // nothing.
                AdditionalAttributes.Add("required", "required");
            }
        }

        /// <summary>
        /// A null Value or an empty string fails. 0 counts as filled.
        /// </summary>
        public bool Validate()
        {
            bool validated = true;
            // Without Required the result is true and any earlier Invalid state is cleared.
            if(Required)
            {
                if (Value == null || Value.ToString() == "")
                {
                    validated = false;
                    ValidationError = $"{FieldName} is Required!";
                }
            }
            // Invalid only changes the CssClass on the next render; Validate does not request one.
            Invalid = !validated;
            return validated;
        }

        #endregion Protected Methods

        #region Private Fields

        /// <summary>
        /// Backing stores for the typed properties; only the one that matches DataType is kept
        /// current.
        /// </summary>
        private string stringValue = null;
        private int intValue = 0;
        private double doubleValue = 0;
        private decimal decimalValue = 0;
        private DateTime? dateTimeValue = null;
        private object value = null;

        #endregion Private Fields

        private async void OpenDatePicker()
        {
            if (DatePickerObj != null)
            {
                await DatePickerObj.ShowPopupAsync(null);
            }
        }

        /// <summary>
        /// Does nothing until the date-time picker has rendered and its reference has been
        /// captured.
        /// </summary>
        private async void OpenDateTimePicker()
        {
            if (DateTimePickerObj != null)
            {
                await DateTimePickerObj.ShowPopupAsync(null);
            }
        }
        SfDatePicker<DateTime?>? DatePickerObj;
        SfDateTimePicker<DateTime?>? DateTimePickerObj;
    }
}
