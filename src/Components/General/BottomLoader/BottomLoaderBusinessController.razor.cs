/*
 * Tracks load progress reported by the injected IPelvevanBusinessEntityEditService, showing a
 * green bar and a "PelvevanBusinessEntities Loading n of m" caption while counts differ.
 * OnInitialized attaches the handlers and records that it did. The handlers store display strings
 * and queue a re-render. Dispose detaches the handlers only if they were attached, which makes a
 * second Dispose, or one without initialization, a no-op.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.BusinessControllers;
using Pelvevan.Services.EditorServices;
using System;

namespace Pelvevan.Blazor.Editor.Components.General.BottomLoader;

public class BottomLoaderBusinessController : PelvevanSolutionComponentBase, IDisposable
{
    [Inject]
    private IPelvevanBusinessEntityEditService SBES { get; set; }

    private string width = "0%";
    private string totalString;
    private string doneString;

    private bool isloading;

    /// <summary>
    /// This is set true after the handlers are attached and reset when Dispose detaches them. It is
    /// the guard that lets Dispose run at most one detach.
    /// </summary>
    private bool eventsSubscribed = false;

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
            __builder.AddMarkupContent(8, "\n            PelvevanBusinessEntities Loading ");
            __builder.AddContent(9, doneString);
            __builder.AddContent(10, " of ");
            __builder.AddContent(11, totalString);
            __builder.CloseElement();
            __builder.CloseElement();
        }
    }


    protected override void OnInitialized()
    {
        SBES.OnLoadProgress += OnLoadProgress;
        SBES.OnLoadComplete += OnLoadComplete;
        eventsSubscribed = true;
        base.OnInitialized();
    }

    //Update Progress Bar and Text as items are loaded
    private void OnLoadProgress(int total, int complete)
    {
        // If complete equals total (0 of 0 included), the bar disappears at the next render.
        isloading = total != complete;

        // 100 * complete is computed as an int, then divided as a double. For example, 5 of 8
        // gives 62.5, which rounds to even as 62, so the width is "62%".
        int p = (int)System.Math.Round((double)(100 * complete) / (double)total);
        totalString = total.ToString();
        doneString = complete.ToString();
        width = p.ToString() + "%";

        // InvokeAsync queues StateHasChanged on the renderer's context instead of calling it from
        // the event's thread.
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
        if (!eventsSubscribed)
        {
            return;
        }

        SBES.OnLoadProgress -= OnLoadProgress;
        SBES.OnLoadComplete -= OnLoadComplete;
        eventsSubscribed = false;
    }
}
