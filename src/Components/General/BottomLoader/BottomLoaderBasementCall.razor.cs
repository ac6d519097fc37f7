/*
 * Shows a green progress bar with a "BaseEntity Loading n of m" caption, driven by load events
 * from the injected IBaseEntityEditService, and hides it once loading finishes. The handlers are
 * attached in OnInitialized and detached in Dispose. Each event updates the width, count strings
 * and isloading, then requests a re-render that BuildRenderTree reads. Until the first progress
 * event arrives, isloading is false and the component renders nothing.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Services.EditorServices;
using System;

namespace Pelvevan.Blazor.Editor.Components.General.BottomLoader;

public class BottomLoaderBasementCall : PelvevanSolutionComponentBase, IDisposable
{
    [Inject]
    private IBaseEntityEditService baseEntityES { get; set; }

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
            __builder.AddMarkupContent(8, "\n            BaseEntity Loading ");
            __builder.AddContent(9, doneString);
            __builder.AddContent(10, " of ");
            __builder.AddContent(11, totalString);
            __builder.CloseElement();
            __builder.CloseElement();
        }
    }

    protected override void OnInitialized()
    {
        baseEntityES.OnLoadProgress += OnLoadProgress;
        baseEntityES.OnLoadComplete += OnLoadComplete;

        base.OnInitialized();
    }

    //Update Progress Bar and Text as items are loaded
    private void OnLoadProgress(int total, int complete)
    {
        // The bar stays visible only while the two counts differ; a final event reporting equal
        // counts hides it.
        isloading = total != complete;

        // Example: total 3, complete 1 gives 100 / 3 = 33.33, rounded to 33 and shown as width
        // "33%".
        int p = (int)System.Math.Round((double)(100 * complete) / (double)total);
        totalString = total.ToString();
        doneString = complete.ToString();
        width = p.ToString() + "%";

        // InvokeAsync moves the re-render onto the renderer's context, since the event may be
        // raised elsewhere.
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
        // Removes both handlers so the service no longer references this component after disposal.
        baseEntityES.OnLoadProgress -= OnLoadProgress;
        baseEntityES.OnLoadComplete -= OnLoadComplete;
    }
}
