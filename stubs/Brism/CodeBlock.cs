// Stand-in for Brism's CodeBlock, made for this project (no registry serves Brism here).
// Shows the code as plain text in <pre><code>, optionally with line numbers; no highlighting.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Brism;

/// <summary>
/// With line numbers on, each line gets a number span padded to the widest number, so twelve lines
/// are numbered " 1" to "12".
/// </summary>
public class CodeBlock : ComponentBase
{
    [Parameter] public CodeLanguage Language { get; set; }
    [Parameter] public string Code { get; set; }
    [Parameter] public bool EnableLineNumbers { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        var languageClass = "language-" + Language.ToString().ToLowerInvariant();
        builder.OpenElement(0, "pre");
        builder.AddAttribute(1, "class", EnableLineNumbers ? languageClass + " line-numbers" : languageClass);
        builder.OpenElement(2, "code");
        builder.AddAttribute(3, "class", languageClass);
        if (EnableLineNumbers)
        {
            var lines = (Code ?? string.Empty).Replace("\r\n", "\n").Split('\n');
            var width = lines.Length.ToString().Length;
            for (int i = 0; i < lines.Length; i++)
            {
                builder.OpenElement(4, "span");
                builder.AddAttribute(5, "class", "line-number");
                builder.AddAttribute(6, "style", "user-select:none;opacity:.6;padding-right:1em");
                builder.AddContent(7, (i + 1).ToString().PadLeft(width));
                builder.CloseElement();
                builder.AddContent(8, i < lines.Length - 1 ? lines[i] + "\n" : lines[i]);
            }
        }
        else
        {
            builder.AddContent(9, Code);
        }
        builder.CloseElement();
        builder.CloseElement();
    }
}
