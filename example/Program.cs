/*
 * Starts the example Blazor server app with interactive server rendering, the library's modal
 * services and the App component as its root.
 */
using Belvarel.Blazor.Components;
using Belvarel.Blazor.Components.Example.Components;

var builder = WebApplication.CreateBuilder(args);
builder.Services.AddRazorComponents().AddInteractiveServerComponents();
builder.Services.AddBlazorModal();

var app = builder.Build();
app.UseAntiforgery();
app.MapStaticAssets();
app.MapRazorComponents<App>().AddInteractiveServerRenderMode();
app.Run();
