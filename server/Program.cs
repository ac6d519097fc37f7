using Pelvevan.Blazor.Editor;
using Pelvevan.Blazor.Editor.Server.Components;

var builder = WebApplication.CreateBuilder(args);

// The editor's and the libraries' _content/ assets are served from the build output in every
// environment, not only in Development.
builder.WebHost.UseStaticWebAssets();

builder.Services.AddRazorComponents().AddInteractiveServerComponents();

// The application folder holds Xml/PelvevanApplication.xml; a relative path is taken from the
// content root.
var applicationPath = builder.Configuration["ApplicationPath"];
if (!string.IsNullOrWhiteSpace(applicationPath))
    applicationPath = Path.GetFullPath(applicationPath, builder.Environment.ContentRootPath);
builder.AddFullPelvevanBlazor(applicationPath);

var app = builder.Build();

// An address that no endpoint serves is rendered by the root component, whose router sends it on
// (to the setup page, the error page or the editor).
app.UseStatusCodePagesWithReExecute("/Editor");
app.UseStaticFiles();
app.UseAntiforgery();

app.MapStaticAssets();
app.MapRazorComponents<App>()
    .AddInteractiveServerRenderMode()
    .AddAdditionalAssemblies(Startup.PelvevanEssenceAndEditorAssembly);

app.Run();

public partial class Program;
