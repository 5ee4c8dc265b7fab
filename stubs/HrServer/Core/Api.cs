// Stand-in for the HR back end: how endpoints are mapped, read their request and reply.
using System.Text;
using System.Text.Json.Nodes;

namespace HrServer.Core;

/// One request as an endpoint sees it: body, form, headers, route values and the signed-in user.
public sealed class Call
{
    public required HttpContext Http { get; init; }
    public required Store Store { get; init; }
    /// The JSON body when it is an object (else empty); keys looked up case-insensitively.
    public JsonObject Body { get; init; } = new(J.Opt);
    /// The parsed JSON body of any kind (array, scalar), null when none.
    public JsonNode? Raw { get; init; }
    /// The form of a multipart / form request, null otherwise.
    public IFormCollection? Form { get; init; }
    /// The signed-in employee record: from the bearer token, else (no token sent) the last
    /// sign-in for this myOrigin / customer.
    public JsonObject? User { get; init; }
    /// The signed-in employee; a call with no user ends with 401 "The Token has expired".
    public JsonObject Me => User ?? throw new NoUserException();

    public string? Header(string name) => Http.Request.Headers.TryGetValue(name, out var v) ? v.ToString() : null;
    public string? Route(string name) => Http.Request.RouteValues.TryGetValue(name, out var v) ? v?.ToString() : null;
    /// This server's own base URL as the client reached it, ending with "/".
    public string BaseUrl => $"{Http.Request.Scheme}://{Http.Request.Host}/";
    public string Origin => Header("myOrigin") ?? "";

    public string? S(string key) => Body.Str(key);
    public int I(string key, int def = 0) => Body.Int(key, def);
    public bool B(string key) => Body.Bool(key);
    public DateTime? D(string key) => Body.Date(key);
}

public sealed class NoUserException : Exception { }

public static class Api
{
    /// POST route (case-insensitive; add "{**rest}" style segments for extra path parts).
    /// anonymous: the route neither needs nor checks a token (sign-in, public requests).
    public static void Post(WebApplication app, string route, Func<Call, IResult> handler, bool anonymous = false)
        => app.MapPost(route, (HttpContext ctx) => Run(ctx, app, handler, anonymous));

    /// GET route; routing also answers it with the trailing slash the client adds.
    public static void Get(WebApplication app, string route, Func<Call, IResult> handler, bool anonymous = false)
        => app.MapGet(route, (HttpContext ctx) => Run(ctx, app, handler, anonymous));

    static async Task Run(HttpContext ctx, WebApplication app, Func<Call, IResult> handler, bool anonymous)
        => await (await Handle(ctx, app, handler, anonymous)).ExecuteAsync(ctx);

    static async Task<IResult> Handle(HttpContext ctx, WebApplication app, Func<Call, IResult> handler, bool anonymous)
    {
        var store = app.Services.GetRequiredService<Store>();
        IFormCollection? form = null;
        JsonNode? raw = null;
        if (ctx.Request.HasFormContentType) form = await ctx.Request.ReadFormAsync();
        else
        {
            using var reader = new StreamReader(ctx.Request.Body, Encoding.UTF8);
            raw = J.Parse(await reader.ReadToEndAsync());
        }
        lock (store)
        {
            JsonObject? user = null;
            if (!anonymous)
            {
                var token = Auth.BearerToken(ctx);
                if (token != null)
                {
                    var (u, problem) = Auth.Check(store, token);
                    if (problem != null) return problem;
                    user = u;
                }
                else user = Auth.LastSignIn(store, ctx.Request.Headers["myOrigin"].ToString());
            }
            var call = new Call { Http = ctx, Store = store, Raw = raw, Body = raw as JsonObject ?? new JsonObject(J.Opt), Form = form, User = user };
            try
            {
                var result = handler(call);
                if (!HttpMethods.IsGet(ctx.Request.Method)) store.Save();
                return result;
            }
            catch (NoUserException) { return Reply.Expired(); }
            catch (Exception e)
            {
                Console.WriteLine($"[error] {ctx.Request.Path}: {e}");
                return Reply.Status(500, new JsonObject { ["message"] = e.Message });
            }
        }
    }

    /// Rows of a page: page is 1-based (pageNumber / page); size the page size.
    public static IEnumerable<T> Page<T>(IEnumerable<T> rows, int page, int size)
        => size <= 0 ? rows : rows.Skip(Math.Max(page - 1, 0) * size).Take(size);
}

public static class Reply
{
    static IResult Json(JsonNode? node, int status = 200)
        => Results.Content(node?.ToJsonString(J.Write) ?? "null", "application/json; charset=utf-8", Encoding.UTF8, status);

    /// {"data": d}; store records must be copied first (J.Copy / J.Arr), a node has one parent.
    public static IResult Data(JsonNode? d) => Json(new JsonObject { ["data"] = d });
    /// {"data": [copies of rows]}.
    public static IResult Rows(IEnumerable<JsonNode?> rows) => Data(J.Arr(rows));
    /// Any JSON reply as is (top-level objects, raw arrays).
    public static IResult Raw(JsonNode? node) => Json(node);
    /// Plain text the client string-matches.
    public static IResult Text(string text) => Results.Content(text, "text/plain; charset=utf-8", Encoding.UTF8);
    /// The literal body `false` the client treats as failure.
    public static IResult False() => Results.Content("false", "application/json; charset=utf-8", Encoding.UTF8);
    public static IResult Expired() => Json(new JsonObject { ["message"] = "The Token has expired" }, 401);
    public static IResult ForceLogout() => Json(new JsonObject { ["message"] = "Force Logout" }, 401);
    /// A non-2xx reply with error_description (what sign-in failures show).
    public static IResult Error(int status, string description) => Json(new JsonObject { ["error"] = "invalid_grant", ["error_description"] = description }, status);
    public static IResult Status(int status, JsonNode? body) => Json(body, status);
}
