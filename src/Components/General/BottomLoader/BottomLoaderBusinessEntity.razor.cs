/*
 * Renders a green progress bar with a "BusinessEntities Loading n of m" caption while the injected
 * IBusinessEntityEditService reports a load in progress. OnInitialized attaches the progress and
 * completion handlers. Each handler writes the display fields and queues a re-render, and
 * BuildRenderTree draws from those fields only while isloading is true. Dispose detaches both
 * handlers.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.BusinessControllers;
using Pelvevan.Services.EditorServices;
using System;

namespace Pelvevan.Blazor.Editor.Components.General.BottomLoader;

public class BottomLoaderBusinessEntity : PelvevanSolutionComponentBase, IDisposable
{
    [Inject]
    private IBusinessEntityEditService beES { get; set; }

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
            __builder.AddMarkupContent(8, "\n            BusinessEntities Loading ");
            __builder.AddContent(9, doneString);
            __builder.AddContent(10, " of ");
            __builder.AddContent(11, totalString);
            __builder.CloseElement();
            __builder.CloseElement();
        }
    }

    protected override void OnInitialized()
    {
        beES.OnLoadProgress += OnLoadProgress;
        beES.OnLoadComplete += OnLoadComplete;

        base.OnInitialized();
    }

    //Update Progress Bar and Text as items are loaded
    private void OnLoadProgress(int total, int complete)
    {
        // A progress event whose counts match, 0 of 0 included, already hides the bar.
        isloading = total != complete;

        // Example: 7 of 10 gives 700 / 10 = 70, so the width becomes "70%".
        int p = (int)System.Math.Round((double)(100 * complete) / (double)total);
        totalString = total.ToString();
        doneString = complete.ToString();
        width = p.ToString() + "%";

        // StateHasChanged is routed through InvokeAsync so it runs on the renderer's context.
        InvokeAsync(StateHasChanged);
    }

    //Hide Bottom Loader once load is complete
    private void OnLoadComplete()
    {
        isloading = false;
        // This is needed for loads that finish without a final progress event carrying equal
        // counts.
        InvokeAsync(StateHasChanged);
    }

    public void Dispose()
    {
        // Detaches both handlers so the service stops invoking this disposed component.
        beES.OnLoadProgress -= OnLoadProgress;
        beES.OnLoadComplete -= OnLoadComplete;
    }
}
