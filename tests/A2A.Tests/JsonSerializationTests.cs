/*
 * Pins the JSON shape of the A2A types under A2AJsonUtilities.DefaultOptions: protocol property
 * and enum names, the "kind" field that picks a subtype when reading through A2AEvent, and the
 * inputs that must be refused. Card and Task build nearly fully populated values, which the
 * round-trip tests write, inspect as JsonNode and read back. Two further tests compare the
 * source-generated context with the metadata writer and check that a converter added to the
 * options overrides the context.
 */
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace A2A.Tests;

public class JsonSerializationTests
{
    /// <summary>
    /// A shared options instance; tests that need other settings copy it first with new(Options)
    /// rather than changing it.
    /// </summary>
    private static readonly JsonSerializerOptions Options = A2AJsonUtilities.DefaultOptions;

    /// <summary>
    /// Extension params and security-scheme extras are JsonElement values so that they come out as
    /// plain JSON. The signature strings are only compared as text.
    /// </summary>
    internal static AgentCard Card() => new()
    {
        Name = "Echo",
        Description = "Repeats what it is told.",
        Url = "http://localhost/a2a",
        Provider = new() { Organization = "Example Org", Url = "http://localhost" },
        Version = "1.0",
        Capabilities = new()
        {
            Streaming = true,
            Extensions = [new() { Uri = "urn:ext", Required = true, Params = new() { ["depth"] = JsonSerializer.SerializeToElement(2) } }],
        },
        SecuritySchemes = new() { ["key"] = new() { Type = "apiKey", AdditionalProperties = new() { ["in"] = JsonSerializer.SerializeToElement("header") } } },
        Security = [new() { ["key"] = ["read"] }],
        DefaultInputModes = ["text/plain"],
        DefaultOutputModes = ["text/plain"],
        Skills = [new() { Id = "echo", Name = "Echo", Description = "Echoes text", Tags = ["echo"], Examples = ["hello"] }],
        AdditionalInterfaces = [new() { Transport = AgentTransport.HttpJson, Url = "http://localhost/rest" }],
        PreferredTransport = AgentTransport.JsonRpc,
        Signatures = [new() { Protected = "eyJhbGciOiJFUzI1NiJ9", Signature = "c2ln", Header = new() { ["kid"] = "k1" } }],
    };

    /// <summary>
    /// A fixed UTC timestamp, so the round trip can compare it exactly.
    /// </summary>
    internal static AgentTask Task() => new()
    {
        Id = "t1",
        ContextId = "c1",
        Status = new() { State = TaskState.InputRequired, Timestamp = new DateTimeOffset(2026, 1, 2, 3, 4, 5, TimeSpan.Zero) },
        History = [new() { Role = MessageRole.User, MessageId = "m1", Parts = [new TextPart { Text = "hi" }] }],
        Artifacts = [new() { ArtifactId = "a1", Name = "echo", Parts = [new TextPart { Text = "echo: hi" }] }],
        Metadata = new() { ["source"] = JsonSerializer.SerializeToElement("test") },
    };

