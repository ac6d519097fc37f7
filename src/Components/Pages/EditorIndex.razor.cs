/*
 * Renders the editor start page, which shows either a project picker or a card for each registered
 * solution. OnInitialized subscribes to project updates and records whether any project infos
 * exist. When none exist and the application document still comes from the default XML path,
 * BuildRenderTree shows SelectProjects instead of the solution list. Project updates trigger a
 * re-render, and Dispose unsubscribes.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Application;
using Pelvevan.Blazor.Editor.Components.Shared;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Services;

namespace Pelvevan.Blazor.Editor.Components.Pages
{
    [Layout(typeof(EditorMainLayoutOnlyPartnerAuthentication))]
    [Route("/Editor")]
    public class EditorIndex : PelvevanSolutionComponentBase, IDisposable

    {
        [Inject]
        IProjectTransportHandler pth { get; set; }

        [Inject]
        IEditorAppState appState { get; set; }

        /// <summary>
        /// Set in OnInitialized when the transport handler reports at least one project; it is
        /// never reset.
        /// </summary>
        bool hasMoreProjects;

        [Inject]
        IResourceService Resource { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The project picker is shown only when both conditions hold: no project infos were
            // found and the loaded application document is the default one.
            if (!hasMoreProjects && Pelvevan.Application.PelvevanApplication.Instance.Configuration.ApplicationDocument.BaseURI.Contains("default/Xml/PelvevanApplication.xml"))
            {
                builder.OpenComponent<global::Pelvevan.Blazor.Editor.Components.General.SelectProjects>(0);
                builder.CloseComponent();
                return;
            }

            builder.AddMarkupContent(1, "<div class=\"connection\">\n        Here we show where this pelvevan application is located\n    </div>\n    ");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "main-container");
            builder.AddMarkupContent(4, "<header><a class=\"btn btn-primary\" href=\"/Editor/NewSolution\">New solution</a></header>");
            // Whether the empty message appears depends on the configuration's Solutions count,
            // while the cards below come from the application's Solutions.
            if (Pelvevan.Application.PelvevanApplication.Instance.Configuration.Solutions.Count == 0)
            {
                builder.AddMarkupContent(5, "<h3>No solutions is registered under this configuration</h3>");
            }
            else
            {
                builder.OpenElement(6, "div");
                builder.AddAttribute(7, "class", "solution-cards-container");
                foreach (PelvevanSolution solution in Pelvevan.Application.PelvevanApplication.Instance.Solutions)
                {
                    // The sequence numbers 8 to 12 repeat on each pass of the loop, which Blazor
                    // allows. Each SolutionCard receives its solution through a cascading value
                    // named "Solution".
                    builder.OpenComponent<CascadingValue<PelvevanSolution>>(8);
                    builder.AddComponentParameter(9, "Name", "Solution");
                    builder.AddComponentParameter(10, "Value", solution);
                    builder.AddComponentParameter(11, "ChildContent", (RenderFragment)(content =>
                    {
                        content.OpenComponent<global::Pelvevan.Blazor.Editor.Components.Solution.SolutionCard>(12);
                        content.CloseComponent();
                    }));
                    builder.CloseComponent();
                }
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        protected override void OnInitialized()
        {
            appState.OnProjectUpdate += OnProjectUpdate;
            var projects = pth.GetProjectInfos();
            if (projects.Count > 0)
            {
                hasMoreProjects = true;
            }
        }

        void OnProjectUpdate()
        {
            // InvokeAsync keeps the re-render on the renderer's context even if the update event
            // fires from another thread.
            InvokeAsync(StateHasChanged);
        }

        public void Dispose()
        {
            appState.OnProjectUpdate -= OnProjectUpdate;
        }


    }
}
