/*
 * Sends a message to an agent over JSON-RPC, either as one request or as a stream. The single
 * request converts its reply to an A2AResponse. The streaming path deserializes each JSON item
 * into an A2AEvent. Both paths pass the params with their source-generated JSON type info.
 */
using System.Text.Json;

namespace A2A;

/// <summary>
/// A2A Protocol Specification: https://a2a-protocol.org/latest/specification/
/// </summary>
public sealed partial class A2AClient
{
    /// <inheritdoc />
    public async Task<A2AResponse> SendMessageAsync(MessageSendParams @params, CancellationToken cancellationToken = default)
    {
        // ConfigureAwait(false) lets the conversion below resume on any thread instead of the
        // caller's captured context.
        JsonRpcResponse jsonRpcResponse = await SendJsonRpcRequestAsync(
            A2AMethods.MessageSend,
            @params,
            A2AJsonUtilities.JsonContext.Default.MessageSendParams,
            cancellationToken).ConfigureAwait(false);

        // A null conversion result becomes an InvalidOperationException naming the method; any
        // non-null A2AResponse is returned without narrowing to a specific subtype.
        return ConvertResponseToA2AResponse(jsonRpcResponse) ?? throw new InvalidOperationException($"Invalid response for {A2AMethods.MessageSend}.");
    }

    /// <inheritdoc />
    public IAsyncEnumerable<A2AEvent> SendMessageStreamingAsync(MessageSendParams @params, CancellationToken cancellationToken = default) =>
        SendJsonRpcStreamingRequestAsync(
            A2AMethods.MessageStream,
            @params,
            A2AJsonUtilities.JsonContext.Default.MessageSendParams,
            static json => json.Deserialize(A2AJsonUtilities.JsonContext.Default.A2AEvent)!,
            cancellationToken);
}
