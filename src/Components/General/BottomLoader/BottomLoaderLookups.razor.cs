/*
 * Shows a green progress bar and a "Lookups Loading n of m" caption while the injected
 * ILookupEditService is loading. Subscribing in OnInitialized and unsubscribing in Dispose bound
 * the time events can reach the component. Each event writes the fields that BuildRenderTree
 * reads, then queues a re-render. Before any progress event arrives, and after completion, nothing
 * is drawn.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Services.EditorServices;
using System;

namespace Pelvevan.Blazor.Editor.Components.General.BottomLoader;

public class BottomLoaderLookups : PelvevanSolutionComponentBase, IDisposable
{
    [Inject]
    private ILookupEditService lookupEs { get; set; }

    private string width = "0%";
    private string totalString;
    private string doneString;

    private bool isloading;

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        if (isloading)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "bottom-loader-bar");
            __builder.OpenElement(2, "div");
            __builder.AddAttribute(3, "class", "bottom-loader-progress");
            __builder.AddAttribute(4, "style", "width:" + width + "; background-color:green");
            __builder.CloseElement();
            __builder.AddMarkupContent(5, "\n        ");
            __builder.OpenElement(6, "div");
            __builder.AddAttribute(7, "class", "bottom-loader-text");
            __builder.AddMarkupContent(8, "\n            Lookups Loading ");
            __builder.AddContent(9, doneString);
            __builder.AddContent(10, " of ");
            __builder.AddContent(11, totalString);
            __builder.CloseElement();
            __builder.CloseElement();
        }
    }

    protected override void OnInitialized()
    {
        lookupEs.OnLoadProgress += OnLoadProgress;
        lookupEs.OnLoadComplete += OnLoadComplete;

        base.OnInitialized();
    }

    //Update Progress Bar and Text as items are loaded
    private void OnLoadProgress(int total, int complete)
    {
        // Equal counts, 0 of 0 included, switch the bar off on the next render.
        isloading = total != complete;

        // Example: 9 of 12 gives 900 / 12 = 75, so the width is "75%".
        int p = (int)System.Math.Round((double)(100 * complete) / (double)total);
        totalString = total.ToString();
        doneString = complete.ToString();
        width = p.ToString() + "%";

        // InvokeAsync schedules the re-render on the renderer's context.
        InvokeAsync(StateHasChanged);
    }

    //Hide Bottom Loader once load is complete
    private void OnLoadComplete()
    {
        isloading = false;
        InvokeAsync(StateHasChanged);
    }

    public void Dispose()
    {
        // Both handlers are removed so events raised after disposal no longer reach this
        // component.
        lookupEs.OnLoadProgress -= OnLoadProgress;
        lookupEs.OnLoadComplete -= OnLoadComplete;
    }
}
