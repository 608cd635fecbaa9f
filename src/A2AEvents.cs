using System.Text.Json;
using System.Text.Json.Serialization;

namespace A2A;

/// <summary>An object an agent sends about a task; the "kind" member names its type.</summary>
[JsonConverter(typeof(KindConverter<A2AEvent>))]
public abstract class A2AEvent
{
    private protected A2AEvent(string kind) => Kind = kind;

    /// <summary>The event's kind: "task", "message", "status-update" or "artifact-update".</summary>
    [JsonInclude]
    [JsonRequired]
    [JsonPropertyOrder(int.MinValue)]
    public string Kind { get; internal set; }
}

/// <summary>A result of sending a message: a task or a message.</summary>
[JsonConverter(typeof(KindConverter<A2AResponse>))]
public abstract class A2AResponse : A2AEvent
{
    private protected A2AResponse(string kind) : base(kind)
    {
    }
}

/// <summary>A unit of work the agent carries out.</summary>
public sealed class AgentTask() : A2AResponse("task")
{
    /// <summary>The task's id.</summary>
    public string Id { get; set; } = string.Empty;

    /// <summary>The context the task belongs to.</summary>
    public string ContextId { get; set; } = string.Empty;

    /// <summary>The task's current status.</summary>
    public AgentTaskStatus Status { get; set; }

    /// <summary>What the agent produced.</summary>
    public List<Artifact>? Artifacts { get; set; }

    /// <summary>The messages exchanged on the task.</summary>
    public List<AgentMessage>? History { get; set; }

    /// <summary>Free-form metadata.</summary>
    public Dictionary<string, JsonElement>? Metadata { get; set; }
}

/// <summary>One message between a user and an agent.</summary>
public sealed class AgentMessage() : A2AResponse("message")
{
    /// <summary>Who sent the message.</summary>
    public MessageRole Role { get; set; } = MessageRole.User;

    /// <summary>The message's content.</summary>
    public List<Part> Parts { get; set; } = [];

    /// <summary>The message's id.</summary>
    public string MessageId { get; set; } = string.Empty;

    /// <summary>The task the message belongs to.</summary>
    public string? TaskId { get; set; }

    /// <summary>The context the message belongs to.</summary>
    public string? ContextId { get; set; }

    /// <summary>Free-form metadata.</summary>
    public Dictionary<string, JsonElement>? Metadata { get; set; }
}

/// <summary>The sender of a message.</summary>
[JsonConverter(typeof(KebabCaseEnumConverter<MessageRole>))]
public enum MessageRole
{
    /// <summary>The user.</summary>
    User,

    /// <summary>The agent.</summary>
    Agent,
}

/// <summary>Tells that a task's status changed.</summary>
public sealed class TaskStatusUpdateEvent() : A2AEvent("status-update")
{
    /// <summary>The task's id.</summary>
    public string TaskId { get; set; } = string.Empty;

    /// <summary>The context the task belongs to.</summary>
    public string ContextId { get; set; } = string.Empty;

    /// <summary>The task's new status.</summary>
    public AgentTaskStatus Status { get; set; }

    /// <summary>Whether this is the last event of the stream.</summary>
    public bool Final { get; set; }
}

/// <summary>Tells that a task produced an artifact.</summary>
public sealed class TaskArtifactUpdateEvent() : A2AEvent("artifact-update")
{
    /// <summary>The task's id.</summary>
    public string TaskId { get; set; } = string.Empty;

    /// <summary>The context the task belongs to.</summary>
    public string ContextId { get; set; } = string.Empty;

    /// <summary>The artifact.</summary>
    public Artifact Artifact { get; set; } = new();
}

/// <summary>The status of a task.</summary>
public struct AgentTaskStatus
{
    /// <summary>The task's state.</summary>
    public TaskState State { get; set; }

    /// <summary>A message that goes with the state.</summary>
    public AgentMessage? Message { get; set; }

    /// <summary>When the state was entered.</summary>
    public DateTimeOffset? Timestamp { get; set; }
}

/// <summary>The states of a task.</summary>
[JsonConverter(typeof(KebabCaseEnumConverter<TaskState>))]
public enum TaskState
{
    /// <summary>Received, not yet started.</summary>
    Submitted,

    /// <summary>Being worked on.</summary>
    Working,

    /// <summary>Waiting for the user's next message.</summary>
    InputRequired,

    /// <summary>Done.</summary>
    Completed,

    /// <summary>Canceled.</summary>
    Canceled,

    /// <summary>Ended with an error.</summary>
    Failed,

    /// <summary>Refused by the agent.</summary>
    Rejected,

    /// <summary>Waiting for authentication.</summary>
    AuthRequired,

    /// <summary>Not known.</summary>
    Unknown,
}

/// <summary>An output of a task.</summary>
public sealed class Artifact
{
    /// <summary>The artifact's id.</summary>
    public string ArtifactId { get; set; } = string.Empty;

    /// <summary>The artifact's name.</summary>
    public string? Name { get; set; }

    /// <summary>What the artifact is.</summary>
    public string? Description { get; set; }

    /// <summary>The artifact's content.</summary>
    public List<Part> Parts { get; set; } = [];

    /// <summary>Free-form metadata.</summary>
    public Dictionary<string, JsonElement>? Metadata { get; set; }
}

/// <summary>A piece of a message's or an artifact's content; the "kind" member names its type.</summary>
[JsonConverter(typeof(KindConverter<Part>))]
public abstract class Part
{
    private protected Part(string kind) => Kind = kind;

    /// <summary>The part's kind.</summary>
    [JsonInclude]
    [JsonRequired]
    [JsonPropertyOrder(int.MinValue)]
    public string Kind { get; internal set; }

    /// <summary>Free-form metadata.</summary>
    public Dictionary<string, JsonElement>? Metadata { get; set; }
}

/// <summary>A text part.</summary>
public sealed class TextPart() : Part("text")
{
    /// <summary>The text.</summary>
    public string Text { get; set; } = string.Empty;
}

/// <summary>Reads an abstract protocol type as the derived type its "kind" names, and writes a value as its runtime type.</summary>
internal sealed class KindConverter<T> : JsonConverter<T>
    where T : class
{
    private static readonly Dictionary<string, Type> s_kinds = new()
    {
        ["task"] = typeof(AgentTask),
        ["message"] = typeof(AgentMessage),
        ["status-update"] = typeof(TaskStatusUpdateEvent),
        ["artifact-update"] = typeof(TaskArtifactUpdateEvent),
        ["text"] = typeof(TextPart),
    };

    public override T? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        JsonElement element = JsonElement.ParseValue(ref reader);
        if (element.ValueKind != JsonValueKind.Object || !element.TryGetProperty("kind", out JsonElement kind))
        {
            throw new JsonException($"A {typeof(T).Name} needs a \"kind\" member.");
        }

        if (!s_kinds.TryGetValue(kind.ToString(), out Type? type) || !typeof(T).IsAssignableFrom(type))
        {
            throw new JsonException($"Unknown {typeof(T).Name} kind '{kind}'.");
        }

        return (T?)element.Deserialize(options.GetTypeInfo(type));
    }

    public override void Write(Utf8JsonWriter writer, T value, JsonSerializerOptions options) =>
        JsonSerializer.Serialize(writer, value, options.GetTypeInfo(value.GetType()));
}

/// <summary>Writes an enum's members in kebab case, the way the protocol names them.</summary>
internal sealed class KebabCaseEnumConverter<TEnum>() : JsonStringEnumConverter<TEnum>(JsonNamingPolicy.KebabCaseLower)
    where TEnum : struct, Enum;
