/*
 * Turns agent cards and their signature, extension and interface parts into JSON, and builds the
 * metadata the serializer uses to read them back. Each Create_ method returns a JsonTypeInfo.
 * Unless TryGetTypeInfoForRuntimeCustomConverter yields one first, it wires three things together:
 * an object creator, a PropInit method for per-member metadata, and a SerializeHandler. The
 * handler writes JSON directly to a Utf8JsonWriter. Handlers write property names from the
 * context's shared PropName_ fields and hand nested values to other handlers on the same context
 * instance. Reference-typed members are left out when null, while bool and transport members are
 * always written.
 */
namespace A2A;

/// <summary>
/// Provides JSON serialization utilities for Agent2Agent types using source-generated serializer context.
/// </summary>
public static partial class A2AJsonUtilities
{
    /// <summary>
    /// Source-generated JSON serialization context for Agent2Agent types.
    /// </summary>
    internal sealed partial class JsonContext : global::System.Text.Json.Serialization.JsonSerializerContext, global::System.Text.Json.Serialization.Metadata.IJsonTypeInfoResolver
    {
        /// <summary>
        /// Writes an AgentCard as one JSON object with its members in a fixed order. A member whose
        /// value is null is omitted entirely rather than written as a JSON null, so readers must
        /// treat absent members as null. Nested objects, lists and dictionaries are written by
        /// sibling handlers on this context. Each of those writes only the value, so the property
        /// name always has to be written just before the call.
        /// </summary>
        private void AgentCardSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::A2A.AgentCard? value)
        {
            // A null card becomes a JSON null value, so the writer still gets exactly one value
            // where one is expected, for example as an array element or property value.
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            // Opens the object; every path below must reach WriteEndObject, or the writer is left
            // inside an unclosed object.
            writer.WriteStartObject();

            {
                // Each member is read once into a local scoped to its own block. The getter then
                // runs a single time per member, and the same local naming pattern can repeat
                // without clashes.
                string? __value_name = value.Name;
                if (__value_name != null)
                {
                    writer.WriteString(PropName_name, __value_name);
                }
            }

            {
                string? __value_description = value.Description;
                if (__value_description != null)
                {
                    writer.WriteString(PropName_description, __value_description);
                }
            }

            {
                string? __value_url = value.Url;
                if (__value_url != null)
                {
                    writer.WriteString(PropName_url, __value_url);
                }
            }

            {
                string? __value_iconUrl = value.IconUrl;
                if (__value_iconUrl != null)
                {
                    writer.WriteString(PropName_iconUrl, __value_iconUrl);
                }
            }

            {
                global::A2A.AgentProvider? __value_provider = value.Provider;
                if (__value_provider != null)
                {
                    // The provider's name goes out here because AgentProviderSerializeHandler
                    // writes only the value, which is the object itself or null.
                    writer.WritePropertyName(PropName_provider);
                    AgentProviderSerializeHandler(writer, __value_provider);
                }
            }

            {
                string? __value_version = value.Version;
                if (__value_version != null)
                {
                    writer.WriteString(PropName_version, __value_version);
                }
            }

            {
                string? __value_protocolVersion = value.ProtocolVersion;
                if (__value_protocolVersion != null)
                {
                    writer.WriteString(PropName_protocolVersion, __value_protocolVersion);
                }
            }

            {
                string? __value_documentationUrl = value.DocumentationUrl;
                if (__value_documentationUrl != null)
                {
                    writer.WriteString(PropName_documentationUrl, __value_documentationUrl);
                }
            }

            {
                global::A2A.AgentCapabilities? __value_capabilities = value.Capabilities;
                if (__value_capabilities != null)
                {
                    writer.WritePropertyName(PropName_capabilities);
                    AgentCapabilitiesSerializeHandler(writer, __value_capabilities);
                }
            }

            {
                // Security schemes are keyed by name, and the dictionary handler writes the whole
                // map, including each SecurityScheme value, as one nested object.
                global::System.Collections.Generic.Dictionary<string, global::A2A.SecurityScheme>? __value_securitySchemes = value.SecuritySchemes;
                if (__value_securitySchemes != null)
                {
                    writer.WritePropertyName(PropName_securitySchemes);
                    DictionaryStringSecuritySchemeSerializeHandler(writer, __value_securitySchemes);
                }
            }

            {
                // Security is a list of maps from a name to an array of strings. For example, one
                // entry mapping a key to two strings comes out as [{"key":["a","b"]}].
                global::System.Collections.Generic.List<global::System.Collections.Generic.Dictionary<string, string[]>>? __value_security = value.Security;
                if (__value_security != null)
                {
                    writer.WritePropertyName(PropName_security);
                    ListDictionaryStringStringArraySerializeHandler(writer, __value_security);
                }
            }

            {
                global::System.Collections.Generic.List<string>? __value_defaultInputModes = value.DefaultInputModes;
                if (__value_defaultInputModes != null)
                {
                    writer.WritePropertyName(PropName_defaultInputModes);
                    // The same ListStringSerializeHandler writes both the input and output mode
                    // lists, so a change to it affects both.
                    ListStringSerializeHandler(writer, __value_defaultInputModes);
                }
            }

            {
                global::System.Collections.Generic.List<string>? __value_defaultOutputModes = value.DefaultOutputModes;
                if (__value_defaultOutputModes != null)
                {
                    writer.WritePropertyName(PropName_defaultOutputModes);
                    ListStringSerializeHandler(writer, __value_defaultOutputModes);
                }
            }

            {
                // Skills are written as a JSON array by the list handler. An empty list still
                // produces [] because only null is skipped.
                global::System.Collections.Generic.List<global::A2A.AgentSkill>? __value_skills = value.Skills;
                if (__value_skills != null)
                {
                    writer.WritePropertyName(PropName_skills);
                    ListAgentSkillSerializeHandler(writer, __value_skills);
                }
            }

            {
                // A bool cannot be null, so this member is always present; a false value is
                // written as "supportsAuthenticatedExtendedCard":false rather than left out.
                writer.WriteBoolean(PropName_supportsAuthenticatedExtendedCard, value.SupportsAuthenticatedExtendedCard);
            }

            {
                global::System.Collections.Generic.List<global::A2A.AgentInterface>? __value_additionalInterfaces = value.AdditionalInterfaces;
                if (__value_additionalInterfaces != null)
                {
                    writer.WritePropertyName(PropName_additionalInterfaces);
                    ListAgentInterfaceSerializeHandler(writer, __value_additionalInterfaces);
                }
            }

            {
                // PreferredTransport is written on every call without a null check. Its text comes
                // from JsonSerializer using this context's AgentTransport type info, so that
                // info's converter decides how the transport value looks in JSON.
                writer.WritePropertyName(PropName_preferredTransport);
                global::System.Text.Json.JsonSerializer.Serialize(writer, value.PreferredTransport, AgentTransport);
            }

            {
                global::System.Collections.Generic.List<global::A2A.AgentCardSignature>? __value_signatures = value.Signatures;
                if (__value_signatures != null)
                {
                    writer.WritePropertyName(PropName_signatures);
                    // Signatures go through the list handler, which writes each element with its
                    // own handler, including JSON null for null elements if that handler is the
                    // one shown for AgentCardSignature.
                    ListAgentCardSignatureSerializeHandler(writer, __value_signatures);
                }
            }
            // Closes the object opened at the start of the method.
            writer.WriteEndObject();
        }

