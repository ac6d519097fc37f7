/*
 * Shows a green progress bar with a "BusinessController Loading n of m" caption, driven by load
 * events from the injected IPelvevanControllerEditService. OnInitialized attaches the handlers and
 * Dispose removes them. Between those two points, each progress event stores the counts, width and
 * visibility and queues a re-render. The completion event hides the bar. Until the first progress
 * event, the component renders nothing.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.BusinessControllers;
using Pelvevan.Services.EditorServices;
using System;

namespace Pelvevan.Blazor.Editor.Components.General.BottomLoader;

public class BottomLoaderPelvevanBusinessEntity : PelvevanSolutionComponentBase, IDisposable
{
    [Inject]
    private IPelvevanControllerEditService SCES { get; set; }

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
            __builder.AddMarkupContent(8, "\n            BusinessController Loading ");
            __builder.AddContent(9, doneString);
            __builder.AddContent(10, " of ");
            __builder.AddContent(11, totalString);
            __builder.CloseElement();
            __builder.CloseElement();
        }
    }

    protected override void OnInitialized()
    {
        SCES.OnLoadProgress += OnLoadProgress;
        SCES.OnLoadComplete += OnLoadComplete;

        base.OnInitialized();
    }

    //Update Progress Bar and Text as items are loaded
    private void OnLoadProgress(int total, int complete)
    {
        // The bar is visible only while the counts differ; reaching total, including 0 of 0, hides
        // it.
        isloading = total != complete;

        // Example: 2 of 5 gives 200 / 5 = 40, so the width is "40%".
        int p = (int)System.Math.Round((double)(100 * complete) / (double)total);
        totalString = total.ToString();
        doneString = complete.ToString();
        width = p.ToString() + "%";

        // InvokeAsync runs StateHasChanged on the renderer's context whatever thread raised the
        // event.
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
        // Detaching stops the service from invoking handlers on a disposed component.
        SCES.OnLoadProgress -= OnLoadProgress;
        SCES.OnLoadComplete -= OnLoadComplete;
    }
}
