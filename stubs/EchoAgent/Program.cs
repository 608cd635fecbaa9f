// Stand-in for an A2A agent server: a small echo agent that speaks the protocol's JSON-RPC on
// POST / and keeps its tasks in memory, so that the client can be tried and tested here. It works
// on System.Text.Json.Nodes alone and does not reference the library.
using System.Text.Json;
using System.Text.Json.Nodes;

namespace EchoAgent;

/// <summary>
/// A small echo agent over JSON-RPC on POST / that keeps its tasks and push configs in memory under
/// one lock. It does less than an A2A agent: each message is answered at once with "echo: " and its
/// text. As a result a task only ever shows submitted, input-required or canceled, and a stream is
/// a fixed list of events built in full before the first one is written.
/// </summary>
public static class EchoAgentApp
{
    public static void Main(string[] args) => Build(args).Run();

    /// <summary>Builds the agent's web app; the entry point runs it and the tests start it.</summary>
    public static WebApplication Build(string[] args)
    {
        WebApplication app = WebApplication.CreateSlimBuilder(args).Build();
        app.MapPost("/", new Agent().HandleAsync);
        return app;
    }
}

internal sealed class RpcException(int code, string message) : Exception(message)
{
    public int Code { get; } = code;
}

internal sealed class Agent
{
    private static readonly string[] s_finalStates = ["completed", "canceled", "failed", "rejected"];

    private readonly object _gate = new();
    private readonly Dictionary<string, JsonObject> _tasks = [];
    private readonly Dictionary<string, List<JsonObject>> _pushConfigs = [];

    public async Task HandleAsync(HttpContext context)
    {
        JsonNode? request;
        try
        {
            request = await JsonNode.ParseAsync(context.Request.Body);
        }
        catch (JsonException)
        {
            await WriteJsonAsync(context, Error(null, new RpcException(-32700, "Parse error")));
            return;
        }

        JsonNode? id = request?["id"]?.DeepClone();
        string? method = (string?)request?["method"];
        JsonObject? p = request?["params"] as JsonObject;

        if (method is "message/stream" or "tasks/resubscribe")
        {
            context.Response.ContentType = "text/event-stream";
            List<JsonObject> events;
            try
            {
                events = method == "message/stream" ? Stream(p) : Resubscribe(p);
            }
            catch (RpcException e)
            {
                events = [Error(id, e)];
            }

            foreach (JsonObject e in events)
            {
                JsonNode data = e.ContainsKey("error") ? e : Result(id, e);
                await context.Response.WriteAsync($"data: {data.ToJsonString()}\n\n");
                await context.Response.Body.FlushAsync();
            }
            return;
        }

        JsonObject response;
        try
        {
            response = Result(id, method switch
            {
                "message/send" => Send(p),
                "tasks/get" => Get(p),
                "tasks/cancel" => Cancel(p),
                "tasks/pushNotificationConfig/set" => SetPushConfig(p),
                "tasks/pushNotificationConfig/get" => GetPushConfig(p),
                "tasks/pushNotificationConfig/list" => ListPushConfigs(p),
                "tasks/pushNotificationConfig/delete" => DeletePushConfigs(p),
                _ => throw new RpcException(-32601, "Method not found"),
            });
        }
        catch (RpcException e)
        {
            response = Error(id, e);
        }

        await WriteJsonAsync(context, response);
    }

    private static Task WriteJsonAsync(HttpContext context, JsonObject response)
    {
        context.Response.ContentType = "application/json";
        return context.Response.WriteAsync(response.ToJsonString());
    }

    private static JsonObject Result(JsonNode? id, JsonNode? result) =>
        new() { ["jsonrpc"] = "2.0", ["id"] = id?.DeepClone(), ["result"] = result };

    private static JsonObject Error(JsonNode? id, RpcException e) =>
        new() { ["jsonrpc"] = "2.0", ["id"] = id?.DeepClone(), ["error"] = new JsonObject { ["code"] = e.Code, ["message"] = e.Message } };

    private static JsonObject Status(string state) =>
        new() { ["state"] = state, ["timestamp"] = DateTimeOffset.UtcNow.ToString("O") };

    private static JsonObject TextPart(string text) => new() { ["kind"] = "text", ["text"] = text };

    private JsonObject FindTask(JsonObject? p, string name = "id") =>
        (string?)p?[name] is string id && _tasks.TryGetValue(id, out JsonObject? task) ? task : throw new RpcException(-32001, "Task not found");

    private JsonNode Send(JsonObject? p)
    {
        lock (_gate)
        {
            JsonObject task = Receive(p);
            Echo(task);
            return task.DeepClone();
        }
    }

    private List<JsonObject> Stream(JsonObject? p)
    {
        lock (_gate)
        {
            JsonObject task = Receive(p);
            JsonObject submitted = task.DeepClone().AsObject();
            JsonObject artifact = Echo(task);
            return
            [
                submitted,
                new() { ["kind"] = "artifact-update", ["taskId"] = task["id"]!.DeepClone(), ["contextId"] = task["contextId"]!.DeepClone(), ["artifact"] = artifact.DeepClone() },
                StatusUpdate(task),
            ];
        }
    }

