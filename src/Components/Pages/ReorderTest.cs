/*
 * Renders a table of games whose rows can be reordered by drag and drop, with the list order as
 * the displayed order. Row drag events record which row is being dragged (currentIndex) and which
 * row the pointer is over (dragOverIndex). While a drag is active, a thin drop-zone row follows
 * every row except the dragged one. A drop on a row or zone removes the dragged game from the list
 * and reinserts it at the target's index, and the next render shows the new order.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Pelvevan.Blazor.Editor.Components.Shared;
using Pelvevan.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelvevan.Blazor.Editor.Components.Pages
{
    [Layout(typeof(EditorMainLayout))]
    [Route("/testOrder")]

    public class ReorderTest : PelvevanSolutionComponentBase
    {
        /// <summary>
        /// Display record for one row; ToString returns Text, so a game prints as its name.
        /// </summary>
        public class Game
        {
            public string ID { get; set; }
            public string Text { get; set; }
            public override string ToString() => Text;
        }

        /// <summary>
        /// The list order is the on-screen order, and each ID serves both as the lookup key in
        /// GetIndex and as the render key for its row.
        /// </summary>
        List<Game> Games = new List<Game>
    {
        new Game { ID="Game1", Text="American Football" },
        new Game { ID="Game2", Text="Badminton" },
        new Game { ID="Game3", Text="Basketball" },
        new Game { ID="Game4", Text="Cricket" },
        new Game { ID="Game5", Text="Football" },
        new Game { ID="Game6", Text="Golf" },
        new Game { ID="Game7", Text="Hockey" },
        new Game { ID="Game8", Text="Rugby" },
        new Game { ID="Game9", Text="Snooker" },
        new Game { ID="Game10", Text="Tennis" }
    };

        /// <summary>
        /// Index of the row last dragged over; the drop zone after that row gets the "over" class.
        /// Starts at 0.
        /// </summary>
        private int dragOverIndex;
        /// <summary>
        /// Index of the dragged game, also read while rendering, so it must stay within Games'
        /// bounds.
        /// </summary>
        private int currentIndex;
        private bool dragStarted;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "table");
            builder.AddAttribute(1, "class", "table");
            // Browsers refuse drops unless dragover is cancelled, so this inline script handler
            // allows drops anywhere in the table.
            builder.AddAttribute(2, "ondragover", "event.preventDefault();");
            builder.OpenElement(4, "tbody");
            foreach (var item in Games)
            {
                builder.OpenElement(6, "tr");
                builder.AddAttribute(7, "draggable", "true");
                builder.AddAttribute(8, "class", RowClass(item));
                builder.AddAttribute(9, "tabindex", "1");
                builder.AddAttribute(10, "ondrop", EventCallback.Factory.Create<DragEventArgs>(this, () => Drop(item)));
                builder.AddAttribute(11, "ondragover", EventCallback.Factory.Create<DragEventArgs>(this, () => DragOver(item)));
                // ondrag fires repeatedly during a drag, so StartDrag runs many times and keeps
                // re-setting the same state.
                builder.AddAttribute(12, "ondrag", EventCallback.Factory.Create<DragEventArgs>(this, () => StartDrag(item)));
                builder.AddAttribute(13, "ondragend", EventCallback.Factory.Create<DragEventArgs>(this, () => { dragStarted = false; }));
                // Keying rows by ID lets the renderer move existing row elements when the list is
                // reordered, rather than rewriting their contents.
                builder.SetKey(item.ID);
                builder.OpenElement(15, "td");
                builder.AddContent(17, item.ID);
                builder.CloseElement();
                builder.OpenElement(19, "td");
                builder.AddAttribute(20, "draggable", "false");
                builder.AddContent(22, item.Text);
                builder.CloseElement();
                builder.CloseElement();
                if (dragStarted && item != Games[currentIndex])
                {
                    builder.OpenElement(23, "tr");
                    // Maps a zone to the item whose index the dragged game should take, since
                    // removal shifts later items. With currentIndex 3, the zone after index 1
                    // drops on Games[2], giving index 2. The zone after index 5 drops on Games[5],
                    // so after removal the game lands at index 5, just below that row.
                    builder.AddAttribute(24, "ondrop", EventCallback.Factory.Create<DragEventArgs>(this, () => Drop(GetIndex(item) < currentIndex ? Games[GetIndex(item) + 1] : item)));
                    builder.AddAttribute(25, "class", "drag-zone " + (item == Games[dragOverIndex] ? "over" : ""));
                    builder.AddMarkupContent(27, "<td class=\"p-0\" colspan=\"10\"></td>");
                    builder.CloseElement();
                }
            }
            builder.CloseElement();
            builder.CloseElement();
        }
        
        private void DragOver(Game game)
        {
            dragOverIndex = GetIndex(game);
        }

        private void StartDrag(Game item)
        {
            dragStarted = true;
            InvokeAsync(StateHasChanged);
            // GetIndex returns -1 when no game has this ID.
            currentIndex = GetIndex(item);
            Console.WriteLine($"DragStart for {item.ID} index {currentIndex}");
        }

        private string RowClass(Game item)
        {
            if (!dragStarted)
            {
                return "";
            }
            else if (item == Games[currentIndex])
            {
                return "dragged-row";
            }
            return "";
        }
        private void ClickItem(Game item)
        {
            currentIndex = GetIndex(item);
        }

        private int GetIndex(Game item)
        {
            // Matches by ID, so with duplicate IDs the first match wins.
            return Games.FindIndex(a => a.ID == item.ID);
        }

        private void Drop(Game item)
        {

            if (item is not null)
            {
                Console.WriteLine($"Drop item {item.Text} ({item.ID})");

                var index = GetIndex(item);
                Console.WriteLine($"Drop index is {index}, move from {currentIndex}");

                var dragItem = Games[currentIndex];
                Games.RemoveAt(currentIndex);
                Games.Insert(index, dragItem);
                // Follows the moved game so it stays highlighted as the dragged row.
                currentIndex = index;
                StateHasChanged();
            }
            else
            {
                Console.WriteLine("Drop - null");
            }
        }

        /// <summary>
        /// Writes each game to the console with its current position, e.g. "0: Game1 = American
        /// Football".
        /// </summary>
        private void ReportList()
        {
            int n = 0;
            foreach (var g in Games)
            {
                Console.WriteLine($"{n++}: {g.ID} = {g.Text}");
            }
        }
    }
}
