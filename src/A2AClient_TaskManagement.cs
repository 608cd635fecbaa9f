/*
 * Handles task and push-notification operations: each issues one JSON-RPC call named by an
 * A2AMethods constant, passing the params with matching source-generated type info, then converts
 * the reply. Get and cancel narrow the converted value to AgentTask, the set and get of push
 * configs narrow it to TaskPushNotificationConfig, and list narrows it to
 * List<TaskPushNotificationConfig>. A null or differently typed value raises
 * InvalidOperationException naming the method. Delete discards the converted value, and
 * resubscription returns a stream of A2AEvent items instead of a single reply.
 */
using System.Text.Json;

namespace A2A;
/// <summary>
/// A2A Protocol Specification: https://a2a-protocol.org/latest/specification/
/// </summary>
public sealed partial class A2AClient
{

    /// <inheritdoc />
    public async Task<AgentTask> GetTaskAsync(TaskQueryParams @params, CancellationToken cancellationToken = default)
    {
        JsonRpcResponse jsonRpcResponse = await SendJsonRpcRequestAsync(
            A2AMethods.TasksGet,
            @params,
            A2AJsonUtilities.JsonContext.Default.TaskQueryParams,
            cancellationToken).ConfigureAwait(false);

        // The as cast yields null when the conversion returns any A2AResponse other than an
        // AgentTask, so a reply of the wrong kind throws just like a missing one.
        return ConvertResponseToA2AResponse(jsonRpcResponse) as AgentTask ?? throw new InvalidOperationException($"Invalid response for {A2AMethods.TasksGet}.");
    }

    /// <inheritdoc />
    public async Task<AgentTask> CancelTaskAsync(TaskIdParams @params, CancellationToken cancellationToken = default)
    {
        JsonRpcResponse jsonRpcResponse = await SendJsonRpcRequestAsync(
            A2AMethods.TasksCancel,
            @params,
            A2AJsonUtilities.JsonContext.Default.TaskIdParams,
            cancellationToken).ConfigureAwait(false);

        // Cancellation reports its outcome as an AgentTask; a reply of any other type is treated
        // as invalid.
        return ConvertResponseToA2AResponse(jsonRpcResponse) as AgentTask ?? throw new InvalidOperationException($"Invalid response for {A2AMethods.TasksCancel}.");
    }

    /// <inheritdoc />
    public async Task<TaskPushNotificationConfig> SetPushNotificationAsync(TaskPushNotificationConfig @params, CancellationToken cancellationToken = default)
    {
        // The config is sent as the params itself, and the reply is expected back as the same
        // type.
        JsonRpcResponse jsonRpcResponse = await SendJsonRpcRequestAsync(
            A2AMethods.TasksPushNotificationConfigSet,
            @params,
            A2AJsonUtilities.JsonContext.Default.TaskPushNotificationConfig,
            cancellationToken).ConfigureAwait(false);

        return ConvertResponseToA2AResponse(jsonRpcResponse) as TaskPushNotificationConfig ?? throw new InvalidOperationException($"Invalid response for {A2AMethods.TasksPushNotificationConfigSet}.");
    }

    /// <inheritdoc />
    public async Task<TaskPushNotificationConfig> GetPushNotificationAsync(GetTaskPushNotificationConfigParams @params, CancellationToken cancellationToken = default)
    {
        JsonRpcResponse jsonRpcResponse = await SendJsonRpcRequestAsync(
            A2AMethods.TasksPushNotificationConfigGet,
            @params,
            A2AJsonUtilities.JsonContext.Default.GetTaskPushNotificationConfigParams,
            cancellationToken).ConfigureAwait(false);

        return ConvertResponseToA2AResponse(jsonRpcResponse) as TaskPushNotificationConfig ?? throw new InvalidOperationException($"Invalid response for {A2AMethods.TasksPushNotificationConfigGet}.");
    }

    /// <inheritdoc />
    public async Task<List<TaskPushNotificationConfig>> ListPushNotificationAsync(TaskIdParams @params, CancellationToken cancellationToken = default)
    {
        // The list request carries only TaskIdParams, so configs are selected by task id alone.
        JsonRpcResponse jsonRpcResponse = await SendJsonRpcRequestAsync(
            A2AMethods.TasksPushNotificationConfigList,
            @params,
            A2AJsonUtilities.JsonContext.Default.TaskIdParams,
            cancellationToken).ConfigureAwait(false);

        // An empty list is still non-null and returns normally; only a null result or one that is
        // not a List<TaskPushNotificationConfig> throws.
        return ConvertResponseToA2AResponse(jsonRpcResponse) as List<TaskPushNotificationConfig> ?? throw new InvalidOperationException($"Invalid response for {A2AMethods.TasksPushNotificationConfigList}.");
    }

    /// <inheritdoc />
    public async Task DeletePushNotificationAsync(TaskIdParams @params, CancellationToken cancellationToken = default)
    {
        // Deletion sends the same TaskIdParams shape as listing, under its own method name.
        JsonRpcResponse jsonRpcResponse = await SendJsonRpcRequestAsync(
            A2AMethods.TasksPushNotificationConfigDelete,
            @params,
            A2AJsonUtilities.JsonContext.Default.TaskIdParams,
            cancellationToken).ConfigureAwait(false);

        // The converted value is discarded, so unlike the other methods a null or mismatched
        // result raises no InvalidOperationException here.
        ConvertResponseToA2AResponse(jsonRpcResponse);
    }

    /// <inheritdoc />
    public IAsyncEnumerable<A2AEvent> SubscribeToTaskAsync(TaskIdParams @params, CancellationToken cancellationToken = default) =>
        SendJsonRpcStreamingRequestAsync(
            A2AMethods.TasksResubscribe,
            @params,
            A2AJsonUtilities.JsonContext.Default.TaskIdParams,
            static json => json.Deserialize(A2AJsonUtilities.JsonContext.Default.A2AEvent)!,
            cancellationToken);
}
