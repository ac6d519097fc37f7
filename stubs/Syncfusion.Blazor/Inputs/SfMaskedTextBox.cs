// Stand-in for Syncfusion Blazor's SfMaskedTextBox (Syncfusion.Blazor.Inputs), made for this
// project: a plain <input> that fits the typed text to Mask and binds the result both ways.
// Mask characters: 0 digit, 9 digit or space, # digit/space/sign, L letter, ? letter or space,
// A letter or digit, a letter/digit/space, & and C any character, \ escapes; others are literals.
using System.Linq.Expressions;
using System.Text;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Syncfusion.Blazor.Inputs;

/// <summary>
/// Unlike Syncfusion's SfMaskedTextBox, which masks each keystroke and shows the prompt characters
/// in the input itself, this stub fits the text to the mask only when the change event fires, and
/// the prompt appears only as placeholder and tooltip.
/// </summary>
public class SfMaskedTextBox : ComponentBase
{
    [Parameter] public string Mask { get; set; }
    [Parameter] public string Value { get; set; }
    [Parameter] public EventCallback<string> ValueChanged { get; set; }
    [Parameter] public Expression<Func<string>> ValueExpression { get; set; }
    [Parameter] public string Placeholder { get; set; }
    [Parameter] public string CssClass { get; set; }
    [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> HtmlAttributes { get; set; }

    private bool initialized;
    private string lastParameter, text, current;

    protected override void OnParametersSet()
    {
        if (!initialized || Value != lastParameter)
        {
            initialized = true;
            lastParameter = Value;
            text = Apply(Value);
            current = Value;
        }
    }

    /// <summary>
    /// Syncfusion also reads &gt; and &lt; as case-conversion mask characters; here they, like any
    /// character not listed, are treated as literals.
    /// </summary>
    private static bool Fits(char maskChar, char c) => maskChar switch
    {
        '0' => char.IsDigit(c),
        '9' => char.IsDigit(c) || c == ' ',
        '#' => char.IsDigit(c) || c == ' ' || c == '+' || c == '-',
        'L' => char.IsLetter(c),
        '?' => char.IsLetter(c) || c == ' ',
        'A' => char.IsLetterOrDigit(c),
        'a' => char.IsLetterOrDigit(c) || c == ' ',
        '&' or 'C' => true,
        _ => false
    };

    private static bool IsEditable(char maskChar) => "09#L?Aa&C".IndexOf(maskChar) >= 0;

    /// <summary>The input fitted to the mask: literals inserted, characters that do not fit dropped.</summary>
    private string Apply(string input)
    {
        input ??= "";
        if (string.IsNullOrEmpty(Mask)) return input;
        var result = new StringBuilder();
        int i = 0;
        for (int m = 0; m < Mask.Length && i < input.Length; m++)
        {
            var maskChar = Mask[m];
            if (maskChar == '\\' && m + 1 < Mask.Length) maskChar = Mask[++m];
            else if (IsEditable(maskChar))
            {
                while (i < input.Length && !Fits(maskChar, input[i])) i++;
                if (i < input.Length) result.Append(input[i++]);
                continue;
            }
            result.Append(maskChar);
            if (input[i] == maskChar) i++;
        }
        return result.ToString();
    }

    /// <summary>The mask with a prompt character in every editable position, shown when empty.</summary>
    private string Prompt()
    {
        if (string.IsNullOrEmpty(Mask)) return null;
        var prompt = new StringBuilder();
        for (int m = 0; m < Mask.Length; m++)
        {
            if (Mask[m] == '\\' && m + 1 < Mask.Length) prompt.Append(Mask[++m]);
            else prompt.Append(IsEditable(Mask[m]) ? '_' : Mask[m]);
        }
        return prompt.ToString();
    }

    private async Task HandleChange(ChangeEventArgs e)
    {
        text = Apply(e.Value?.ToString());
        if (text != current)
        {
            current = text;
            await ValueChanged.InvokeAsync(text);
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "span");
        builder.AddAttribute(1, "class", StandInSupport.Classes("e-input-group e-control-wrapper e-mask", CssClass));
        builder.OpenElement(2, "input");
        builder.AddMultipleAttributes(9, HtmlAttributes);
        builder.AddAttribute(3, "class", "e-control e-maskedtextbox e-lib e-input");
        builder.AddAttribute(4, "type", "text");
        builder.AddAttribute(5, "placeholder", string.IsNullOrEmpty(Placeholder) ? Prompt() : Placeholder);
        builder.AddAttribute(6, "title", Prompt());
        builder.AddAttribute(7, "value", text);
        builder.AddAttribute(8, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, HandleChange));
        builder.CloseElement();
        builder.CloseElement();
    }
}
