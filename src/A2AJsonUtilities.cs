using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace A2A;

/// <summary>
/// Provides a collection of utility methods to facilitate JSON serialization and deserialization of types used in the A2A protocol.
/// </summary>
public static partial class A2AJsonUtilities
{
    /// <summary>Gets the singleton used as the default in <see cref="JsonSerializerOptions"/>.</summary>
    public static JsonSerializerOptions DefaultOptions { get; } = CreateDefaultOptions();

    /// <summary>Creates the default <see cref="JsonSerializerOptions"/>.</summary>
    private static JsonSerializerOptions CreateDefaultOptions()
    {
        // Copy the configuration from the source generated context.
        JsonSerializerOptions options = new(JsonContext.Default.Options)
        {
            // Chain with the resolver that can handle contextual AdditionalProperties (in .NET 9+)
            TypeInfoResolver = JsonTypeInfoResolver.Combine(JsonContext.Default, new AdditionalPropertiesResolver())
        };

        // Freeze the options because DefaultOptions is one shared instance handed to every caller;
        // afterwards any attempt to change a setting or resolver throws InvalidOperationException,
        // so callers who need different settings must copy it with new
        // JsonSerializerOptions(DefaultOptions). The copy keeps the context's web naming, null
        // omission, numbers read from strings and out-of-order metadata. In the combined resolver,
        // JsonContext is asked first and AdditionalPropertiesResolver only sees a type when the
        // context returns no metadata for it.
        options.MakeReadOnly();
        // Callers get the frozen instance, whose metadata stays cached across serializations.
        return options;
    }

    /// <summary>
    /// Source generated serialization metadata for the types exchanged in the A2A protocol.
    /// </summary>
    [SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "Required for source generation")]
    [JsonSourceGenerationOptions(JsonSerializerDefaults.Web,
        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
        NumberHandling = JsonNumberHandling.AllowReadingFromString,
        AllowOutOfOrderMetadataProperties = true)]
    [JsonSerializable(typeof(JsonRpcResponse))]
    [JsonSerializable(typeof(JsonRpcRequest))]
    [JsonSerializable(typeof(JsonRpcId))]
    [JsonSerializable(typeof(A2AEvent))]
    [JsonSerializable(typeof(A2AResponse))]
    [JsonSerializable(typeof(AgentCard))]
    [JsonSerializable(typeof(AgentTask))]
    [JsonSerializable(typeof(List<TaskPushNotificationConfig>))]
    [JsonSerializable(typeof(GetTaskPushNotificationConfigParams))]
    [JsonSerializable(typeof(MessageSendParams))]
    [JsonSerializable(typeof(JsonRpcError))]
    [JsonSerializable(typeof(TaskQueryParams))]
    [JsonSerializable(typeof(TaskIdParams))]
    [JsonSerializable(typeof(TaskPushNotificationConfig))]
    [JsonSerializable(typeof(Dictionary<string, JsonElement>))]
    internal sealed partial class JsonContext : JsonSerializerContext;
}
