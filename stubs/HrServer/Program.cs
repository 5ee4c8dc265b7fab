// Stand-in for the HR back end the app calls: hosts the endpoint files under Endpoints/ on
// 127.0.0.1 (appsettings.json "ServerUrls"; --urls, ASPNETCORE_URLS or OBVERIA_SERVER_URLS override).
using System.Reflection;
using HrServer.Core;

// Settings (appsettings.json) and seed.json are read from the build output, wherever it is started from.
var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
var urls = Environment.GetEnvironmentVariable("OBVERIA_SERVER_URLS") is { Length: > 0 } env ? env
    : builder.Configuration["urls"] ?? builder.Configuration["ServerUrls"] ?? "http://127.0.0.1:5080";
builder.WebHost.UseUrls(urls);
builder.Services.AddSingleton(Store.Open(builder.Configuration));
var app = builder.Build();
var store = app.Services.GetRequiredService<Store>();

app.Use(async (ctx, next) =>
{
    await next();
    Console.WriteLine($"{ctx.Request.Method} {ctx.Request.Path} -> {ctx.Response.StatusCode}");
});

// Every static class in HrServer.Endpoints with `public static void Map(WebApplication, Store)`.
foreach (var t in typeof(Store).Assembly.GetTypes().Where(t => t.Namespace == "HrServer.Endpoints").OrderBy(t => t.Name))
    t.GetMethod("Map", BindingFlags.Public | BindingFlags.Static, new[] { typeof(WebApplication), typeof(Store) })?.Invoke(null, new object[] { app, store });

app.MapFallback((HttpContext ctx) =>
{
    Console.WriteLine($"[unknown route] {ctx.Request.Method} {ctx.Request.Path}");
    return Results.NotFound();
});

app.Run();

public partial class Program { }
