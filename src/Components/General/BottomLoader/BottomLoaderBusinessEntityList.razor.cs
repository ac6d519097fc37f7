/*
 * Displays a progress bar with a "BusinessEntityList Loading n of m" caption, fed by load events
 * from the injected IBusinessEntityListEditService. The handlers are attached when the component
 * initializes and detached when it is disposed. Progress events set the counts, width and
 * visibility, and completion clears visibility; each then queues a re-render. While isloading is
 * false, BuildRenderTree emits nothing.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.BusinessControllers;
using Pelvevan.Services.EditorServices;
using System;

namespace Pelvevan.Blazor.Editor.Components.General.BottomLoader;

public class BottomLoaderBusinessEntityList : PelvevanSolutionComponentBase, IDisposable
{
    [Inject]
    private IBusinessEntityListEditService beListES { get; set; }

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
            __builder.AddMarkupContent(8, "\n            BusinessEntityList Loading ");
            __builder.AddContent(9, doneString);
            __builder.AddContent(10, " of ");
            __builder.AddContent(11, totalString);
            __builder.CloseElement();
            __builder.CloseElement();
        }
    }

    protected override void OnInitialized()
    {
        beListES.OnLoadProgress += OnLoadProgress;
        beListES.OnLoadComplete += OnLoadComplete;

        base.OnInitialized();
    }

    //Update Progress Bar and Text as items are loaded
    private void OnLoadProgress(int total, int complete)
    {
        // The bar hides as soon as a progress event reports all items complete, including 0 of 0.
        isloading = total != complete;

        // This is the rounded percentage complete. For example, 1 of 6 gives 16.67, which rounds
        // to 17, so the width is "17%".
        int p = (int)System.Math.Round((double)(100 * complete) / (double)total);
        totalString = total.ToString();
        doneString = complete.ToString();
        width = p.ToString() + "%";

        // The event may arrive outside the renderer's context, so the re-render goes through
        // InvokeAsync.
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
        // Unsubscribes so the service holds no handler pointing at this component once it is gone.
        beListES.OnLoadProgress -= OnLoadProgress;
        beListES.OnLoadComplete -= OnLoadComplete;
    }
}
