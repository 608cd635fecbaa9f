using System.Text.Json;
using System.Text.Json.Serialization;

namespace A2A;

public static partial class A2AJsonUtilities
{
    [JsonSourceGenerationOptions(
        JsonSerializerDefaults.Web,
        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
        NumberHandling = JsonNumberHandling.AllowReadingFromString,
        AllowOutOfOrderMetadataProperties = true,
        UseStringEnumConverter = false)]
    // jsonrpc types
    [JsonSerializable(typeof(JsonRpcResponse))]
    [JsonSerializable(typeof(JsonRpcRequest))]
    [JsonSerializable(typeof(JsonRpcId))]
    [JsonSerializable(typeof(JsonRpcError))]
    [JsonSerializable(typeof(MessageSendParams))]
    [JsonSerializable(typeof(TaskQueryParams))]
    [JsonSerializable(typeof(TaskIdParams))]
    [JsonSerializable(typeof(GetTaskPushNotificationConfigParams))]
    [JsonSerializable(typeof(TaskPushNotificationConfig))]
    [JsonSerializable(typeof(List<TaskPushNotificationConfig>))]
    [JsonSerializable(typeof(A2AEvent))]
    [JsonSerializable(typeof(Dictionary<string, JsonElement>))]
    [JsonSerializable(typeof(A2AResponse))]
    [JsonSerializable(typeof(AgentCard))]
    [JsonSerializable(typeof(AgentTask))]
    internal sealed partial class JsonContext : JsonSerializerContext;
}