    /// <summary>Finds the message's task or makes a new one, and adds the message to its history.</summary>
    private JsonObject Receive(JsonObject? p)
    {
        JsonObject message = p?["message"]?.DeepClone() as JsonObject ?? throw new RpcException(-32602, "Invalid params");
        JsonObject task;
        if (message["taskId"] is not null)
        {
            task = FindTask(message, "taskId");
        }
        else
        {
            string taskId = Guid.NewGuid().ToString();
            task = new()
            {
                ["kind"] = "task",
                ["id"] = taskId,
                ["contextId"] = (string?)message["contextId"] ?? Guid.NewGuid().ToString(),
                ["history"] = new JsonArray(),
                ["artifacts"] = new JsonArray(),
            };
            _tasks[taskId] = task;
        }

        message["taskId"] = task["id"]!.DeepClone();
        message["contextId"] = task["contextId"]!.DeepClone();
        task["history"]!.AsArray().Add(message);
        task["status"] = Status("submitted");
        return task;
    }

    /// <summary>Answers the task's last message with its text, as a reply and as a new artifact, and waits for the next.</summary>
    private static JsonObject Echo(JsonObject task)
    {
        JsonArray history = task["history"]!.AsArray();
        string text = string.Concat(history[^1]!["parts"]!.AsArray()
            .Where(part => (string?)part?["kind"] == "text")
            .Select(part => (string?)part!["text"]));
        string echo = "echo: " + text;

        history.Add(new JsonObject
        {
            ["kind"] = "message",
            ["role"] = "agent",
            ["parts"] = new JsonArray(TextPart(echo)),
            ["messageId"] = Guid.NewGuid().ToString(),
            ["taskId"] = task["id"]!.DeepClone(),
            ["contextId"] = task["contextId"]!.DeepClone(),
        });
        JsonObject artifact = new()
        {
            ["artifactId"] = Guid.NewGuid().ToString(),
            ["name"] = "echo",
            ["parts"] = new JsonArray(TextPart(echo)),
        };
        task["artifacts"]!.AsArray().Add(artifact);
        task["status"] = Status("input-required");
        return artifact;
    }

    private static JsonObject StatusUpdate(JsonObject task) => new()
    {
        ["kind"] = "status-update",
        ["taskId"] = task["id"]!.DeepClone(),
        ["contextId"] = task["contextId"]!.DeepClone(),
        ["status"] = task["status"]!.DeepClone(),
        ["final"] = true,
    };

    private JsonNode Get(JsonObject? p)
    {
        lock (_gate)
        {
            JsonObject task = FindTask(p).DeepClone().AsObject();
            if ((int?)p!["historyLength"] is int length)
            {
                JsonArray history = task["history"]!.AsArray();
                while (history.Count > length)
                {
                    history.RemoveAt(0);
                }
            }
            return task;
        }
    }

    private JsonNode Cancel(JsonObject? p)
    {
        lock (_gate)
        {
            JsonObject task = FindTask(p);
            if (s_finalStates.Contains((string?)task["status"]!["state"]))
            {
                throw new RpcException(-32002, "Task cannot be canceled");
            }
            task["status"] = Status("canceled");
            return task.DeepClone();
        }
    }

    /// <summary>
    /// Configs are only stored, listed and deleted here, and nothing ever posts to their URLs. An
    /// A2A agent, by contrast, sends task updates to the URL in each config.
    /// </summary>
    private JsonNode SetPushConfig(JsonObject? p)
    {
        lock (_gate)
        {
            string taskId = (string)FindTask(p, "taskId")["id"]!;
            JsonObject config = p!["pushNotificationConfig"]?.DeepClone() as JsonObject ?? throw new RpcException(-32602, "Invalid params");
            config["id"] ??= Guid.NewGuid().ToString();
            List<JsonObject> configs = _pushConfigs.TryGetValue(taskId, out List<JsonObject>? list) ? list : _pushConfigs[taskId] = [];
            configs.RemoveAll(c => (string?)c["id"] == (string?)config["id"]);
            configs.Add(config);
            return TaskConfig(taskId, config);
        }
    }

    private JsonNode GetPushConfig(JsonObject? p)
    {
        lock (_gate)
        {
            string taskId = (string)FindTask(p)["id"]!;
            string? configId = (string?)p!["pushNotificationConfigId"];
            JsonObject config = _pushConfigs.GetValueOrDefault(taskId)?.FirstOrDefault(c => configId is null || (string?)c["id"] == configId)
                ?? throw new RpcException(-32602, "Push notification config not found");
            return TaskConfig(taskId, config);
        }
    }

    private JsonNode ListPushConfigs(JsonObject? p)
    {
        lock (_gate)
        {
            string taskId = (string)FindTask(p)["id"]!;
            return new JsonArray(_pushConfigs.GetValueOrDefault(taskId, []).Select(c => (JsonNode?)TaskConfig(taskId, c)).ToArray());
        }
    }

    private JsonNode? DeletePushConfigs(JsonObject? p)
    {
        lock (_gate)
        {
            _pushConfigs.Remove((string)FindTask(p)["id"]!);
            return null;
        }
    }

    private static JsonObject TaskConfig(string taskId, JsonObject config) =>
        new() { ["taskId"] = taskId, ["pushNotificationConfig"] = config.DeepClone() };

    private List<JsonObject> Resubscribe(JsonObject? p)
    {
        lock (_gate)
        {
            JsonObject task = FindTask(p);
            return [task.DeepClone().AsObject(), StatusUpdate(task)];
        }
    }
}
