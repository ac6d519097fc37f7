/*
 * Shows a SQL script in a read-only, dark-themed Monaco editor. The construction options supply
 * the first text when the editor is created, and OnParametersSetAsync pushes later changes through
 * SetValue. shownScript remembers the last script seen, so an unchanged parameter doesn't reset
 * the editor.
 */
using System;
using System.Threading.Tasks;
using BlazorMonaco;
using BlazorMonaco.Editor;
using Microsoft.AspNetCore.Components;

namespace Pelvevan.Blazor.Editor.Components.General;

public class SqlViewer : PelvevanSolutionComponentBase
{
    private string editorId;

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<StandaloneCodeEditor>(0);
        __builder.AddComponentParameter(1, "Id", (object)editorId);
        __builder.AddComponentParameter(2, "CssClass", (object)"");
        // The options are built when the editor is created, so Script at that moment becomes its
        // first text.
        __builder.AddComponentParameter(3, "ConstructionOptions", (object)new Func<StandaloneCodeEditor, StandaloneEditorConstructionOptions>(CodeViewerConstructionOptions));
        __builder.AddComponentReferenceCapture(4, (__value) => {
            editor = (StandaloneCodeEditor)__value;
        });
        __builder.CloseComponent();
    }

    [Parameter]
    public string Script { get; set; }

    private StandaloneCodeEditor editor { get; set; }

    private string shownScript;

    protected override async Task OnParametersSetAsync()
    {
        await base.OnParametersSetAsync();
        // Before the reference exists the options supply the text; shownScript is updated either
        // way, so a null Script clears the editor.
        if (editor != null && Script != shownScript)
            await editor.SetValue(Script != null ? Script : "");
        shownScript = Script;
    }

    #region Monaco settings

    /// <summary>
    ///     Create custom monaco editor default settings.
    /// </summary>
    /// <param name="editor">
    ///     <see cref="Editor" />
    /// </param>
    /// <returns>
    ///     <see cref="BlazorMonaco.Editor.StandaloneEditorConstructionOptions" />
    /// </returns>
    private StandaloneEditorConstructionOptions CodeViewerConstructionOptions(StandaloneCodeEditor editor)
    {
        return new StandaloneEditorConstructionOptions
        {
            Language = "sql",
            GlyphMargin = true,
            Value = Script !=null?Script:"",
            AutoIndent = "true",
            Folding = false,
            Theme = "vs-dark",
            ReadOnly = true,
        };
    }

    #endregion
}