        /// <summary>
        /// Builds the serializer metadata for AgentCardSignature. If
        /// TryGetTypeInfoForRuntimeCustomConverter supplies type info, that info is used as
        /// returned; otherwise an object description is assembled from a parameterless creator, the
        /// property initializer and the fast-path serialize handler.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::A2A.AgentCardSignature> Create_AgentCardSignature(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::A2A.AgentCardSignature>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::A2A.AgentCardSignature> jsonTypeInfo))
            {
                // PropertyMetadataInitializer captures the options passed to this method, so
                // property metadata is built later against that same options instance and only
                // when first needed.
                global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::A2A.AgentCardSignature> objectInfo = new()
                {
                    ObjectCreator = static () => new global::A2A.AgentCardSignature(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => AgentCardSignaturePropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(global::A2A.AgentCardSignature).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, global::System.Array.Empty<global::System.Type>(), modifiers: null),
                    SerializeHandler = AgentCardSignatureSerializeHandler
                };

                // JsonMetadataServices.CreateObjectInfo turns the description into a typed
                // JsonTypeInfo bound to these options.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::A2A.AgentCardSignature>(options, objectInfo);
                // A null NumberHandling leaves the type to the options-level setting rather than
                // fixing its own number rules.
                jsonTypeInfo.NumberHandling = null;
            }

