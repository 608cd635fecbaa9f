/*
 * Resolves System.Text.Json metadata for the protocol's types through one serializer context.
 * Options.GetTypeInfo reaches the explicit IJsonTypeInfoResolver.GetTypeInfo below. That method
 * returns hand-written metadata for a fixed list of types and reflection metadata for any other
 * type built only from this assembly's and two framework assemblies' types. For every other type
 * it returns null, so resolvers chained after it can answer. The typed properties cache each
 * answer on first read, and every lookup goes through Options, so results carry the same settings
 * as the options bound to the context. A converter placed in the options for a type replaces that
 * type's hand-written metadata.
 */
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace A2A;

public static partial class A2AJsonUtilities
{
    internal sealed partial class JsonContext : JsonSerializerContext, IJsonTypeInfoResolver
    {
        /// <summary>
        /// Web defaults give camelCase names and case-insensitive reading. On top of those,
        /// metadata properties may come after ordinary ones, null members are left out when
        /// writing, and numbers are also accepted from JSON strings, so "5" reads as 5. Default
        /// binds a copy of these options, so binding and first use leave this instance untouched.
        /// </summary>
        private static readonly JsonSerializerOptions s_defaultOptions = new(JsonSerializerDefaults.Web)
        {
            AllowOutOfOrderMetadataProperties = true,
            DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
            NumberHandling = JsonNumberHandling.AllowReadingFromString,
        };

        // The protocol's types without hand-written metadata, and the framework types they are
        // built of, get reflection metadata for the same options.
        private static readonly DefaultJsonTypeInfoResolver s_reflectionResolver = new();

