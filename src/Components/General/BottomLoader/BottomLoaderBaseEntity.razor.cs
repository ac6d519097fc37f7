/*
 * Shows a progress bar and a "done of total" caption while the injected IBasementCallEditService
 * reports load progress, and hides both when loading ends. OnInitialized attaches the two
 * handlers, which update the private display fields and queue a re-render. BuildRenderTree reads
 * those fields, and Dispose detaches the handlers. Nothing is drawn until the first progress
 * event, because isloading starts false.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.BusinessControllers;
using Pelvevan.Services.EditorServices;
using System;

namespace Pelvevan.Blazor.Editor.Components.General.BottomLoader;

public class BottomLoaderBaseEntity : PelvevanSolutionComponentBase, IDisposable
{
    [Inject]
    private IBasementCallEditService basementCallEs { get; set; }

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
            __builder.AddMarkupContent(8, "\n            BasementCalls Loading ");
            __builder.AddContent(9, doneString);
            __builder.AddContent(10, " of ");
            __builder.AddContent(11, totalString);
            __builder.CloseElement();
            __builder.CloseElement();
        }
    }

    protected override void OnInitialized()
    {
        basementCallEs.OnLoadProgress += OnLoadProgress;
        basementCallEs.OnLoadComplete += OnLoadComplete;

        base.OnInitialized();
    }

    //Update Progress Bar and Text as items are loaded
    private void OnLoadProgress(int total, int complete)
    {
        // Equal counts, including 0 of 0, hide the bar on the next render even before
        // OnLoadComplete fires.
        isloading = total != complete;

        // This is the whole-number percentage done, with ties rounded to even: 3 of 8 gives 300 /
        // 8 = 37.5, which rounds to 38 and becomes width "38%".
        int p = (int)System.Math.Round((double)(100 * complete) / (double)total);
        totalString = total.ToString();
        doneString = complete.ToString();
        width = p.ToString() + "%";
        
        // InvokeAsync runs StateHasChanged on the component's renderer context, so the service can
        // raise the event from any thread.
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
        // Detaching keeps the service from calling these handlers after the component is removed.
        basementCallEs.OnLoadProgress -= OnLoadProgress;
        basementCallEs.OnLoadComplete -= OnLoadComplete;
    }

}