    [Fact]
    public void AgentCard_RoundTripsWithProtocolNames()
    {
        string json = JsonSerializer.Serialize(Card(), Options);
        JsonNode node = JsonNode.Parse(json)!;

        Assert.Equal("Example Org", (string?)node["provider"]!["organization"]);
        Assert.True((bool)node["capabilities"]!["streaming"]!);
        // PushNotifications and ProtocolVersion are never set in Card, yet the first is written as
        // false and the second as 0.3.0, so both are written from their defaults.
        Assert.False((bool)node["capabilities"]!["pushNotifications"]!);
        Assert.Equal("urn:ext", (string?)node["capabilities"]!["extensions"]![0]!["uri"]);
        Assert.Equal(2, (int)node["capabilities"]!["extensions"]![0]!["params"]!["depth"]!);
        // The scheme's AdditionalProperties are flattened into the scheme object, so "in" sits
        // directly on it rather than under a nested key.
        Assert.Equal("header", (string?)node["securitySchemes"]!["key"]!["in"]);
        Assert.Equal("read", (string?)node["security"]![0]!["key"]![0]);
        Assert.Equal("hello", (string?)node["skills"]![0]!["examples"]![0]);
        // Transport values use the protocol's spellings: HttpJson is written as HTTP+JSON and
        // JsonRpc as JSONRPC.
        Assert.Equal("HTTP+JSON", (string?)node["additionalInterfaces"]![0]!["transport"]);
        Assert.Equal("JSONRPC", (string?)node["preferredTransport"]);
        Assert.Equal("k1", (string?)node["signatures"]![0]!["header"]!["kid"]);
        Assert.Equal("0.3.0", (string?)node["protocolVersion"]);
        // IconUrl is unset; the JsonNode indexer gives null whether the property is left out or
        // written as null, so either passes.
        Assert.Null(node["iconUrl"]);

        AgentCard card = JsonSerializer.Deserialize<AgentCard>(json, Options)!;
        Assert.Equal("Echo", card.Name);
        Assert.Equal("Example Org", card.Provider!.Organization);
        Assert.True(card.Capabilities.Extensions![0].Required);
        Assert.Equal("apiKey", card.SecuritySchemes!["key"].Type);
        Assert.Equal("header", card.SecuritySchemes["key"].AdditionalProperties!["in"].GetString());
        Assert.Equal(["read"], card.Security![0]["key"]);
        Assert.Equal("Echoes text", card.Skills[0].Description);
        Assert.Equal(AgentTransport.HttpJson, card.AdditionalInterfaces![0].Transport);
        Assert.Equal("http://localhost/rest", card.AdditionalInterfaces[0].Url);
        Assert.Equal("c2ln", card.Signatures![0].Signature);
        Assert.Equal("k1", card.Signatures[0].Header!["kid"]!.ToString());
    }

    [Fact]
    public void AgentTask_RoundTripsWithKindFirst()
    {
        string json = JsonSerializer.Serialize(Task(), Options);
        // The discriminator must be the very first property, ahead of id.
        Assert.StartsWith("{\"kind\":\"task\",\"id\":\"t1\"", json);
        JsonNode node = JsonNode.Parse(json)!;
        Assert.Equal("input-required", (string?)node["status"]!["state"]);
        Assert.Equal("user", (string?)node["history"]![0]!["role"]);
        Assert.Equal("text", (string?)node["history"]![0]!["parts"]![0]!["kind"]);
        Assert.Equal("echo: hi", (string?)node["artifacts"]![0]!["parts"]![0]!["text"]);

        // Reading through the base type A2AEvent picks AgentTask because kind is "task".
        AgentTask task = Assert.IsType<AgentTask>(JsonSerializer.Deserialize<A2AEvent>(json, Options));
        Assert.Equal("c1", task.ContextId);
        Assert.Equal(TaskState.InputRequired, task.Status.State);
        Assert.Equal(new DateTimeOffset(2026, 1, 2, 3, 4, 5, TimeSpan.Zero), task.Status.Timestamp);
        Assert.Equal("hi", Assert.IsType<TextPart>(task.History![0].Parts[0]).Text);
        Assert.Equal("echo: hi", Assert.IsType<TextPart>(task.Artifacts![0].Parts[0]).Text);
        Assert.Equal("test", task.Metadata!["source"].GetString());
    }

    [Theory]
    [InlineData("""{"kind":"task","id":"t","contextId":"c","status":{"state":"working"}}""", typeof(AgentTask))]
    [InlineData("""{"kind":"message","role":"agent","parts":[],"messageId":"m"}""", typeof(AgentMessage))]
    [InlineData("""{"kind":"status-update","taskId":"t","contextId":"c","status":{"state":"completed"},"final":true}""", typeof(TaskStatusUpdateEvent))]
    [InlineData("""{"kind":"artifact-update","taskId":"t","contextId":"c","artifact":{"artifactId":"a","parts":[]}}""", typeof(TaskArtifactUpdateEvent))]
    public void EachEventKind_ComesBackAsItsOwnType(string json, Type type)
    {
        // Each case is read through the base type and then written back as exactly the input text.
        // Property order, with kind first, and the omission of unset properties must therefore
        // both match.
        A2AEvent? value = JsonSerializer.Deserialize<A2AEvent>(json, Options);
        Assert.IsType(type, value);
        Assert.Equal(json, JsonSerializer.Serialize(value, Options));
    }