        /// <summary>
        /// Names encoded once for the serialize handlers to write with Utf8JsonWriter. Each must
        /// equal the JsonPropertyName that its member has in the property metadata, or the direct
        /// writers and the metadata path would name the same member differently.
        /// </summary>
        private static readonly JsonEncodedText PropName_kind = JsonEncodedText.Encode("kind");
        private static readonly JsonEncodedText PropName_text = JsonEncodedText.Encode("text");
        private static readonly JsonEncodedText PropName_metadata = JsonEncodedText.Encode("metadata");
        private static readonly JsonEncodedText PropName_name = JsonEncodedText.Encode("name");
        private static readonly JsonEncodedText PropName_description = JsonEncodedText.Encode("description");
        private static readonly JsonEncodedText PropName_url = JsonEncodedText.Encode("url");
        private static readonly JsonEncodedText PropName_iconUrl = JsonEncodedText.Encode("iconUrl");
        private static readonly JsonEncodedText PropName_provider = JsonEncodedText.Encode("provider");
        private static readonly JsonEncodedText PropName_organization = JsonEncodedText.Encode("organization");
        private static readonly JsonEncodedText PropName_version = JsonEncodedText.Encode("version");
        private static readonly JsonEncodedText PropName_protocolVersion = JsonEncodedText.Encode("protocolVersion");
        private static readonly JsonEncodedText PropName_documentationUrl = JsonEncodedText.Encode("documentationUrl");
        private static readonly JsonEncodedText PropName_capabilities = JsonEncodedText.Encode("capabilities");
        private static readonly JsonEncodedText PropName_streaming = JsonEncodedText.Encode("streaming");
        private static readonly JsonEncodedText PropName_pushNotifications = JsonEncodedText.Encode("pushNotifications");
        private static readonly JsonEncodedText PropName_stateTransitionHistory = JsonEncodedText.Encode("stateTransitionHistory");
        private static readonly JsonEncodedText PropName_extensions = JsonEncodedText.Encode("extensions");
        private static readonly JsonEncodedText PropName_securitySchemes = JsonEncodedText.Encode("securitySchemes");
        private static readonly JsonEncodedText PropName_security = JsonEncodedText.Encode("security");
        private static readonly JsonEncodedText PropName_defaultInputModes = JsonEncodedText.Encode("defaultInputModes");
        private static readonly JsonEncodedText PropName_defaultOutputModes = JsonEncodedText.Encode("defaultOutputModes");
        private static readonly JsonEncodedText PropName_skills = JsonEncodedText.Encode("skills");
        private static readonly JsonEncodedText PropName_supportsAuthenticatedExtendedCard = JsonEncodedText.Encode("supportsAuthenticatedExtendedCard");
        private static readonly JsonEncodedText PropName_additionalInterfaces = JsonEncodedText.Encode("additionalInterfaces");
        private static readonly JsonEncodedText PropName_preferredTransport = JsonEncodedText.Encode("preferredTransport");
        private static readonly JsonEncodedText PropName_signatures = JsonEncodedText.Encode("signatures");
        private static readonly JsonEncodedText PropName_protected = JsonEncodedText.Encode("protected");
        private static readonly JsonEncodedText PropName_signature = JsonEncodedText.Encode("signature");
        private static readonly JsonEncodedText PropName_header = JsonEncodedText.Encode("header");
        private static readonly JsonEncodedText PropName_uri = JsonEncodedText.Encode("uri");
        private static readonly JsonEncodedText PropName_required = JsonEncodedText.Encode("required");
        private static readonly JsonEncodedText PropName_params = JsonEncodedText.Encode("params");
        private static readonly JsonEncodedText PropName_transport = JsonEncodedText.Encode("transport");
        private static readonly JsonEncodedText PropName_id = JsonEncodedText.Encode("id");
        private static readonly JsonEncodedText PropName_tags = JsonEncodedText.Encode("tags");
        private static readonly JsonEncodedText PropName_examples = JsonEncodedText.Encode("examples");
        private static readonly JsonEncodedText PropName_inputModes = JsonEncodedText.Encode("inputModes");
        private static readonly JsonEncodedText PropName_outputModes = JsonEncodedText.Encode("outputModes");
        private static readonly JsonEncodedText PropName_role = JsonEncodedText.Encode("role");
        private static readonly JsonEncodedText PropName_parts = JsonEncodedText.Encode("parts");
        private static readonly JsonEncodedText PropName_messageId = JsonEncodedText.Encode("messageId");
        private static readonly JsonEncodedText PropName_taskId = JsonEncodedText.Encode("taskId");
        private static readonly JsonEncodedText PropName_contextId = JsonEncodedText.Encode("contextId");
        private static readonly JsonEncodedText PropName_status = JsonEncodedText.Encode("status");
        private static readonly JsonEncodedText PropName_artifacts = JsonEncodedText.Encode("artifacts");
        private static readonly JsonEncodedText PropName_history = JsonEncodedText.Encode("history");

        /// <summary>
        /// Per-context caches behind the typed properties below; each stays null until its property
        /// is first read.
        /// </summary>
        private JsonTypeInfo<A2AEvent>? _A2AEvent;
        private JsonTypeInfo<A2AResponse>? _A2AResponse;
        private JsonTypeInfo<AgentCard>? _AgentCard;
        private JsonTypeInfo<AgentTask>? _AgentTask;
        private JsonTypeInfo<AgentTaskStatus>? _AgentTaskStatus;
        private JsonTypeInfo<AgentTransport>? _AgentTransport;
        private JsonTypeInfo<Dictionary<string, object>>? _DictionaryStringObject;
        private JsonTypeInfo<GetTaskPushNotificationConfigParams>? _GetTaskPushNotificationConfigParams;
        private JsonTypeInfo<JsonElement>? _JsonElement;
        private JsonTypeInfo<JsonRpcRequest>? _JsonRpcRequest;
        private JsonTypeInfo<JsonRpcResponse>? _JsonRpcResponse;
        private JsonTypeInfo<List<Artifact>>? _ListArtifact;
        private JsonTypeInfo<List<Part>>? _ListPart;
        private JsonTypeInfo<List<TaskPushNotificationConfig>>? _ListTaskPushNotificationConfig;
        private JsonTypeInfo<MessageRole>? _MessageRole;
        private JsonTypeInfo<MessageSendParams>? _MessageSendParams;
        private JsonTypeInfo<SecurityScheme>? _SecurityScheme;
        private JsonTypeInfo<TaskIdParams>? _TaskIdParams;
        private JsonTypeInfo<TaskPushNotificationConfig>? _TaskPushNotificationConfig;
        private JsonTypeInfo<TaskQueryParams>? _TaskQueryParams;

