/*
 * Sends JSON-RPC requests by HTTP POST to one agent URL and turns the replies into protocol
 * objects. PostAsync wraps the params in a request with a fresh GUID id, posts it with the wanted
 * Accept type, and returns the response only when its status is a success. SendJsonRpcRequestAsync
 * reads the body as one JsonRpcResponse, while SendJsonRpcStreamingRequestAsync reads it as
 * server-sent events and yields one selected result per event. GetResult turns a JSON-RPC error
 * into InvalidOperationException, and every body goes through
 * A2AJsonUtilities.JsonContext.Default.
 */
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Net.ServerSentEvents;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization.Metadata;

namespace A2A;

public sealed partial class A2AClient
{
    /// <summary>
    /// Every instance built without an HttpClient uses this one, so those clients share one
    /// connection pool.
    /// </summary>
    private static readonly HttpClient s_sharedClient = new();

    private readonly Uri _baseUrl;
    /// <summary>
    /// Nothing here disposes it, so an HttpClient passed in stays owned by the caller.
    /// </summary>
    private readonly HttpClient _httpClient;

    /// <summary>Creates a client for the agent at <paramref name="baseUrl"/>.</summary>
    /// <param name="baseUrl">The URL the agent takes JSON-RPC requests at.</param>
    /// <param name="httpClient">The HTTP client to send them with; a shared one when none is given.</param>
    public A2AClient(Uri baseUrl, HttpClient? httpClient = null)
    {
        _baseUrl = baseUrl;
        _httpClient = httpClient ?? s_sharedClient;
    }

    private async Task<JsonRpcResponse> SendJsonRpcRequestAsync<TInput>(
        string method,
        TInput @params,
        JsonTypeInfo<TInput> paramsTypeInfo,
        CancellationToken cancellationToken)
    {
        using HttpResponseMessage response = await PostAsync(method, @params, paramsTypeInfo, "application/json", cancellationToken).ConfigureAwait(false);
        // The whole body is read before the using disposes the response. A JSON null body becomes
        // InvalidOperationException naming the method, and an error reply is returned as it is for
        // GetResult to check.
        return await response.Content.ReadFromJsonAsync(A2AJsonUtilities.JsonContext.Default.JsonRpcResponse, cancellationToken).ConfigureAwait(false)
            ?? throw new InvalidOperationException($"Empty response for {method}.");
    }

    /// <summary>
    /// The response and its stream stay open across yields and are disposed when the caller stops
    /// enumerating or the stream ends.
    /// </summary>
    private async IAsyncEnumerable<TOutput> SendJsonRpcStreamingRequestAsync<TInput, TOutput>(
        string method,
        TInput @params,
        JsonTypeInfo<TInput> paramsTypeInfo,
        Func<JsonNode?, TOutput> resultSelector,
        [EnumeratorCancellation] CancellationToken cancellationToken)
    {
        using HttpResponseMessage response = await PostAsync(method, @params, paramsTypeInfo, "text/event-stream", cancellationToken).ConfigureAwait(false);
        using Stream stream = await response.Content.ReadAsStreamAsync(cancellationToken).ConfigureAwait(false);

        // Each event's data is one JSON-RPC response.
        await foreach (SseItem<string> item in SseParser.Create(stream).EnumerateAsync(cancellationToken).ConfigureAwait(false))
        {
            // Each event is parsed on its own; an event whose data is the literal null ends the
            // enumeration with InvalidOperationException.
            JsonRpcResponse jsonRpcResponse = JsonSerializer.Deserialize(item.Data, A2AJsonUtilities.JsonContext.Default.JsonRpcResponse)
                ?? throw new InvalidOperationException($"Empty event for {method}.");
            // GetResult throws on the first error event, so no later event is read; an absent
            // result reaches the selector as null.
            yield return resultSelector(GetResult(jsonRpcResponse));
        }
    }

    private async Task<HttpResponseMessage> PostAsync<TInput>(
        string method,
        TInput @params,
        JsonTypeInfo<TInput> paramsTypeInfo,
        string accept,
        CancellationToken cancellationToken)
    {
        // Each call gets a new GUID id; the methods here do not compare the reply's id with it.
        JsonRpcRequest request = new()
        {
            Id = new JsonRpcId(Guid.NewGuid().ToString()),
            Method = method,
            Params = JsonSerializer.SerializeToNode(@params, paramsTypeInfo),
        };

        using HttpRequestMessage httpRequest = new(HttpMethod.Post, _baseUrl)
        {
            Content = JsonContent.Create(request, A2AJsonUtilities.JsonContext.Default.JsonRpcRequest),
        };
        // The value is application/json for a single reply and text/event-stream for a streaming
        // one.
        httpRequest.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue(accept));

        // ResponseHeadersRead returns once the headers arrive, so an event stream can be read as
        // it comes instead of being buffered whole.
        HttpResponseMessage response = await _httpClient.SendAsync(httpRequest, HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
        try
        {
            // On a non-success status the response is disposed before the HttpRequestException
            // goes on, because no caller will receive it to dispose.
            response.EnsureSuccessStatusCode();
        }
        catch
        {
            response.Dispose();
            throw;
        }

        return response;
    }

    /// <summary>
    /// Reads a response's result as the protocol type its JSON shows: an object with "kind" is an
    /// <see cref="A2AResponse"/>, another object a <see cref="TaskPushNotificationConfig"/>, an
    /// array a list of them, and anything else null.
    /// </summary>
    private static dynamic? ConvertResponseToA2AResponse(JsonRpcResponse response) => GetResult(response) switch
    {
        JsonObject result when result.ContainsKey("kind") => result.Deserialize(A2AJsonUtilities.JsonContext.Default.A2AResponse),
        JsonObject result => result.Deserialize(A2AJsonUtilities.JsonContext.Default.TaskPushNotificationConfig),
        JsonArray result => result.Deserialize(A2AJsonUtilities.JsonContext.Default.ListTaskPushNotificationConfig),
        _ => null,
    };

    /// <summary>
    /// An error member wins over any result. Example: code -32600 with message "Invalid Request"
    /// gives "JSON-RPC error -32600: Invalid Request".
    /// </summary>
    private static JsonNode? GetResult(JsonRpcResponse response) => response.Error is { } error
        ? throw new InvalidOperationException($"JSON-RPC error {error.Code}: {error.Message}")
        : response.Result;
}
