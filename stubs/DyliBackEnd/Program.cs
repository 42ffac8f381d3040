// Stand-in for the poll back end (ASP.NET Core minimal API): the API that the app's
// DyliBackEndUriBuilder and DyliPollService call, under /api/. The polls start from polls.json
// beside it; votes are kept while it runs.
using System.Text.Json.Nodes;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
var app = builder.Build();
var polls = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "polls.json")))!.AsArray();

JsonNode? Find(JsonArray? list, int id) => list?.FirstOrDefault(node => (int)node!["ID"]! == id);
IResult Json(JsonNode node) => Results.Text(node.ToJsonString(), "application/json");

app.Use(async (context, next) =>
{
    var headers = context.Request.Headers;
    Console.WriteLine($"{context.Request.Method} {context.Request.Path} didyoulikeit: {headers["didyoulikeit"]} Client-Id: {headers["Client-Id"]}");
    await next();
});

app.MapGet("/api/", () =>
{
    lock (polls)
        return Json(polls);
});

app.MapGet("/api/{id:int}", (int id) =>
{
    lock (polls)
    {
        var poll = Find(polls, id);
        return poll == null ? Results.NotFound() : Json(poll);
    }
});

// Counts one vote and answers the poll with its counts.
app.MapPost("/api/{id:int}/{optionId:int}", (int id, int optionId) =>
{
    lock (polls)
    {
        var poll = Find(polls, id);
        var option = Find(poll?["PollOptions"]?.AsArray(), optionId);
        if (option == null)
            return Results.NotFound();
        option["Count"] = (int)option["Count"]! + 1;
        return Json(poll!);
    }
});

app.Run();