        /// <summary>The default context, with the options of its <see cref="JsonSourceGenerationOptionsAttribute"/>.</summary>
        public static JsonContext Default { get; } = new(new JsonSerializerOptions(s_defaultOptions));

        /// <summary>The options the metadata was written for.</summary>
        protected override JsonSerializerOptions? GeneratedSerializerOptions { get; } = s_defaultOptions;

        /// <summary>Creates a context that is bound to no options yet.</summary>
        public JsonContext() : base(null)
        {
        }

        /// <summary>Creates a context bound to <paramref name="options"/>.</summary>
        public JsonContext(JsonSerializerOptions options) : base(options)
        {
        }

        /// <summary>
        /// Each property asks Options for its type and keeps the answer. Options calls back into
        /// this context's resolver method, so A2AEvent, which has no branch there, gets reflection
        /// metadata and then honours the KindConverter on its type. The cast holds because Options
        /// returns a JsonTypeInfo&lt;T&gt; for typeof(T); Options.GetTypeInfo throws
        /// NotSupportedException when no resolver knows the type.
        /// </summary>
        public JsonTypeInfo<A2AEvent> A2AEvent => _A2AEvent ??= (JsonTypeInfo<A2AEvent>)Options.GetTypeInfo(typeof(A2AEvent));
        public JsonTypeInfo<A2AResponse> A2AResponse => _A2AResponse ??= (JsonTypeInfo<A2AResponse>)Options.GetTypeInfo(typeof(A2AResponse));
        public JsonTypeInfo<AgentCard> AgentCard => _AgentCard ??= (JsonTypeInfo<AgentCard>)Options.GetTypeInfo(typeof(AgentCard));
        public JsonTypeInfo<AgentTask> AgentTask => _AgentTask ??= (JsonTypeInfo<AgentTask>)Options.GetTypeInfo(typeof(AgentTask));
        public JsonTypeInfo<AgentTaskStatus> AgentTaskStatus => _AgentTaskStatus ??= (JsonTypeInfo<AgentTaskStatus>)Options.GetTypeInfo(typeof(AgentTaskStatus));
        public JsonTypeInfo<AgentTransport> AgentTransport => _AgentTransport ??= (JsonTypeInfo<AgentTransport>)Options.GetTypeInfo(typeof(AgentTransport));
        public JsonTypeInfo<GetTaskPushNotificationConfigParams> GetTaskPushNotificationConfigParams => _GetTaskPushNotificationConfigParams ??= (JsonTypeInfo<GetTaskPushNotificationConfigParams>)Options.GetTypeInfo(typeof(GetTaskPushNotificationConfigParams));
        /// <summary>
        /// JsonElement lives in the System.Text.Json assembly, one of the three assemblies
        /// IsBuiltOfProtocolTypes accepts, so its metadata comes from the reflection resolver with
        /// the built-in JsonElement handling.
        /// </summary>
        public JsonTypeInfo<JsonElement> JsonElement => _JsonElement ??= (JsonTypeInfo<JsonElement>)Options.GetTypeInfo(typeof(JsonElement));
        public JsonTypeInfo<JsonRpcRequest> JsonRpcRequest => _JsonRpcRequest ??= (JsonTypeInfo<JsonRpcRequest>)Options.GetTypeInfo(typeof(JsonRpcRequest));
        public JsonTypeInfo<JsonRpcResponse> JsonRpcResponse => _JsonRpcResponse ??= (JsonTypeInfo<JsonRpcResponse>)Options.GetTypeInfo(typeof(JsonRpcResponse));
        public JsonTypeInfo<List<Artifact>> ListArtifact => _ListArtifact ??= (JsonTypeInfo<List<Artifact>>)Options.GetTypeInfo(typeof(List<Artifact>));
        public JsonTypeInfo<List<Part>> ListPart => _ListPart ??= (JsonTypeInfo<List<Part>>)Options.GetTypeInfo(typeof(List<Part>));
        /// <summary>
        /// ConvertResponseToA2AResponse in A2AClient reads array results with this metadata;
        /// List&lt;&gt; and TaskPushNotificationConfig both pass IsBuiltOfProtocolTypes, so
        /// reflection supplies it.
        /// </summary>
        public JsonTypeInfo<List<TaskPushNotificationConfig>> ListTaskPushNotificationConfig => _ListTaskPushNotificationConfig ??= (JsonTypeInfo<List<TaskPushNotificationConfig>>)Options.GetTypeInfo(typeof(List<TaskPushNotificationConfig>));
        public JsonTypeInfo<MessageRole> MessageRole => _MessageRole ??= (JsonTypeInfo<MessageRole>)Options.GetTypeInfo(typeof(MessageRole));
        public JsonTypeInfo<MessageSendParams> MessageSendParams => _MessageSendParams ??= (JsonTypeInfo<MessageSendParams>)Options.GetTypeInfo(typeof(MessageSendParams));
        public JsonTypeInfo<SecurityScheme> SecurityScheme => _SecurityScheme ??= (JsonTypeInfo<SecurityScheme>)Options.GetTypeInfo(typeof(SecurityScheme));
        public JsonTypeInfo<TaskIdParams> TaskIdParams => _TaskIdParams ??= (JsonTypeInfo<TaskIdParams>)Options.GetTypeInfo(typeof(TaskIdParams));
        public JsonTypeInfo<TaskPushNotificationConfig> TaskPushNotificationConfig => _TaskPushNotificationConfig ??= (JsonTypeInfo<TaskPushNotificationConfig>)Options.GetTypeInfo(typeof(TaskPushNotificationConfig));
        public JsonTypeInfo<TaskQueryParams> TaskQueryParams => _TaskQueryParams ??= (JsonTypeInfo<TaskQueryParams>)Options.GetTypeInfo(typeof(TaskQueryParams));

