using System.Text.Json;
using System.Text.Json.Serialization;

namespace A2A;
/// <summary>
/// Provides utility methods and default configurations for JSON serialization and deserialization
/// in the context of agent-to-agent (A2A) communication.
/// </summary>
public static partial class A2AJsonUtilities
{
    [JsonSourceGenerationOptions(JsonSerializerDefaults.Web,
                                 AllowOutOfOrderMetadataProperties = true,
                                 DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
                                 NumberHandling = JsonNumberHandling.AllowReadingFromString)]
    [JsonSerializable(typeof(JsonRpcRequest))]
    [JsonSerializable(typeof(JsonRpcResponse))]
    [JsonSerializable(typeof(JsonRpcId))]
    [JsonSerializable(typeof(JsonRpcError))]
    [JsonSerializable(typeof(AgentCard))]
    [JsonSerializable(typeof(A2AResponse))]
    [JsonSerializable(typeof(AgentTask))]
    [JsonSerializable(typeof(A2AEvent))]
    [JsonSerializable(typeof(TaskPushNotificationConfig))]
    [JsonSerializable(typeof(GetTaskPushNotificationConfigParams))]
    [JsonSerializable(typeof(MessageSendParams))]
    [JsonSerializable(typeof(TaskIdParams))]
    [JsonSerializable(typeof(System.Collections.Generic.List<TaskPushNotificationConfig>))]
    [JsonSerializable(typeof(System.Collections.Generic.Dictionary<string, JsonElement>))]
    [JsonSerializable(typeof(TaskQueryParams))]
    internal sealed partial class JsonContext : JsonSerializerContext;
}
