/*
 * Extension that inserts text at the editor's current selection, replacing any selected text, and
 * leaves the cursor at the selection's start.
 */
using BlazorMonaco.Editor;

namespace Pelvevan.Blazor.Editor.Data
{
    public static class MonacoExtensions
    {
        public static async Task InsertText(this StandaloneCodeEditor editor, string text)
        {

            try
            {
                var selection = await editor.GetSelection();
                var model = await editor.GetModel();
                // The range is taken before the selection object is changed below, so it spans the
                // whole original selection; a selection from 3:5 to 3:9 has its four characters
                // replaced by the text.
                var range = new BlazorMonaco.Range(selection.StartLineNumber, selection.StartColumn,
                    selection.EndLineNumber, selection.EndColumn);
                // Collapsing the selection to its start produces the cursor state passed to
                // ExecuteEdits, so in that example the cursor ends at 3:5.
                selection.PositionLineNumber = selection.SelectionStartLineNumber = selection.EndLineNumber =
                    selection.StartLineNumber;
                selection.PositionColumn = selection.SelectionStartColumn = selection.EndColumn = selection.StartColumn;

                // Any exception from the editor calls is swallowed, and the text is then not
                // inserted, with no notice.
                await editor.ExecuteEdits("my-source", [
                    new IdentifiedSingleEditOperation
                    {
                        Range = range,
                        Text = text
                    }
                ], [ selection ]);
            }
            catch (Exception)
            {
            }
        }
    }
}