        /// <inheritdoc />
        public override JsonTypeInfo? GetTypeInfo(Type type)
        {
            // Unlike Options.GetTypeInfo, TryGetTypeInfo reports an unknown type as false with a
            // null out value, so this override returns null instead of throwing.
            Options.TryGetTypeInfo(type, out JsonTypeInfo? typeInfo);
            return typeInfo;
        }

        /// <summary>
        /// The branches compare exact types in order, so only these closed types match. A subclass,
        /// or another closed generic such as Dictionary&lt;string, int&gt;, falls through to the
        /// last line.
        /// </summary>
        JsonTypeInfo? IJsonTypeInfoResolver.GetTypeInfo(Type type, JsonSerializerOptions options)
        {
            // Each branch builds for the options it was called with, not for Options, so the
            // metadata belongs to whichever options object asked.
            if (type == typeof(AgentCard))
            {
                return Create_AgentCard(options);
            }
            if (type == typeof(AgentCardSignature))
            {
                return Create_AgentCardSignature(options);
            }
            if (type == typeof(AgentExtension))
            {
                return Create_AgentExtension(options);
            }
            if (type == typeof(AgentInterface))
            {
                return Create_AgentInterface(options);
            }
            if (type == typeof(AgentSkill))
            {
                return Create_AgentSkill(options);
            }
            if (type == typeof(AgentTask))
            {
                return Create_AgentTask(options);
            }
            // KindConverter<Part> asks for TextPart here after it has read a part whose kind is
            // "text", and also when it writes a TextPart by its runtime type.
            if (type == typeof(TextPart))
            {
                return Create_TextPart(options);
            }
            // Because of this branch, AgentCard's securitySchemes member gets hand-written
            // metadata rather than reflection metadata.
            if (type == typeof(Dictionary<string, SecurityScheme>))
            {
                return Create_DictionaryStringSecurityScheme(options);
            }
            if (type == typeof(Dictionary<string, JsonElement>))
            {
                return Create_DictionaryStringJsonElement(options);
            }
            if (type == typeof(Dictionary<string, object>))
            {
                return Create_DictionaryStringObject(options);
            }
            if (type == typeof(Dictionary<string, string[]>))
            {
                return Create_DictionaryStringStringArray(options);
            }
            if (type == typeof(IDictionary<string, string>))
            {
                return Create_IDictionaryStringString(options);
            }
            if (type == typeof(List<AgentCardSignature>))
            {
                return Create_ListAgentCardSignature(options);
            }
            if (type == typeof(List<AgentExtension>))
            {
                return Create_ListAgentExtension(options);
            }
            if (type == typeof(List<AgentInterface>))
            {
                return Create_ListAgentInterface(options);
            }
            if (type == typeof(List<AgentMessage>))
            {
                return Create_ListAgentMessage(options);
            }
            if (type == typeof(List<AgentSkill>))
            {
                return Create_ListAgentSkill(options);
            }
            // Example: List<TaskPushNotificationConfig> takes List<> from the core assembly and
            // its argument from this one, so reflection metadata is returned. Dictionary<string,
            // T> with T from a caller's assembly gets null and is left to the next resolver.
            return IsBuiltOfProtocolTypes(type) ? s_reflectionResolver.GetTypeInfo(type, options) : null;
        }

