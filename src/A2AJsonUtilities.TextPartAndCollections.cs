/*
 * Supplies the System.Text.Json metadata and direct writers that the JsonContext resolver uses for
 * TextPart and for several dictionary and list types of the A2A model. Each Create_ factory first
 * lets TryGetTypeInfoForRuntimeCustomConverter supply type info when the options carry a
 * converter. Otherwise it builds dictionary or list metadata from an object creator and a
 * serialize handler, and then sets OriginatingResolver to this context. Each serialize handler
 * writes a JSON null for a null input; otherwise it opens an object or array, passes every entry
 * to an element handler or to JsonSerializer with one of the context's type infos, and closes it.
 * TextPartPropInit builds the per-property descriptors that the metadata path uses to read and
 * write TextPart.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace A2A;

/// <summary>
/// JSON serialization and deserialization utilities related to the Agent2Agent (A2A) Protocol.
/// </summary>
public static partial class A2AJsonUtilities
{
    internal sealed partial class JsonContext : JsonSerializerContext, IJsonTypeInfoResolver
    {
        /// <summary>
        /// Builds the three property descriptors for TextPart: text, kind and metadata. Kind and
        /// Metadata belong to the base type, so their getters and setters cast to Part and their
        /// DeclaringType is Part. The setters use the null-forgiving operator, so the nullability
        /// flags set after each descriptor is created decide whether a null is accepted.
        /// </summary>
        private static JsonPropertyInfo[] TextPartPropInit(JsonSerializerOptions options)
        {
            // The array length must equal the number of descriptors filled in below; adding a
            // property without raising it throws IndexOutOfRangeException.
            JsonPropertyInfo[] properties = new JsonPropertyInfo[3];

            JsonPropertyInfoValues<string> textInfo = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(TextPart),
                Converter = null,
                Getter = static (obj) => ((TextPart)obj).Text,
                Setter = static (obj, value) => ((TextPart)obj).Text = value!,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "Text",
                JsonPropertyName = "text",
                AttributeProviderFactory = static () => typeof(TextPart).GetProperty("Text", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(string), Array.Empty<Type>(), null),
            };
            // CreatePropertyInfo binds the descriptor to these options; the flags that follow are
            // set on the created JsonPropertyInfo, not on the values object.
            properties[0] = JsonMetadataServices.CreatePropertyInfo(options, textInfo);
            // Marking text required makes deserialization throw a JsonException when the "text"
            // property is missing. The two nullability flags make a null value an error when the
            // options respect nullable annotations.
            properties[0].IsRequired = true;
            properties[0].IsGetNullable = false;
            properties[0].IsSetNullable = false;

            // Kind is described as carrying JsonInclude (HasJsonInclude = true), unlike text and
            // metadata.
            JsonPropertyInfoValues<string> kindInfo = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Part),
                Converter = null,
                Getter = static (obj) => ((Part)obj).Kind,
                Setter = static (obj, value) => ((Part)obj).Kind = value!,
                IgnoreCondition = default,
                HasJsonInclude = true,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "Kind",
                JsonPropertyName = "kind",
                AttributeProviderFactory = static () => typeof(Part).GetProperty("Kind", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(string), Array.Empty<Type>(), null),
            };
            properties[1] = JsonMetadataServices.CreatePropertyInfo(options, kindInfo);
            // Kind is required on input like text, so a part without "kind" fails to deserialize.
            properties[1].IsRequired = true;
            // An order of int.MinValue sorts kind ahead of every other property on the metadata
            // path. This matches TextPartSerializeHandler, which also writes kind first.
            properties[1].Order = int.MinValue;
            properties[1].IsGetNullable = false;
            properties[1].IsSetNullable = false;

            JsonPropertyInfoValues<Dictionary<string, JsonElement>?> metadataInfo = new JsonPropertyInfoValues<Dictionary<string, JsonElement>?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Part),
                Converter = null,
                Getter = static (obj) => ((Part)obj).Metadata,
                Setter = static (obj, value) => ((Part)obj).Metadata = value!,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "Metadata",
                JsonPropertyName = "metadata",
                AttributeProviderFactory = static () => typeof(Part).GetProperty("Metadata", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(Dictionary<string, JsonElement>), Array.Empty<Type>(), null),
            };
            // Metadata gets no required or nullability flags, so a missing or null "metadata" is
            // accepted and leaves the property null.
            properties[2] = JsonMetadataServices.CreatePropertyInfo(options, metadataInfo);

            return properties;
        }

        /// <summary>
        /// Writes a TextPart directly without going through property metadata, in the fixed order
        /// kind, text, metadata. A property whose value is null is left out rather than written as
        /// null. For example, Text "hi" with null Metadata writes the kind entry, then "text":"hi",
        /// and no metadata entry.
        /// </summary>
        private void TextPartSerializeHandler(Utf8JsonWriter writer, TextPart? value)
        {
            if (value is null)
            {
                writer.WriteNullValue();
                return;
            }

            // WriteStartObject here is paired with the WriteEndObject below; any early exit
            // between them would leave the writer in an unbalanced state.
            writer.WriteStartObject();
            string? valueKind = value.Kind;
            if (valueKind != null)
            {
                writer.WriteString(PropName_kind, valueKind);
            }

            string? valueText = value.Text;
            if (valueText != null)
            {
                writer.WriteString(PropName_text, valueText);
            }

            Dictionary<string, JsonElement>? valueMetadata = value.Metadata;
            if (valueMetadata != null)
            {
                // Only the name is written here; DictionaryStringJsonElementSerializeHandler
                // writes the whole value, including its braces.
                writer.WritePropertyName(PropName_metadata);
                DictionaryStringJsonElementSerializeHandler(writer, valueMetadata);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// When TryGetTypeInfoForRuntimeCustomConverter returns true, the converter-backed type
        /// info is used and DictionaryStringSecuritySchemeSerializeHandler is not installed.
        /// OriginatingResolver is set in both cases.
        /// </summary>
        private JsonTypeInfo<Dictionary<string, SecurityScheme>> Create_DictionaryStringSecurityScheme(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<Dictionary<string, SecurityScheme>>(options, out JsonTypeInfo<Dictionary<string, SecurityScheme>> jsonTypeInfo))
            {
                // The object creator makes an empty Dictionary for deserialization to fill; the
                // serialize handler is the direct write path used when serializing.
                JsonCollectionInfoValues<Dictionary<string, SecurityScheme>> objectInfo = new() { ObjectCreator = static () => new Dictionary<string, SecurityScheme>(), SerializeHandler = DictionaryStringSecuritySchemeSerializeHandler };
                jsonTypeInfo = JsonMetadataServices.CreateDictionaryInfo<Dictionary<string, SecurityScheme>, string, SecurityScheme>(options, objectInfo);
                jsonTypeInfo.NumberHandling = default;
            }

            // Setting OriginatingResolver tags the type info as produced by this context.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        private void DictionaryStringSecuritySchemeSerializeHandler(Utf8JsonWriter writer, Dictionary<string, SecurityScheme>? value)
        {
            if (value is null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            foreach (KeyValuePair<string, SecurityScheme> item in value)
            {
                writer.WritePropertyName(item.Key);
                // Keys are written as they are. Each value goes through this.SecurityScheme, so a
                // value is written exactly as the SecurityScheme type info dictates rather than by
                // its runtime type.
                JsonSerializer.Serialize(writer, item.Value, this.SecurityScheme);
            }

            writer.WriteEndObject();
        }
        /// <summary>
        /// Same pattern as the SecurityScheme dictionary. This type info also backs the metadata
        /// property of parts, because TextPartSerializeHandler calls its handler.
        /// </summary>
        private JsonTypeInfo<Dictionary<string, JsonElement>> Create_DictionaryStringJsonElement(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<Dictionary<string, JsonElement>>(options, out JsonTypeInfo<Dictionary<string, JsonElement>> jsonTypeInfo))
            {
                JsonCollectionInfoValues<Dictionary<string, JsonElement>> objectInfo = new() { ObjectCreator = static () => new Dictionary<string, JsonElement>(), SerializeHandler = DictionaryStringJsonElementSerializeHandler };
                jsonTypeInfo = JsonMetadataServices.CreateDictionaryInfo<Dictionary<string, JsonElement>, string, JsonElement>(options, objectInfo);
                jsonTypeInfo.NumberHandling = default;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        private void DictionaryStringJsonElementSerializeHandler(Utf8JsonWriter writer, Dictionary<string, JsonElement>? value)
        {
            if (value is null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            foreach (KeyValuePair<string, JsonElement> item in value)
            {
                writer.WritePropertyName(item.Key);
                // Each value goes through the context's JsonElement type info, which writes the
                // element's existing JSON content as stored.
                JsonSerializer.Serialize(writer, item.Value, JsonElement);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// The type info is created on first access and cached in _DictionaryStringObject by ??=.
        /// Options.GetTypeInfo routes the request back through the options' resolver chain, and the
        /// result is cast to the generic form.
        /// </summary>
        public JsonTypeInfo<Dictionary<string, object>> DictionaryStringObject => _DictionaryStringObject ??= (JsonTypeInfo<Dictionary<string, object>>)Options.GetTypeInfo(typeof(Dictionary<string, object>));

        private JsonTypeInfo<Dictionary<string, object>> Create_DictionaryStringObject(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<Dictionary<string, object>>(options, out JsonTypeInfo<Dictionary<string, object>> jsonTypeInfo))
            {
                // No serialize handler is given, because values typed object are only known at run
                // time. Serialization therefore takes the metadata path, which looks up the
                // runtime type of each value.
                JsonCollectionInfoValues<Dictionary<string, object>> objectInfo = new() { ObjectCreator = static () => new Dictionary<string, object>(), SerializeHandler = null };
                jsonTypeInfo = JsonMetadataServices.CreateDictionaryInfo<Dictionary<string, object>, string, object>(options, objectInfo);
                jsonTypeInfo.NumberHandling = default;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        private JsonTypeInfo<Dictionary<string, string[]>> Create_DictionaryStringStringArray(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<Dictionary<string, string[]>>(options, out JsonTypeInfo<Dictionary<string, string[]>> jsonTypeInfo))
            {
                // String-array values are written through StringArraySerializeHandler.
                JsonCollectionInfoValues<Dictionary<string, string[]>> objectInfo = new() { ObjectCreator = static () => new Dictionary<string, string[]>(), SerializeHandler = DictionaryStringStringArraySerializeHandler };
                jsonTypeInfo = JsonMetadataServices.CreateDictionaryInfo<Dictionary<string, string[]>, string, string[]>(options, objectInfo);
                jsonTypeInfo.NumberHandling = default;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        private void DictionaryStringStringArraySerializeHandler(Utf8JsonWriter writer, Dictionary<string, string[]>? value)
        {
            if (value is null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            foreach (KeyValuePair<string, string[]> item in value)
            {
                writer.WritePropertyName(item.Key);
                // The element handler receives the array as it is, so a null array is passed on to
                // it.
                StringArraySerializeHandler(writer, item.Value);
            }

            writer.WriteEndObject();
        }

        private JsonTypeInfo<IDictionary<string, string>> Create_IDictionaryStringString(JsonSerializerOptions options)
        {
            // Follows the same converter check as the other factories, but for the interface type
            // IDictionary<string, string>.
            if (!TryGetTypeInfoForRuntimeCustomConverter<IDictionary<string, string>>(options, out JsonTypeInfo<IDictionary<string, string>> jsonTypeInfo))
            {
                // An interface cannot be instantiated, so the creator returns a concrete
                // Dictionary<string, string> for deserialization to populate.
                JsonCollectionInfoValues<IDictionary<string, string>> objectInfo = new() { ObjectCreator = static () => new Dictionary<string, string>(), SerializeHandler = IDictionaryStringStringSerializeHandler };
                jsonTypeInfo = JsonMetadataServices.CreateIDictionaryInfo<IDictionary<string, string>, string, string>(options, objectInfo);
                jsonTypeInfo.NumberHandling = default;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        private void IDictionaryStringStringSerializeHandler(Utf8JsonWriter writer, IDictionary<string, string>? value)
        {
            if (value is null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            foreach (KeyValuePair<string, string> item in value)
            {
                // Each entry is written with WriteString and no nested serializer call. A null
                // value produces a JSON null under its key, for example {"a":null}.
                writer.WriteString(item.Key, item.Value);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// This list factory and the three that follow share one pattern: a converter check, then
        /// CreateListInfo with a List creator and an element-wise serialize handler.
        /// </summary>
        private JsonTypeInfo<List<AgentCardSignature>> Create_ListAgentCardSignature(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<List<AgentCardSignature>>(options, out JsonTypeInfo<List<AgentCardSignature>> jsonTypeInfo))
            {
                JsonCollectionInfoValues<List<AgentCardSignature>> objectInfo = new() { ObjectCreator = static () => new List<AgentCardSignature>(), SerializeHandler = ListAgentCardSignatureSerializeHandler };
                jsonTypeInfo = JsonMetadataServices.CreateListInfo<List<AgentCardSignature>, AgentCardSignature>(options, objectInfo);
                jsonTypeInfo.NumberHandling = default;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        private void ListAgentCardSignatureSerializeHandler(Utf8JsonWriter writer, List<AgentCardSignature>? value)
        {
            if (value is null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartArray();
            // The index-based loop keeps list order in the output array. A null element is passed
            // to AgentCardSignatureSerializeHandler as it is.
            for (int i = 0; i < value.Count; i++)
            {
                // An empty list produces [] because the loop body never runs.
                AgentCardSignatureSerializeHandler(writer, value[i]);
            }

            writer.WriteEndArray();
        }

        private JsonTypeInfo<List<AgentExtension>> Create_ListAgentExtension(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<List<AgentExtension>>(options, out JsonTypeInfo<List<AgentExtension>> jsonTypeInfo))
            {
                // Same pattern as the signature list, with elements of type AgentExtension.
                JsonCollectionInfoValues<List<AgentExtension>> objectInfo = new() { ObjectCreator = static () => new List<AgentExtension>(), SerializeHandler = ListAgentExtensionSerializeHandler };
                jsonTypeInfo = JsonMetadataServices.CreateListInfo<List<AgentExtension>, AgentExtension>(options, objectInfo);
                jsonTypeInfo.NumberHandling = default;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        private void ListAgentExtensionSerializeHandler(Utf8JsonWriter writer, List<AgentExtension>? value)
        {
            if (value is null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartArray();
            for (int i = 0; i < value.Count; i++)
            {
                // Each element is written by AgentExtensionSerializeHandler inside the array
                // opened above.
                AgentExtensionSerializeHandler(writer, value[i]);
            }

            writer.WriteEndArray();
        }

        private JsonTypeInfo<List<AgentInterface>> Create_ListAgentInterface(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<List<AgentInterface>>(options, out JsonTypeInfo<List<AgentInterface>> jsonTypeInfo))
            {
                // Same pattern, with elements of type AgentInterface.
                JsonCollectionInfoValues<List<AgentInterface>> objectInfo = new() { ObjectCreator = static () => new List<AgentInterface>(), SerializeHandler = ListAgentInterfaceSerializeHandler };
                jsonTypeInfo = JsonMetadataServices.CreateListInfo<List<AgentInterface>, AgentInterface>(options, objectInfo);
                jsonTypeInfo.NumberHandling = default;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        private void ListAgentInterfaceSerializeHandler(Utf8JsonWriter writer, List<AgentInterface>? value)
        {
            if (value is null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartArray();
            for (int i = 0; i < value.Count; i++)
            {
                // Elements go to AgentInterfaceSerializeHandler in index order.
                AgentInterfaceSerializeHandler(writer, value[i]);
            }

            writer.WriteEndArray();
        }

        private JsonTypeInfo<List<AgentMessage>> Create_ListAgentMessage(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<List<AgentMessage>>(options, out JsonTypeInfo<List<AgentMessage>> jsonTypeInfo))
            {
                // Same pattern, with elements of type AgentMessage.
                JsonCollectionInfoValues<List<AgentMessage>> objectInfo = new() { ObjectCreator = static () => new List<AgentMessage>(), SerializeHandler = ListAgentMessageSerializeHandler };
                jsonTypeInfo = JsonMetadataServices.CreateListInfo<List<AgentMessage>, AgentMessage>(options, objectInfo);
                jsonTypeInfo.NumberHandling = default;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        private void ListAgentMessageSerializeHandler(Utf8JsonWriter writer, List<AgentMessage>? value)
        {
            if (value is null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartArray();
            for (int i = 0; i < value.Count; i++)
            {
                // Each message is written by AgentMessageSerializeHandler; a null list was already
                // written as null before the array is opened.
                AgentMessageSerializeHandler(writer, value[i]);
            }

            writer.WriteEndArray();
        }

        private JsonTypeInfo<List<AgentSkill>> Create_ListAgentSkill(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<List<AgentSkill>>(options, out JsonTypeInfo<List<AgentSkill>> jsonTypeInfo))
            {
                // Same pattern, with elements of type AgentSkill.
                JsonCollectionInfoValues<List<AgentSkill>> objectInfo = new() { ObjectCreator = static () => new List<AgentSkill>(), SerializeHandler = ListAgentSkillSerializeHandler };
                jsonTypeInfo = JsonMetadataServices.CreateListInfo<List<AgentSkill>, AgentSkill>(options, objectInfo);
                jsonTypeInfo.NumberHandling = default;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        private void ListAgentSkillSerializeHandler(Utf8JsonWriter writer, List<AgentSkill>? value)
        {
            if (value is null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartArray();
            for (int i = 0; i < value.Count; i++)
            {
                // Skills are written in list order by AgentSkillSerializeHandler between the array
                // start and end.
                AgentSkillSerializeHandler(writer, value[i]);
            }

            writer.WriteEndArray();
        }
    }
}
