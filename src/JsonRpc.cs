using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace A2A;

/// <summary>The A2A protocol's JSON-RPC method names.</summary>
public static class A2AMethods
{
    /// <summary>Sends a message.</summary>
    public const string MessageSend = "message/send";

    /// <summary>Sends a message and streams the events that follow.</summary>
    public const string MessageStream = "message/stream";

    /// <summary>Reads a task.</summary>
    public const string TasksGet = "tasks/get";

    /// <summary>Cancels a task.</summary>
    public const string TasksCancel = "tasks/cancel";

    /// <summary>Sets a task's push-notification config.</summary>
    public const string TasksPushNotificationConfigSet = "tasks/pushNotificationConfig/set";

    /// <summary>Reads a task's push-notification config.</summary>
    public const string TasksPushNotificationConfigGet = "tasks/pushNotificationConfig/get";

    /// <summary>Lists a task's push-notification configs.</summary>
    public const string TasksPushNotificationConfigList = "tasks/pushNotificationConfig/list";

    /// <summary>Deletes a task's push-notification configs.</summary>
    public const string TasksPushNotificationConfigDelete = "tasks/pushNotificationConfig/delete";

    /// <summary>Streams a task's events again.</summary>
    public const string TasksResubscribe = "tasks/resubscribe";
}

/// <summary>A JSON-RPC 2.0 request.</summary>
public sealed class JsonRpcRequest
{
    /// <summary>The protocol version, "2.0".</summary>
    [JsonPropertyName("jsonrpc")]
    public string JsonRpc { get; set; } = "2.0";

    /// <summary>The request's id.</summary>
    public JsonRpcId Id { get; set; }

    /// <summary>The method to call.</summary>
    public string Method { get; set; } = string.Empty;

    /// <summary>The method's parameters.</summary>
    public JsonNode? Params { get; set; }
}

/// <summary>A JSON-RPC 2.0 response: a result or an error.</summary>
public sealed class JsonRpcResponse
{
    /// <summary>The protocol version, "2.0".</summary>
    [JsonPropertyName("jsonrpc")]
    public string JsonRpc { get; set; } = "2.0";

    /// <summary>The id of the request answered.</summary>
    public JsonRpcId Id { get; set; }

    /// <summary>The method's result.</summary>
    public JsonNode? Result { get; set; }

    /// <summary>The error, when the call failed.</summary>
    public JsonRpcError? Error { get; set; }
}

/// <summary>A JSON-RPC 2.0 error.</summary>
public sealed class JsonRpcError
{
    /// <summary>The error's code.</summary>
    public int Code { get; set; }

    /// <summary>What went wrong.</summary>
    public string Message { get; set; } = string.Empty;

    /// <summary>More about the error.</summary>
    public JsonNode? Data { get; set; }
}

/// <summary>A JSON-RPC id: a string or a number on the wire.</summary>
[JsonConverter(typeof(Converter))]
public readonly struct JsonRpcId
{
    /// <summary>Creates a string id.</summary>
    public JsonRpcId(string value) => AsString = value;

    /// <summary>Creates a number id.</summary>
    public JsonRpcId(long value) => AsNumber = value;

    /// <summary>The id, when it is a string.</summary>
    public string? AsString { get; }

    /// <summary>The id, when it is a number.</summary>
    public long? AsNumber { get; }

    private sealed class Converter : JsonConverter<JsonRpcId>
    {
        public override JsonRpcId Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options) => reader.TokenType switch
        {
            JsonTokenType.String => new(reader.GetString()!),
            JsonTokenType.Number => new(reader.GetInt64()),
            JsonTokenType.Null => default,
            _ => throw new JsonException("A JSON-RPC id is a string, a number or null."),
        };

        public override void Write(Utf8JsonWriter writer, JsonRpcId value, JsonSerializerOptions options)
        {
            if (value.AsString is not null)
            {
                writer.WriteStringValue(value.AsString);
            }
            else if (value.AsNumber is long number)
            {
                writer.WriteNumberValue(number);
            }
            else
            {
                writer.WriteNullValue();
            }
        }
    }
}