    [Theory]
    [InlineData("""{"kind":"message","role":"user","messageId":"m","parts":[{"text":"hi"}]}""", typeof(A2AEvent))]
    [InlineData("""{"id":"t","contextId":"c","status":{"state":"working"}}""", typeof(AgentTask))]
    [InlineData("""{"kind":"message","role":"user","messageId":"m","parts":[{"kind":"text"}]}""", typeof(A2AEvent))]
    [InlineData("""{"kind":"message","role":"user","messageId":"m","parts":[{"kind":"file"}]}""", typeof(A2AEvent))]
    [InlineData("""{"kind":"bogus"}""", typeof(A2AEvent))]
    [InlineData("""{"kind":"status-update","taskId":"t","contextId":"c","status":{"state":"working"}}""", typeof(A2AResponse))]
    public void MissingKindOrTextAndUnknownKinds_AreRefused(string json, Type type)
    {
        // The cases, in order, are: a part with no kind, a task with no kind read as AgentTask, a
        // text part with no text, a file part with nothing but its kind, an unknown kind, and a
        // status update lacking final read as A2AResponse. Each must throw JsonException rather
        // than yield a partial object.
        Assert.Throws<JsonException>(() => JsonSerializer.Deserialize(json, type, Options));
    }

    [Fact]
    public void FastPathWriter_AgreesWithMetadata()
    {
        // An encoder on the options rules the fast path out, so these options write from the metadata.
        JsonSerializerOptions metadataOnly = new(Options) { Encoder = JavaScriptEncoder.Default };
        // Serializing through the source-generated context's type info can take the fast path.
        var context = A2AJsonUtilities.JsonContext.Default;

        string card = JsonSerializer.Serialize(Card(), context.AgentCard);
        // The fast-path output must match the metadata writer's text exactly. Reading it back
        // through the context and writing it again must then give the same text.
        Assert.Equal(JsonSerializer.Serialize(Card(), metadataOnly), card);
        Assert.Equal(card, JsonSerializer.Serialize(JsonSerializer.Deserialize(card, context.AgentCard)!, context.AgentCard));

        string task = JsonSerializer.Serialize(Task(), context.AgentTask);
        Assert.Equal(JsonSerializer.Serialize(Task(), metadataOnly), task);
        Assert.Equal(task, JsonSerializer.Serialize(JsonSerializer.Deserialize(task, context.AgentTask)!, context.AgentTask));
    }

    /// <summary>
    /// Writes a skill as its bare id string and reads it back from a string token, so its effect on
    /// the output is easy to spot.
    /// </summary>
    private sealed class SkillIdConverter : JsonConverter<AgentSkill>
    {
        public override AgentSkill Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options) => new() { Id = reader.GetString()! };

        public override void Write(Utf8JsonWriter writer, AgentSkill value, JsonSerializerOptions options) => writer.WriteStringValue(value.Id);
    }

    [Fact]
    public void ConverterInTheOptions_WinsOverTheContextsMetadata()
    {
        JsonSerializerOptions options = new(Options);
        options.Converters.Add(new SkillIdConverter());

        // The options are copied from DefaultOptions, yet the converter added to Converters is
        // used for each AgentSkill in place of the context's metadata, so skills come out as plain
        // strings.
        string json = JsonSerializer.Serialize(Card(), options);

        Assert.Equal("echo", (string?)JsonNode.Parse(json)!["skills"]![0]);
        Assert.Equal("echo", JsonSerializer.Deserialize<AgentCard>(json, options)!.Skills[0].Id);
    }
}
