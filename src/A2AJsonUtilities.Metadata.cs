/*
 * Builds object metadata and direct JSON writers for some of the protocol types, as more members
 * of the same JsonContext. Each Create_ method first lets a converter in the options take over its
 * type through TryGetTypeInfoForRuntimeCustomConverter. Otherwise it describes the type with a
 * parameterless creator, a property initializer the serializer calls when it needs the properties,
 * and a serialize handler, and then records this context as the metadata's source.
 * AgentCardPropInit pairs each CLR property with its camelCase JSON name and flags the required
 * ones. The SerializeHandler methods write members in a fixed order with the encoded PropName_
 * names, skip null members themselves, and hand nested values to other handlers or to the
 * context's typed metadata.
 */
#nullable enable

namespace A2A
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Text.Json;
    using System.Text.Json.Serialization;
    using System.Text.Json.Serialization.Metadata;

    public static partial class A2AJsonUtilities
    {
        internal sealed partial class JsonContext : JsonSerializerContext, IJsonTypeInfoResolver
        {
            /// <summary>
            /// The resolver method calls this whenever some options ask for AgentCard, and the
            /// result is bound to those options.
            /// </summary>
            private JsonTypeInfo<AgentCard> Create_AgentCard(JsonSerializerOptions options)
            {
                // A converter for AgentCard in options.Converters wins. Its value info is returned
                // and none of the object metadata below is built, though OriginatingResolver is
                // still set.
                if (!TryGetTypeInfoForRuntimeCustomConverter<AgentCard>(options, out JsonTypeInfo<AgentCard> jsonTypeInfo))
                {
                    // Reading starts from new AgentCard() and fills members through the setters.
                    // No parameterized constructor is described, so constructor parameters play no
                    // part in reading. The initializer lambda ignores its argument and uses the
                    // captured options, so the property infos match the type info's options.
                    var objectInfo = new JsonObjectInfoValues<AgentCard>
                    {
                        ObjectCreator = static () => new AgentCard(),
                        ObjectWithParameterizedConstructorCreator = null,
                        PropertyMetadataInitializer = _ => AgentCardPropInit(options),
                        ConstructorParameterMetadataInitializer = null,
                        ConstructorAttributeProviderFactory = static () => typeof(AgentCard).GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, System.Array.Empty<Type>(), null),
                        SerializeHandler = AgentCardSerializeHandler
                    };

                    // CreateObjectInfo binds these values to options. From here AgentCard can be
                    // read through its properties and written through its properties or through
                    // AgentCardSerializeHandler.
                    jsonTypeInfo = JsonMetadataServices.CreateObjectInfo(options, objectInfo);
                    // Null means the type sets no number handling of its own and follows the
                    // options; with s_defaultOptions, numbers may then be read from strings.
                    jsonTypeInfo.NumberHandling = null;
                }
                // Set on both branches, so even a converter-backed info records this context as
                // the resolver that produced it.
                jsonTypeInfo.OriginatingResolver = this;
                return jsonTypeInfo;
            }

            /// <summary>
            /// Describes the 18 serialized AgentCard properties. The array index sets the order in
            /// which the metadata path writes them, from name at 0 to signatures at 17.
            /// </summary>
            private static JsonPropertyInfo[] AgentCardPropInit(JsonSerializerOptions options)
            {
                // The size must match the 18 assignments below; a new property needs a larger
                // array and the next free index.
                var properties = new JsonPropertyInfo[18];
                // The getter and setter cast the boxed object to AgentCard, so they work only on
                // AgentCard instances. The value! in the setter silences the nullable warning and
                // does not stop a null from being stored.
                var info0 = new JsonPropertyInfoValues<string>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(AgentCard),
                    Converter = null,
                    Getter = static (obj) => ((AgentCard)obj).Name,
                    Setter = static (obj, value) => ((AgentCard)obj).Name = value!,
                    IgnoreCondition = null,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = null,
                    PropertyName = "Name",
                    JsonPropertyName = "name",
                    AttributeProviderFactory = static () => typeof(AgentCard).GetProperty("Name", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(string), System.Array.Empty<Type>(), null)!,
                };
                // CreatePropertyInfo binds the property to the same options as the type, so
                // options-wide rules such as ignoring nulls on write reach this member too.
                properties[0] = JsonMetadataServices.CreatePropertyInfo(options, info0);
                // Required means the member must be present when reading: a card object without
                // "name" fails with JsonException, whatever default the C# property has.
                properties[0].IsRequired = true;
                // The two nullability flags take effect only when the options turn on
                // RespectNullableAnnotations, which s_defaultOptions does not set. With that
                // setting on, a null name would be rejected on write and on read.
                properties[0].IsGetNullable = false;
                properties[0].IsSetNullable = false;

                // description follows the same pattern as name: a non-nullable string that every
                // card JSON must contain.
                var info1 = new JsonPropertyInfoValues<string>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(AgentCard),
                    Converter = null,
                    Getter = static (obj) => ((AgentCard)obj).Description,
                    Setter = static (obj, value) => ((AgentCard)obj).Description = value!,
                    IgnoreCondition = null,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = null,
                    PropertyName = "Description",
                    JsonPropertyName = "description",
                    AttributeProviderFactory = static () => typeof(AgentCard).GetProperty("Description", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(string), System.Array.Empty<Type>(), null)!,
                };
                properties[1] = JsonMetadataServices.CreatePropertyInfo(options, info1);
                properties[1].IsRequired = true;
                properties[1].IsGetNullable = false;
                properties[1].IsSetNullable = false;

                // url is required as well. The same JSON name also appears on AgentProvider, whose
                // handler writes it from PropName_url.
                var info2 = new JsonPropertyInfoValues<string>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(AgentCard),
                    Converter = null,
                    Getter = static (obj) => ((AgentCard)obj).Url,
                    Setter = static (obj, value) => ((AgentCard)obj).Url = value!,
                    IgnoreCondition = null,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = null,
                    PropertyName = "Url",
                    JsonPropertyName = "url",
                    AttributeProviderFactory = static () => typeof(AgentCard).GetProperty("Url", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(string), System.Array.Empty<Type>(), null)!,
                };
                properties[2] = JsonMetadataServices.CreatePropertyInfo(options, info2);
                properties[2].IsRequired = true;
                properties[2].IsGetNullable = false;
                properties[2].IsSetNullable = false;

                // iconUrl is nullable and left out of the required set, so a card without it still
                // reads, with IconUrl left as new AgentCard() set it.
                var info3 = new JsonPropertyInfoValues<string?>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(AgentCard),
                    Converter = null,
                    Getter = static (obj) => ((AgentCard)obj).IconUrl,
                    Setter = static (obj, value) => ((AgentCard)obj).IconUrl = value,
                    IgnoreCondition = null,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = null,
                    PropertyName = "IconUrl",
                    JsonPropertyName = "iconUrl",
                    AttributeProviderFactory = static () => typeof(AgentCard).GetProperty("IconUrl", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(string), System.Array.Empty<Type>(), null)!,
                };
                properties[3] = JsonMetadataServices.CreatePropertyInfo(options, info3);

                // provider is optional and of a nullable type, so no required or nullability flags
                // follow its CreatePropertyInfo call.
                var info4 = new JsonPropertyInfoValues<AgentProvider?>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(AgentCard),
                    Converter = null,
                    Getter = static (obj) => ((AgentCard)obj).Provider,
                    Setter = static (obj, value) => ((AgentCard)obj).Provider = value,
                    IgnoreCondition = null,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = null,
                    PropertyName = "Provider",
                    JsonPropertyName = "provider",
                    AttributeProviderFactory = static () => typeof(AgentCard).GetProperty("Provider", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(AgentProvider), System.Array.Empty<Type>(), null)!,
                };
                properties[4] = JsonMetadataServices.CreatePropertyInfo(options, info4);

                // version is a required non-nullable string, checked the same way as name.
                var info5 = new JsonPropertyInfoValues<string>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(AgentCard),
                    Converter = null,
                    Getter = static (obj) => ((AgentCard)obj).Version,
                    Setter = static (obj, value) => ((AgentCard)obj).Version = value!,
                    IgnoreCondition = null,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = null,
                    PropertyName = "Version",
                    JsonPropertyName = "version",
                    AttributeProviderFactory = static () => typeof(AgentCard).GetProperty("Version", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(string), System.Array.Empty<Type>(), null)!,
                };
                properties[5] = JsonMetadataServices.CreatePropertyInfo(options, info5);
                properties[5].IsRequired = true;
                properties[5].IsGetNullable = false;
                properties[5].IsSetNullable = false;

                // protocolVersion is required too; its wire name is the camelCase form of
                // ProtocolVersion.
                var info6 = new JsonPropertyInfoValues<string>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(AgentCard),
                    Converter = null,
                    Getter = static (obj) => ((AgentCard)obj).ProtocolVersion,
                    Setter = static (obj, value) => ((AgentCard)obj).ProtocolVersion = value!,
                    IgnoreCondition = null,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = null,
                    PropertyName = "ProtocolVersion",
                    JsonPropertyName = "protocolVersion",
                    AttributeProviderFactory = static () => typeof(AgentCard).GetProperty("ProtocolVersion", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(string), System.Array.Empty<Type>(), null)!,
                };
                properties[6] = JsonMetadataServices.CreatePropertyInfo(options, info6);
                properties[6].IsRequired = true;
                properties[6].IsGetNullable = false;
                properties[6].IsSetNullable = false;

                // documentationUrl is optional, like iconUrl.
                var info7 = new JsonPropertyInfoValues<string?>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(AgentCard),
                    Converter = null,
                    Getter = static (obj) => ((AgentCard)obj).DocumentationUrl,
                    Setter = static (obj, value) => ((AgentCard)obj).DocumentationUrl = value,
                    IgnoreCondition = null,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = null,
                    PropertyName = "DocumentationUrl",
                    JsonPropertyName = "documentationUrl",
                    AttributeProviderFactory = static () => typeof(AgentCard).GetProperty("DocumentationUrl", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(string), System.Array.Empty<Type>(), null)!,
                };
                properties[7] = JsonMetadataServices.CreatePropertyInfo(options, info7);

                // capabilities is the only required member whose type is a protocol class rather
                // than a string or a list, so a card without a capabilities object fails to read.
                var info8 = new JsonPropertyInfoValues<AgentCapabilities>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(AgentCard),
                    Converter = null,
                    Getter = static (obj) => ((AgentCard)obj).Capabilities,
                    Setter = static (obj, value) => ((AgentCard)obj).Capabilities = value!,
                    IgnoreCondition = null,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = null,
                    PropertyName = "Capabilities",
                    JsonPropertyName = "capabilities",
                    AttributeProviderFactory = static () => typeof(AgentCard).GetProperty("Capabilities", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(AgentCapabilities), System.Array.Empty<Type>(), null)!,
                };
                properties[8] = JsonMetadataServices.CreatePropertyInfo(options, info8);
                properties[8].IsRequired = true;
                properties[8].IsGetNullable = false;
                properties[8].IsSetNullable = false;

                // The metadata for this dictionary comes from the Dictionary<string,
                // SecurityScheme> branch of the context's resolver rather than from reflection.
                var info9 = new JsonPropertyInfoValues<Dictionary<string, SecurityScheme>?>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(AgentCard),
                    Converter = null,
                    Getter = static (obj) => ((AgentCard)obj).SecuritySchemes,
                    Setter = static (obj, value) => ((AgentCard)obj).SecuritySchemes = value,
                    IgnoreCondition = null,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = null,
                    PropertyName = "SecuritySchemes",
                    JsonPropertyName = "securitySchemes",
                    AttributeProviderFactory = static () => typeof(AgentCard).GetProperty("SecuritySchemes", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(Dictionary<string, SecurityScheme>), System.Array.Empty<Type>(), null)!,
                };
                properties[9] = JsonMetadataServices.CreatePropertyInfo(options, info9);

                // List<Dictionary<string, string[]>> has no resolver branch. List, Dictionary and
                // string live in the core assembly, and string[] is checked by its element, so
                // IsBuiltOfProtocolTypes accepts it and reflection supplies its metadata. Example:
                // [{"oauth":["read"]}] reads as one dictionary with one key and a one-item array.
                var info10 = new JsonPropertyInfoValues<List<Dictionary<string, string[]>>?>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(AgentCard),
                    Converter = null,
                    Getter = static (obj) => ((AgentCard)obj).Security,
                    Setter = static (obj, value) => ((AgentCard)obj).Security = value,
                    IgnoreCondition = null,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = null,
                    PropertyName = "Security",
                    JsonPropertyName = "security",
                    AttributeProviderFactory = static () => typeof(AgentCard).GetProperty("Security", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(List<Dictionary<string, string[]>>), System.Array.Empty<Type>(), null)!,
                };
                properties[10] = JsonMetadataServices.CreatePropertyInfo(options, info10);

                // defaultInputModes must be present, but an empty array satisfies that, because
                // required only checks that the member appears.
                var info11 = new JsonPropertyInfoValues<List<string>>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(AgentCard),
                    Converter = null,
                    Getter = static (obj) => ((AgentCard)obj).DefaultInputModes,
                    Setter = static (obj, value) => ((AgentCard)obj).DefaultInputModes = value!,
                    IgnoreCondition = null,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = null,
                    PropertyName = "DefaultInputModes",
                    JsonPropertyName = "defaultInputModes",
                    AttributeProviderFactory = static () => typeof(AgentCard).GetProperty("DefaultInputModes", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(List<string>), System.Array.Empty<Type>(), null)!,
                };
                properties[11] = JsonMetadataServices.CreatePropertyInfo(options, info11);
                properties[11].IsRequired = true;
                properties[11].IsGetNullable = false;
                properties[11].IsSetNullable = false;

                // defaultOutputModes mirrors defaultInputModes: a required list of strings.
                var info12 = new JsonPropertyInfoValues<List<string>>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(AgentCard),
                    Converter = null,
                    Getter = static (obj) => ((AgentCard)obj).DefaultOutputModes,
                    Setter = static (obj, value) => ((AgentCard)obj).DefaultOutputModes = value!,
                    IgnoreCondition = null,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = null,
                    PropertyName = "DefaultOutputModes",
                    JsonPropertyName = "defaultOutputModes",
                    AttributeProviderFactory = static () => typeof(AgentCard).GetProperty("DefaultOutputModes", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(List<string>), System.Array.Empty<Type>(), null)!,
                };
                properties[12] = JsonMetadataServices.CreatePropertyInfo(options, info12);
                properties[12].IsRequired = true;
                properties[12].IsGetNullable = false;
                properties[12].IsSetNullable = false;

                // skills resolves through the List<AgentSkill> branch, and its AgentSkill items
                // reach Create_AgentSkill through the same resolver.
                var info13 = new JsonPropertyInfoValues<List<AgentSkill>>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(AgentCard),
                    Converter = null,
                    Getter = static (obj) => ((AgentCard)obj).Skills,
                    Setter = static (obj, value) => ((AgentCard)obj).Skills = value!,
                    IgnoreCondition = null,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = null,
                    PropertyName = "Skills",
                    JsonPropertyName = "skills",
                    AttributeProviderFactory = static () => typeof(AgentCard).GetProperty("Skills", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(List<AgentSkill>), System.Array.Empty<Type>(), null)!,
                };
                properties[13] = JsonMetadataServices.CreatePropertyInfo(options, info13);
                properties[13].IsRequired = true;
                properties[13].IsGetNullable = false;
                properties[13].IsSetNullable = false;

                // A bool cannot be null, so no nullability flags are set. It is not required, and
                // a card without it keeps the value new AgentCard() gave.
                var info14 = new JsonPropertyInfoValues<bool>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(AgentCard),
                    Converter = null,
                    Getter = static (obj) => ((AgentCard)obj).SupportsAuthenticatedExtendedCard,
                    Setter = static (obj, value) => ((AgentCard)obj).SupportsAuthenticatedExtendedCard = value,
                    IgnoreCondition = null,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = null,
                    PropertyName = "SupportsAuthenticatedExtendedCard",
                    JsonPropertyName = "supportsAuthenticatedExtendedCard",
                    AttributeProviderFactory = static () => typeof(AgentCard).GetProperty("SupportsAuthenticatedExtendedCard", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(bool), System.Array.Empty<Type>(), null)!,
                };
                properties[14] = JsonMetadataServices.CreatePropertyInfo(options, info14);

                // additionalInterfaces is optional; its list type has its own branch in the
                // resolver.
                var info15 = new JsonPropertyInfoValues<List<AgentInterface>?>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(AgentCard),
                    Converter = null,
                    Getter = static (obj) => ((AgentCard)obj).AdditionalInterfaces,
                    Setter = static (obj, value) => ((AgentCard)obj).AdditionalInterfaces = value,
                    IgnoreCondition = null,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = null,
                    PropertyName = "AdditionalInterfaces",
                    JsonPropertyName = "additionalInterfaces",
                    AttributeProviderFactory = static () => typeof(AgentCard).GetProperty("AdditionalInterfaces", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(List<AgentInterface>), System.Array.Empty<Type>(), null)!,
                };
                properties[15] = JsonMetadataServices.CreatePropertyInfo(options, info15);

                // preferredTransport is not required even though its type is not nullable, so when
                // it is missing the value from new AgentCard() stays. The context also exposes
                // AgentTransport as a typed property.
                var info16 = new JsonPropertyInfoValues<AgentTransport>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(AgentCard),
                    Converter = null,
                    Getter = static (obj) => ((AgentCard)obj).PreferredTransport,
                    Setter = static (obj, value) => ((AgentCard)obj).PreferredTransport = value,
                    IgnoreCondition = null,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = null,
                    PropertyName = "PreferredTransport",
                    JsonPropertyName = "preferredTransport",
                    AttributeProviderFactory = static () => typeof(AgentCard).GetProperty("PreferredTransport", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(AgentTransport), System.Array.Empty<Type>(), null)!,
                };
                properties[16] = JsonMetadataServices.CreatePropertyInfo(options, info16);

                // signatures fills the last slot; it is an optional list read through the
                // List<AgentCardSignature> branch.
                var info17 = new JsonPropertyInfoValues<List<AgentCardSignature>?>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(AgentCard),
                    Converter = null,
                    Getter = static (obj) => ((AgentCard)obj).Signatures,
                    Setter = static (obj, value) => ((AgentCard)obj).Signatures = value,
                    IgnoreCondition = null,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = null,
                    PropertyName = "Signatures",
                    JsonPropertyName = "signatures",
                    AttributeProviderFactory = static () => typeof(AgentCard).GetProperty("Signatures", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(List<AgentCardSignature>), System.Array.Empty<Type>(), null)!,
                };
                properties[17] = JsonMetadataServices.CreatePropertyInfo(options, info17);

                // All 18 slots are filled at this point; a skipped index would leave a null entry
                // in the array.
                return properties;
            }

            /// <summary>
            /// Follows the same steps as Create_AgentCard for AgentSkill: a converter from the
            /// options wins, and otherwise the type gets object metadata with a parameterless
            /// creator and AgentSkillSerializeHandler.
            /// </summary>
            private JsonTypeInfo<AgentSkill> Create_AgentSkill(JsonSerializerOptions options)
            {
                if (!TryGetTypeInfoForRuntimeCustomConverter<AgentSkill>(options, out JsonTypeInfo<AgentSkill> jsonTypeInfo))
                {
                    var objectInfo = new JsonObjectInfoValues<AgentSkill>
                    {
                        ObjectCreator = static () => new AgentSkill(),
                        ObjectWithParameterizedConstructorCreator = null,
                        PropertyMetadataInitializer = _ => AgentSkillPropInit(options),
                        ConstructorParameterMetadataInitializer = null,
                        ConstructorAttributeProviderFactory = static () => typeof(AgentSkill).GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, System.Array.Empty<Type>(), null),
                        SerializeHandler = AgentSkillSerializeHandler
                    };

                    jsonTypeInfo = JsonMetadataServices.CreateObjectInfo(options, objectInfo);
                    jsonTypeInfo.NumberHandling = null;
                }
                jsonTypeInfo.OriginatingResolver = this;
                return jsonTypeInfo;
            }

            /// <summary>
            /// The lookup that KindConverter&lt;Part&gt; makes for kind "text" ends here, both when
            /// reading and when writing a TextPart by its runtime type.
            /// </summary>
            private JsonTypeInfo<TextPart> Create_TextPart(JsonSerializerOptions options)
            {
                if (!TryGetTypeInfoForRuntimeCustomConverter<TextPart>(options, out JsonTypeInfo<TextPart> jsonTypeInfo))
                {
                    // new TextPart() runs the Part constructor with "text", so Kind is already set
                    // before any JSON member is applied.
                    var objectInfo = new JsonObjectInfoValues<TextPart>
                    {
                        ObjectCreator = static () => new TextPart(),
                        ObjectWithParameterizedConstructorCreator = null,
                        PropertyMetadataInitializer = _ => TextPartPropInit(options),
                        ConstructorParameterMetadataInitializer = null,
                        ConstructorAttributeProviderFactory = static () => typeof(TextPart).GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, System.Array.Empty<Type>(), null),
                        SerializeHandler = TextPartSerializeHandler
                    };

                    jsonTypeInfo = JsonMetadataServices.CreateObjectInfo(options, objectInfo);
                    jsonTypeInfo.NumberHandling = null;
                }
                jsonTypeInfo.OriginatingResolver = this;
                return jsonTypeInfo;
            }

            /// <summary>
            /// Writes an AgentProvider as organization then url, each only when not null. The
            /// handler writes directly and does not consult the options' WhenWritingNull, so it
            /// checks for null itself. Example: Organization "Org" with Url null gives
            /// {"organization":"Org"}; a null provider writes the literal null.
            /// </summary>
            private void AgentProviderSerializeHandler(Utf8JsonWriter writer, AgentProvider? value)
            {
                if (value is null)
                {
                    writer.WriteNullValue();
                    return;
                }

                writer.WriteStartObject();

                string valueOrganization = value.Organization;
                if (valueOrganization != null)
                {
                    writer.WriteString(PropName_organization, valueOrganization);
                }

                string valueUrl = value.Url;
                if (valueUrl != null)
                {
                    writer.WriteString(PropName_url, valueUrl);
                }

                writer.WriteEndObject();
            }

            /// <summary>
            /// The three capability flags are written on every call, false included, because a bool
            /// has no null to skip; only extensions can be left out.
            /// </summary>
            private void AgentCapabilitiesSerializeHandler(Utf8JsonWriter writer, AgentCapabilities? value)
            {
                if (value is null)
                {
                    writer.WriteNullValue();
                    return;
                }

                writer.WriteStartObject();

                // Example: Streaming true, the other two false and Extensions null give
                // {"streaming":true,"pushNotifications":false,"stateTransitionHistory":false}.
                writer.WriteBoolean(PropName_streaming, value.Streaming);
                writer.WriteBoolean(PropName_pushNotifications, value.PushNotifications);
                writer.WriteBoolean(PropName_stateTransitionHistory, value.StateTransitionHistory);

                List<AgentExtension>? valueExtensions = value.Extensions;
                if (valueExtensions != null)
                {
                    // Extensions go to ListAgentExtensionSerializeHandler after the name, so the
                    // whole object stays on the direct write path.
                    writer.WritePropertyName(PropName_extensions);
                    ListAgentExtensionSerializeHandler(writer, valueExtensions);
                }

                writer.WriteEndObject();
            }

            /// <summary>
            /// Writes a List&lt;Dictionary&lt;string, string[]&gt;&gt;, the type of AgentCard's
            /// security member, as a JSON array with one
            /// DictionaryStringStringArraySerializeHandler call per item in list order. An empty
            /// list gives [] and a null list gives null.
            /// </summary>
            private void ListDictionaryStringStringArraySerializeHandler(Utf8JsonWriter writer, List<Dictionary<string, string[]>>? value)
            {
                if (value is null)
                {
                    writer.WriteNullValue();
                    return;
                }

                writer.WriteStartArray();
                for (int i = 0; i < value.Count; i++)
                {
                    DictionaryStringStringArraySerializeHandler(writer, value[i]);
                }

                writer.WriteEndArray();
            }

            /// <summary>
            /// Writes the strings in list order; a null list gives null and an empty list gives [].
            /// </summary>
            private void ListStringSerializeHandler(Utf8JsonWriter writer, List<string>? value)
            {
                if (value is null)
                {
                    writer.WriteNullValue();
                    return;
                }

                writer.WriteStartArray();
                for (int i = 0; i < value.Count; i++)
                {
                    // WriteStringValue escapes each value, and a null entry comes out as JSON
                    // null.
                    writer.WriteStringValue(value[i]);
                }

                writer.WriteEndArray();
            }

            /// <summary>
            /// Produces the same output as ListStringSerializeHandler, but for a string[], walking
            /// Length instead of Count.
            /// </summary>
            private void StringArraySerializeHandler(Utf8JsonWriter writer, string[]? value)
            {
                if (value is null)
                {
                    writer.WriteNullValue();
                    return;
                }

                writer.WriteStartArray();
                for (int i = 0; i < value.Length; i++)
                {
                    writer.WriteStringValue(value[i]);
                }

                writer.WriteEndArray();
            }

            /// <summary>
            /// Writes an AgentMessage with its members in the order kind, role, parts, messageId,
            /// taskId, contextId, metadata, and skips every null reference member.
            /// </summary>
            private void AgentMessageSerializeHandler(Utf8JsonWriter writer, AgentMessage? value)
            {
                if (value is null)
                {
                    writer.WriteNullValue();
                    return;
                }

                writer.WriteStartObject();

                // Kind starts as "message" from the constructor, so a constructed message writes
                // its kind first.
                string valueKind = value.Kind;
                if (valueKind != null)
                {
                    writer.WriteString(PropName_kind, valueKind);
                }

                // role is always written, since a MessageRole cannot be null. Going through the
                // context's MessageRole metadata applies KebabCaseEnumConverter, so User is
                // written as "user".
                writer.WritePropertyName(PropName_role);
                JsonSerializer.Serialize(writer, value.Role, MessageRole);

                List<Part> valueParts = value.Parts;
                if (valueParts != null)
                {
                    writer.WritePropertyName(PropName_parts);
                    // parts use the ListPart metadata, so each item passes through
                    // KindConverter<Part>, which writes it by its runtime type; a TextPart is
                    // written with the metadata from Create_TextPart.
                    JsonSerializer.Serialize(writer, valueParts, ListPart);
                }

                string valueMessageId = value.MessageId;
                if (valueMessageId != null)
                {
                    // MessageId defaults to the empty string, so a new message still writes
                    // "messageId":""; only a null is skipped.
                    writer.WriteString(PropName_messageId, valueMessageId);
                }

                // taskId and contextId are nullable. The example program sets neither on its
                // messages, so their JSON carries no taskId or contextId.
                string? valueTaskId = value.TaskId;
                if (valueTaskId != null)
                {
                    writer.WriteString(PropName_taskId, valueTaskId);
                }

                string? valueContextId = value.ContextId;
                if (valueContextId != null)
                {
                    writer.WriteString(PropName_contextId, valueContextId);
                }

                Dictionary<string, JsonElement>? valueMetadata = value.Metadata;
                if (valueMetadata != null)
                {
                    // The metadata dictionary of JsonElement values goes to
                    // DictionaryStringJsonElementSerializeHandler after its name is written.
                    writer.WritePropertyName(PropName_metadata);
                    DictionaryStringJsonElementSerializeHandler(writer, valueMetadata);
                }

                writer.WriteEndObject();
            }

            /// <summary>
            /// Writes an AgentTask as kind, id, contextId, status, artifacts, history and metadata
            /// in that order. status is always present, and the other members are dropped only when
            /// null.
            /// </summary>
            private void AgentTaskSerializeHandler(Utf8JsonWriter writer, AgentTask? value)
            {
                if (value is null)
                {
                    writer.WriteNullValue();
                    return;
                }

                writer.WriteStartObject();

                string valueKind = value.Kind;
                if (valueKind != null)
                {
                    writer.WriteString(PropName_kind, valueKind);
                }

                // Id and ContextId start as empty strings, so a fresh task writes "id":"" and
                // "contextId":"" instead of leaving them out.
                string valueId = value.Id;
                if (valueId != null)
                {
                    writer.WriteString(PropName_id, valueId);
                }

                string valueContextId = value.ContextId;
                if (valueContextId != null)
                {
                    writer.WriteString(PropName_contextId, valueContextId);
                }

                // status is a struct and is always written. Its AgentTaskStatus metadata writes
                // State in kebab case, so TaskState.InputRequired becomes "input-required".
                writer.WritePropertyName(PropName_status);
                JsonSerializer.Serialize(writer, value.Status, AgentTaskStatus);

                List<Artifact>? valueArtifacts = value.Artifacts;
                if (valueArtifacts != null)
                {
                    writer.WritePropertyName(PropName_artifacts);
                    // artifacts use the ListArtifact metadata, which IsBuiltOfProtocolTypes sends
                    // to reflection because List<> comes from the core assembly and Artifact from
                    // this one.
                    JsonSerializer.Serialize(writer, valueArtifacts, ListArtifact);
                }

                List<AgentMessage>? valueHistory = value.History;
                if (valueHistory != null)
                {
                    writer.WritePropertyName(PropName_history);
                    // history stays on the direct path through ListAgentMessageSerializeHandler,
                    // whereas artifacts just above go through JsonSerializer.
                    ListAgentMessageSerializeHandler(writer, valueHistory);
                }

                Dictionary<string, JsonElement>? valueMetadata = value.Metadata;
                if (valueMetadata != null)
                {
                    // Task metadata is written the same way as message metadata, through
                    // DictionaryStringJsonElementSerializeHandler.
                    writer.WritePropertyName(PropName_metadata);
                    DictionaryStringJsonElementSerializeHandler(writer, valueMetadata);
                }

                writer.WriteEndObject();
            }
        }
    }
}