        /// <summary>
        /// Whether a type is one of the protocol's or a framework type made of such types only. Any
        /// other type is left to the resolvers chained after this context.
        /// </summary>
        private static bool IsBuiltOfProtocolTypes(Type type) =>
            type.IsArray
                ? IsBuiltOfProtocolTypes(type.GetElementType()!)
                : (type.Assembly == typeof(JsonContext).Assembly || type.Assembly == typeof(object).Assembly || type.Assembly == typeof(JsonNode).Assembly)
                  && type.GetGenericArguments().All(IsBuiltOfProtocolTypes);

        /// <summary>
        /// Gives the metadata of a converter that the options carry for <typeparamref name="TJsonMetadataType"/>,
        /// which then wins over the hand-written metadata.
        /// </summary>
        private static bool TryGetTypeInfoForRuntimeCustomConverter<TJsonMetadataType>(JsonSerializerOptions options, out JsonTypeInfo<TJsonMetadataType> jsonTypeInfo)
        {
            // Converters are scanned in list order and the first one that can convert the type
            // wins, so an earlier converter shadows a later one for the same type.
            for (int i = 0; i < options.Converters.Count; i++)
            {
                JsonConverter converter = options.Converters[i];
                if (converter.CanConvert(typeof(TJsonMetadataType)))
                {
                    // A factory can stand for many types, so it is asked for the converter of this
                    // exact type before that converter is wrapped.
                    if (converter is JsonConverterFactory factory)
                    {
                        converter = factory.CreateConverter(typeof(TJsonMetadataType), options)!;
                    }

                    // The value info hands reading and writing of the whole type to that
                    // converter, so the property metadata and serialize handler that the Create_
                    // methods would build are skipped.
                    jsonTypeInfo = JsonMetadataServices.CreateValueInfo<TJsonMetadataType>(options, converter);
                    return true;
                }
            }

            // No converter applies; false with a null out value tells the Create_ method to build
            // its own object metadata.
            jsonTypeInfo = null!;
            return false;
        }
    }

    /// <summary>Reflection metadata for the types the context does not know, such as a caller's own types in metadata values.</summary>
    private sealed class AdditionalPropertiesResolver : DefaultJsonTypeInfoResolver;
}