            // Set on both branches so the returned info, whichever way it was obtained, reports
            // this context as the resolver that produced it.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Returns metadata for the three AgentCardSignature members in the order protected,
        /// signature, header. The array size must equal the number of entries filled in, or a slot
        /// stays null.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] AgentCardSignaturePropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[3];

            var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string?>()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::A2A.AgentCardSignature),
                Converter = null,
                Getter = static obj => ((global::A2A.AgentCardSignature)obj).Protected,
                Setter = static (obj, value) => ((global::A2A.AgentCardSignature)obj).Protected = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Protected",
                JsonPropertyName = "protected",
                AttributeProviderFactory = static () => typeof(global::A2A.AgentCardSignature).GetProperty("Protected", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null)
            };

            // Binds the Protected accessors and the JSON name "protected" to the options given to
            // the caller.
            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string?>(options, info0);
            // Required means reading a JSON object without "protected" fails instead of leaving
            // the property unset.
            properties[0].IsRequired = true;
            // These flags mark the member as not accepting null on read or write, which the
            // serializer enforces when the options respect nullable annotations.
            properties[0].IsGetNullable = false;
            properties[0].IsSetNullable = false;

            var info1 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string?>()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::A2A.AgentCardSignature),
                Converter = null,
                Getter = static obj => ((global::A2A.AgentCardSignature)obj).Signature,
                Setter = static (obj, value) => ((global::A2A.AgentCardSignature)obj).Signature = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Signature",
                JsonPropertyName = "signature",
                AttributeProviderFactory = static () => typeof(global::A2A.AgentCardSignature).GetProperty("Signature", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null)
            };

            // Signature gets the same treatment as Protected: it must be present when reading and
            // is marked non-nullable in both directions.
            properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string?>(options, info1);
            properties[1].IsRequired = true;
            properties[1].IsGetNullable = false;
            properties[1].IsSetNullable = false;

            var info2 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.Collections.Generic.Dictionary<string, object?>?>()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::A2A.AgentCardSignature),
                Converter = null,
                Getter = static obj => ((global::A2A.AgentCardSignature)obj).Header,
                Setter = static (obj, value) => ((global::A2A.AgentCardSignature)obj).Header = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Header",
                JsonPropertyName = "header",
                AttributeProviderFactory = static () => typeof(global::A2A.AgentCardSignature).GetProperty("Header", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(global::System.Collections.Generic.Dictionary<string, object?>), global::System.Array.Empty<global::System.Type>(), null)
            };

            // Header is neither required nor flagged non-nullable, so a missing or null "header"
            // is accepted when reading.
            properties[2] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.Collections.Generic.Dictionary<string, object?>?>(options, info2);

            return properties;
        }

        /// <summary>
        /// Writes an AgentCardSignature as an object with protected, signature and header, omitting
        /// any of the three that is null.
        /// </summary>
        private void AgentCardSignatureSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::A2A.AgentCardSignature? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();

            {
                string? __value_protected = value.Protected;
                if (__value_protected != null)
                {
                    writer.WriteString(PropName_protected, __value_protected);
                }
            }

            {
                string? __value_signature = value.Signature;
                if (__value_signature != null)
                {
                    writer.WriteString(PropName_signature, __value_signature);
                }
            }

            {
                global::System.Collections.Generic.Dictionary<string, object?>? __value_header = value.Header;
                if (__value_header != null)
                {
                    writer.WritePropertyName(PropName_header);
                    // Header values are typed as object, so the dictionary goes through
                    // JsonSerializer with the DictionaryStringObject type info. Each value is then
                    // handled by the serializer at run time instead of by a fixed handler.
                    global::System.Text.Json.JsonSerializer.Serialize(writer, __value_header, DictionaryStringObject);
                }
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Builds the metadata for AgentExtension in the same way as for AgentCardSignature, with a
        /// parameterless creator, lazy property metadata and the direct serialize handler.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::A2A.AgentExtension> Create_AgentExtension(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::A2A.AgentExtension>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::A2A.AgentExtension> jsonTypeInfo))
            {
                global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::A2A.AgentExtension> objectInfo = new()
                {
                    ObjectCreator = static () => new global::A2A.AgentExtension(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => AgentExtensionPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(global::A2A.AgentExtension).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, global::System.Array.Empty<global::System.Type>(), modifiers: null),
                    SerializeHandler = AgentExtensionSerializeHandler
                };

                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::A2A.AgentExtension>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] AgentExtensionPropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            // Four entries, in the order uri, description, required, params; the array length must
            // match the entries filled in.
            global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[4];

            var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string?>()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::A2A.AgentExtension),
                Converter = null,
                Getter = static obj => ((global::A2A.AgentExtension)obj).Uri,
                Setter = static (obj, value) => ((global::A2A.AgentExtension)obj).Uri = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Uri",
                JsonPropertyName = "uri",
                AttributeProviderFactory = static () => typeof(global::A2A.AgentExtension).GetProperty("Uri", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null)
            };

            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string?>(options, info0);
            // Only Uri is required when reading; unlike the signature members, no nullability
            // flags are set, so a JSON null for "uri" is not rejected on that basis.
            properties[0].IsRequired = true;

            var info1 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string?>()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::A2A.AgentExtension),
                Converter = null,
                Getter = static obj => ((global::A2A.AgentExtension)obj).Description,
                Setter = static (obj, value) => ((global::A2A.AgentExtension)obj).Description = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Description",
                JsonPropertyName = "description",
                AttributeProviderFactory = static () => typeof(global::A2A.AgentExtension).GetProperty("Description", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null)
            };

            // Description is optional: a missing "description" leaves the property at whatever the
            // parameterless constructor gave it.
            properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string?>(options, info1);

            var info2 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<bool>()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::A2A.AgentExtension),
                Converter = null,
                Getter = static obj => ((global::A2A.AgentExtension)obj).Required,
                Setter = static (obj, value) => ((global::A2A.AgentExtension)obj).Required = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Required",
                JsonPropertyName = "required",
                AttributeProviderFactory = static () => typeof(global::A2A.AgentExtension).GetProperty("Required", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(bool), global::System.Array.Empty<global::System.Type>(), null)
            };

            // Required is a plain bool, so its setter needs no null-forgiving operator and a
            // missing "required" simply leaves the constructed default.
            properties[2] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<bool>(options, info2);

            var info3 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.Collections.Generic.Dictionary<string, global::System.Text.Json.JsonElement>?>()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::A2A.AgentExtension),
                Converter = null,
                Getter = static obj => ((global::A2A.AgentExtension)obj).Params,
                Setter = static (obj, value) => ((global::A2A.AgentExtension)obj).Params = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Params",
                JsonPropertyName = "params",
                AttributeProviderFactory = static () => typeof(global::A2A.AgentExtension).GetProperty("Params", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(global::System.Collections.Generic.Dictionary<string, global::System.Text.Json.JsonElement>), global::System.Array.Empty<global::System.Type>(), null)
            };

            // Params maps names to raw JsonElement values, so their contents are kept as parsed
            // JSON rather than bound to a type.
            properties[3] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.Collections.Generic.Dictionary<string, global::System.Text.Json.JsonElement>?>(options, info3);

            return properties;
        }

        /// <summary>
        /// Writes an AgentExtension as an object. Uri, description and params are skipped when
        /// null, while required is always present.
        /// </summary>
        private void AgentExtensionSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::A2A.AgentExtension? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();

            {
                string? __value_uri = value.Uri;
                if (__value_uri != null)
                {
                    writer.WriteString(PropName_uri, __value_uri);
                }
            }

            {
                string? __value_description = value.Description;
                if (__value_description != null)
                {
                    writer.WriteString(PropName_description, __value_description);
                }
            }

            {
                // Written even when false, for example "required":false, because a bool value is
                // never null.
                writer.WriteBoolean(PropName_required, value.Required);
            }

            {
                global::System.Collections.Generic.Dictionary<string, global::System.Text.Json.JsonElement>? __value_params = value.Params;
                if (__value_params != null)
                {
                    writer.WritePropertyName(PropName_params);
                    // Params are written by the dictionary handler for JsonElement values, which
                    // emits each element's JSON as it stands.
                    DictionaryStringJsonElementSerializeHandler(writer, __value_params);
                }
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Builds the metadata for AgentInterface, which is created from its members rather than
        /// through a parameterless creator.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::A2A.AgentInterface> Create_AgentInterface(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::A2A.AgentInterface>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::A2A.AgentInterface> jsonTypeInfo))
            {
                // ObjectCreator is null, so reading always goes through the parameterized creator.
                // That creator receives an args array ordered by the positions in
                // AgentInterfaceCtorParamInit, with args[0] as the transport and args[1] as the
                // url. For {"transport":T,"url":"x"} it builds an AgentInterface with Transport
                // set to T and Url set to "x".
                global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::A2A.AgentInterface> objectInfo = new()
                {
                    ObjectCreator = null,
                    ObjectWithParameterizedConstructorCreator = static args => new global::A2A.AgentInterface { Transport = (global::A2A.AgentTransport)args[0], Url = (string)args[1] },
                    PropertyMetadataInitializer = _ => AgentInterfacePropInit(options),
                    ConstructorParameterMetadataInitializer = AgentInterfaceCtorParamInit,
                    ConstructorAttributeProviderFactory = static () => typeof(global::A2A.AgentInterface).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, global::System.Array.Empty<global::System.Type>(), modifiers: null),
                    SerializeHandler = AgentInterfaceSerializeHandler
                };

                // Creates the typed info from the description; the constructor parameter metadata
                // is pulled from AgentInterfaceCtorParamInit when the serializer needs it.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::A2A.AgentInterface>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Two entries, transport then url, matching the two members the parameterized creator
        /// sets.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] AgentInterfacePropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[2];

            var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::A2A.AgentTransport>()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::A2A.AgentInterface),
                Converter = null,
                Getter = static obj => ((global::A2A.AgentInterface)obj).Transport,
                Setter = static (obj, value) => ((global::A2A.AgentInterface)obj).Transport = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Transport",
                JsonPropertyName = "transport",
                AttributeProviderFactory = static () => typeof(global::A2A.AgentInterface).GetProperty("Transport", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(global::A2A.AgentTransport), global::System.Array.Empty<global::System.Type>(), null)
            };

            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::A2A.AgentTransport>(options, info0);
            // Transport must be present in the JSON when reading an AgentInterface.
            properties[0].IsRequired = true;

            var info1 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::A2A.AgentInterface),
                Converter = null,
                Getter = static obj => ((global::A2A.AgentInterface)obj).Url,
                Setter = static (obj, value) => ((global::A2A.AgentInterface)obj).Url = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Url",
                JsonPropertyName = "url",
                AttributeProviderFactory = static () => typeof(global::A2A.AgentInterface).GetProperty("Url", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null)
            };

            // Url is typed as a non-nullable string here, unlike the nullable strings on the other
            // types.
            properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(options, info1);
            // Url is required and marked non-nullable for reading and writing, the same as the
            // signature strings.
            properties[1].IsRequired = true;
            properties[1].IsGetNullable = false;
            properties[1].IsSetNullable = false;

            return properties;
        }

        /// <summary>
        /// Writes an AgentInterface as an object with transport first and url second.
        /// </summary>
        private void AgentInterfaceSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::A2A.AgentInterface? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();

            {
                // Transport is always written, through JsonSerializer with this context's
                // AgentTransport type info, so its JSON form follows that info's converter.
                writer.WritePropertyName(PropName_transport);
                global::System.Text.Json.JsonSerializer.Serialize(writer, value.Transport, AgentTransport);
            }

            {
                // Url is still checked for null before writing, so a null Url leaves "url" out of
                // the output instead of writing a null.
                string? __value_url = value.Url;
                if (__value_url != null)
                {
                    writer.WriteString(PropName_url, __value_url);
                }
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Describes the two values the parameterized creator receives. Position gives each value's
        /// index in its args array, so Transport at 0 and Url at 1 must stay in step with the casts
        /// args[0] and args[1]. IsMemberInitializer marks them as members set by the object
        /// initializer rather than real constructor parameters.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues[] AgentInterfaceCtorParamInit() => new global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues[]
        {
            new()
            {
                // The name matches the property name, which is how the serializer pairs this entry
                // with the "transport" property metadata.
                Name = "Transport",
                ParameterType = typeof(global::A2A.AgentTransport),
                Position = 0,
                IsNullable = false,
                IsMemberInitializer = true
            },
            new()
            {
                Name = "Url",
                ParameterType = typeof(string),
                Position = 1,
                IsNullable = false,
                IsMemberInitializer = true
            }
        };
    }
}
