using System.Text.Json;
using System.Text.Json.Serialization;

namespace A2A;

/// <summary>Describes an agent: who it is, where it is reached and what it can do.</summary>
public sealed class AgentCard
{
    /// <summary>The agent's name.</summary>
    public string Name { get; set; } = string.Empty;

    /// <summary>What the agent does.</summary>
    public string Description { get; set; } = string.Empty;

    /// <summary>The URL the agent is reached at over its preferred transport.</summary>
    public string Url { get; set; } = string.Empty;

    /// <summary>A URL of the agent's icon.</summary>
    public string? IconUrl { get; set; }

    /// <summary>Who provides the agent.</summary>
    public AgentProvider? Provider { get; set; }

    /// <summary>The agent's version.</summary>
    public string Version { get; set; } = string.Empty;

    /// <summary>The version of the protocol the agent speaks.</summary>
    public string ProtocolVersion { get; set; } = "0.3.0";

    /// <summary>A URL of the agent's documentation.</summary>
    public string? DocumentationUrl { get; set; }

    /// <summary>The optional protocol features the agent supports.</summary>
    public AgentCapabilities Capabilities { get; set; } = new();

    /// <summary>The security schemes, by name.</summary>
    public Dictionary<string, SecurityScheme>? SecuritySchemes { get; set; }

    /// <summary>The security requirements: scheme names and their scopes.</summary>
    public List<Dictionary<string, string[]>>? Security { get; set; }

    /// <summary>The media types the agent accepts.</summary>
    public List<string> DefaultInputModes { get; set; } = [];

    /// <summary>The media types the agent produces.</summary>
    public List<string> DefaultOutputModes { get; set; } = [];

    /// <summary>The agent's skills.</summary>
    public List<AgentSkill> Skills { get; set; } = [];

    /// <summary>Whether an authenticated caller can get a more detailed card.</summary>
    public bool SupportsAuthenticatedExtendedCard { get; set; }

    /// <summary>Other transports and URLs the agent is reached at.</summary>
    public List<AgentInterface>? AdditionalInterfaces { get; set; }

    /// <summary>The transport of <see cref="Url"/>.</summary>
    public AgentTransport PreferredTransport { get; set; }

    /// <summary>Signatures of the card.</summary>
    public List<AgentCardSignature>? Signatures { get; set; }
}

/// <summary>The organization that provides an agent.</summary>
public sealed class AgentProvider
{
    /// <summary>The organization's name.</summary>
    public string Organization { get; set; } = string.Empty;

    /// <summary>The organization's URL.</summary>
    public string Url { get; set; } = string.Empty;
}

/// <summary>The optional protocol features an agent supports.</summary>
public sealed class AgentCapabilities
{
    /// <summary>Whether the agent streams events.</summary>
    public bool Streaming { get; set; }

    /// <summary>Whether the agent sends push notifications.</summary>
    public bool PushNotifications { get; set; }

    /// <summary>Whether the agent keeps the history of a task's states.</summary>
    public bool StateTransitionHistory { get; set; }

    /// <summary>The protocol extensions the agent supports.</summary>
    public List<AgentExtension>? Extensions { get; set; }
}

/// <summary>A protocol extension an agent supports.</summary>
public sealed class AgentExtension
{
    /// <summary>The extension's URI.</summary>
    public string? Uri { get; set; }

    /// <summary>What the extension does.</summary>
    public string? Description { get; set; }

    /// <summary>Whether a client must support the extension.</summary>
    public bool Required { get; set; }

    /// <summary>The extension's settings.</summary>
    public Dictionary<string, JsonElement>? Params { get; set; }
}

/// <summary>A security scheme; the members of its type other than type and description are kept as they are.</summary>
public sealed class SecurityScheme
{
    /// <summary>The scheme's type, such as "apiKey", "http", "oauth2" or "openIdConnect".</summary>
    public string Type { get; set; } = string.Empty;

    /// <summary>What the scheme is.</summary>
    public string? Description { get; set; }

    /// <summary>The scheme's other members.</summary>
    [JsonExtensionData]
    public Dictionary<string, JsonElement>? AdditionalProperties { get; set; }
}

/// <summary>A skill of an agent.</summary>
public sealed class AgentSkill
{
    /// <summary>The skill's id.</summary>
    public string Id { get; set; } = string.Empty;

    /// <summary>The skill's name.</summary>
    public string Name { get; set; } = string.Empty;

    /// <summary>What the skill does.</summary>
    public string Description { get; set; } = string.Empty;

    /// <summary>Keywords for the skill.</summary>
    public List<string> Tags { get; set; } = [];

    /// <summary>Example requests.</summary>
    public List<string>? Examples { get; set; }

    /// <summary>The media types the skill accepts, where they differ from the card's.</summary>
    public List<string>? InputModes { get; set; }

    /// <summary>The media types the skill produces, where they differ from the card's.</summary>
    public List<string>? OutputModes { get; set; }

    /// <summary>The security requirements of the skill.</summary>
    public List<Dictionary<string, string[]>>? Security { get; set; }
}

/// <summary>A URL and the transport an agent is reached over there.</summary>
public sealed class AgentInterface
{
    /// <summary>The transport.</summary>
    public required AgentTransport Transport { get; set; }

    /// <summary>The URL.</summary>
    public required string Url { get; set; }
}

/// <summary>The transports an agent may be reached over.</summary>
[JsonConverter(typeof(JsonStringEnumConverter<AgentTransport>))]
public enum AgentTransport
{
    /// <summary>JSON-RPC 2.0 over HTTP.</summary>
    [JsonStringEnumMemberName("JSONRPC")]
    JsonRpc,

    /// <summary>gRPC.</summary>
    [JsonStringEnumMemberName("GRPC")]
    Grpc,

    /// <summary>JSON over HTTP.</summary>
    [JsonStringEnumMemberName("HTTP+JSON")]
    HttpJson,
}

/// <summary>A JSON Web Signature of an agent card.</summary>
public sealed class AgentCardSignature
{
    /// <summary>The protected header, base64url-encoded.</summary>
    public string Protected { get; set; } = string.Empty;

    /// <summary>The signature, base64url-encoded.</summary>
    public string Signature { get; set; } = string.Empty;

    /// <summary>The unprotected header.</summary>
    public Dictionary<string, object?>? Header { get; set; }
}
