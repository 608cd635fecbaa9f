using System.Text.Json;

namespace A2A;

/// <summary>The parameters of message/send and message/stream.</summary>
public sealed class MessageSendParams
{
    /// <summary>The message to send.</summary>
    public AgentMessage Message { get; set; } = new();

    /// <summary>Free-form metadata.</summary>
    public Dictionary<string, JsonElement>? Metadata { get; set; }
}

/// <summary>Parameters that name a task.</summary>
public class TaskIdParams
{
    /// <summary>The task's id.</summary>
    public string Id { get; set; } = string.Empty;

    /// <summary>Free-form metadata.</summary>
    public Dictionary<string, JsonElement>? Metadata { get; set; }
}

/// <summary>The parameters of tasks/get.</summary>
public sealed class TaskQueryParams : TaskIdParams
{
    /// <summary>How many of the latest history entries to return.</summary>
    public int? HistoryLength { get; set; }
}

/// <summary>The parameters of tasks/pushNotificationConfig/get.</summary>
public sealed class GetTaskPushNotificationConfigParams : TaskIdParams
{
    /// <summary>The config's id; without it the task's first config is meant.</summary>
    public string? PushNotificationConfigId { get; set; }
}

/// <summary>A push-notification config of a task.</summary>
public sealed class TaskPushNotificationConfig
{
    /// <summary>The task's id.</summary>
    public string TaskId { get; set; } = string.Empty;

    /// <summary>The config.</summary>
    public PushNotificationConfig PushNotificationConfig { get; set; } = new();
}

/// <summary>Where and how an agent sends a task's updates.</summary>
public sealed class PushNotificationConfig
{
    /// <summary>The config's id.</summary>
    public string? Id { get; set; }

    /// <summary>The URL the agent posts the updates to.</summary>
    public string Url { get; set; } = string.Empty;

    /// <summary>A token the agent sends with each update.</summary>
    public string? Token { get; set; }
}
