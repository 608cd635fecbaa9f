#nullable enable
#pragma warning disable CS0618

namespace A2A
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Text.Json;
    using System.Text.Json.Serialization;
    using System.Text.Json.Serialization.Metadata;

    public static partial class A2AJsonUtilities
    {
        internal sealed partial class JsonContext : JsonSerializerContext, IJsonTypeInfoResolver
        {
            private static JsonPropertyInfo[] AgentSkillPropInit(JsonSerializerOptions options)
            {
                var properties = new JsonPropertyInfo[8];

                var info0 = new JsonPropertyInfoValues<string>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(AgentSkill),
                    Converter = null,
                    Getter = static (obj) => ((AgentSkill)obj).Id,
                    Setter = static (obj, value) => ((AgentSkill)obj).Id = value!,
                    IgnoreCondition = null,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = null,
                    PropertyName = "Id",
                    JsonPropertyName = "id",
                    AttributeProviderFactory = static () => typeof(AgentSkill).GetProperty("Id", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(string), System.Array.Empty<Type>(), null)!,
                };
                properties[0] = JsonMetadataServices.CreatePropertyInfo(options, info0);
                properties[0].IsRequired = true;
                properties[0].IsGetNullable = false;
                properties[0].IsSetNullable = false;

                var info1 = new JsonPropertyInfoValues<string>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(AgentSkill),
                    Converter = null,
                    Getter = static (obj) => ((AgentSkill)obj).Name,
                    Setter = static (obj, value) => ((AgentSkill)obj).Name = value!,
                    IgnoreCondition = null,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = null,
                    PropertyName = "Name",
                    JsonPropertyName = "name",
                    AttributeProviderFactory = static () => typeof(AgentSkill).GetProperty("Name", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(string), System.Array.Empty<Type>(), null)!,
                };
                properties[1] = JsonMetadataServices.CreatePropertyInfo(options, info1);
                properties[1].IsRequired = true;
                properties[1].IsGetNullable = false;
                properties[1].IsSetNullable = false;

                var info2 = new JsonPropertyInfoValues<string>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(AgentSkill),
                    Converter = null,
                    Getter = static (obj) => ((AgentSkill)obj).Description,
                    Setter = static (obj, value) => ((AgentSkill)obj).Description = value!,
                    IgnoreCondition = null,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = null,
                    PropertyName = "Description",
                    JsonPropertyName = "description",
                    AttributeProviderFactory = static () => typeof(AgentSkill).GetProperty("Description", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(string), System.Array.Empty<Type>(), null)!,
                };
                properties[2] = JsonMetadataServices.CreatePropertyInfo(options, info2);
                properties[2].IsRequired = true;
                properties[2].IsGetNullable = false;
                properties[2].IsSetNullable = false;

                var info3 = new JsonPropertyInfoValues<List<string>>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(AgentSkill),
                    Converter = null,
                    Getter = static (obj) => ((AgentSkill)obj).Tags,
                    Setter = static (obj, value) => ((AgentSkill)obj).Tags = value!,
                    IgnoreCondition = null,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = null,
                    PropertyName = "Tags",
                    JsonPropertyName = "tags",
                    AttributeProviderFactory = static () => typeof(AgentSkill).GetProperty("Tags", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(List<string>), System.Array.Empty<Type>(), null)!,
                };
                properties[3] = JsonMetadataServices.CreatePropertyInfo(options, info3);
                properties[3].IsRequired = true;
                properties[3].IsGetNullable = false;
                properties[3].IsSetNullable = false;

                var info4 = new JsonPropertyInfoValues<List<string>?>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(AgentSkill),
                    Converter = null,
                    Getter = static (obj) => ((AgentSkill)obj).Examples,
                    Setter = static (obj, value) => ((AgentSkill)obj).Examples = value,
                    IgnoreCondition = null,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = null,
                    PropertyName = "Examples",
                    JsonPropertyName = "examples",
                    AttributeProviderFactory = static () => typeof(AgentSkill).GetProperty("Examples", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(List<string>), System.Array.Empty<Type>(), null)!,
                };
                properties[4] = JsonMetadataServices.CreatePropertyInfo(options, info4);

                var info5 = new JsonPropertyInfoValues<List<string>?>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(AgentSkill),
                    Converter = null,
                    Getter = static (obj) => ((AgentSkill)obj).InputModes,
                    Setter = static (obj, value) => ((AgentSkill)obj).InputModes = value,
                    IgnoreCondition = null,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = null,
                    PropertyName = "InputModes",
                    JsonPropertyName = "inputModes",
                    AttributeProviderFactory = static () => typeof(AgentSkill).GetProperty("InputModes", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(List<string>), System.Array.Empty<Type>(), null)!,
                };
                properties[5] = JsonMetadataServices.CreatePropertyInfo(options, info5);

                var info6 = new JsonPropertyInfoValues<List<string>?>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(AgentSkill),
                    Converter = null,
                    Getter = static (obj) => ((AgentSkill)obj).OutputModes,
                    Setter = static (obj, value) => ((AgentSkill)obj).OutputModes = value,
                    IgnoreCondition = null,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = null,
                    PropertyName = "OutputModes",
                    JsonPropertyName = "outputModes",
                    AttributeProviderFactory = static () => typeof(AgentSkill).GetProperty("OutputModes", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(List<string>), System.Array.Empty<Type>(), null)!,
                };
                properties[6] = JsonMetadataServices.CreatePropertyInfo(options, info6);

                var info7 = new JsonPropertyInfoValues<List<Dictionary<string, string[]>>?>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(AgentSkill),
                    Converter = null,
                    Getter = static (obj) => ((AgentSkill)obj).Security,
                    Setter = static (obj, value) => ((AgentSkill)obj).Security = value,
                    IgnoreCondition = null,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = null,
                    PropertyName = "Security",
                    JsonPropertyName = "security",
                    AttributeProviderFactory = static () => typeof(AgentSkill).GetProperty("Security", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(List<Dictionary<string, string[]>>), System.Array.Empty<Type>(), null)!,
                };
                properties[7] = JsonMetadataServices.CreatePropertyInfo(options, info7);

                return properties;
            }

            private void AgentSkillSerializeHandler(Utf8JsonWriter writer, AgentSkill? value)
            {
                if (value is null)
                {
                    writer.WriteNullValue();
                    return;
                }

                writer.WriteStartObject();

                string? valueId = value.Id;
                if (valueId != null)
                {
                    writer.WriteString(PropName_id, valueId);
                }

                string valueName = value.Name;
                if (valueName != null)
                {
                    writer.WriteString(PropName_name, valueName);
                }

                string valueDescription = value.Description;
                if (valueDescription != null)
                {
                    writer.WriteString(PropName_description, valueDescription);
                }

                List<string> valueTags = value.Tags;
                if (valueTags != null)
                {
                    writer.WritePropertyName(PropName_tags);
                    ListStringSerializeHandler(writer, valueTags);
                }

                List<string>? valueExamples = value.Examples;
                if (valueExamples != null)
                {
                    writer.WritePropertyName(PropName_examples);
                    ListStringSerializeHandler(writer, valueExamples);
                }

                List<string>? valueInputModes = value.InputModes;
                if (valueInputModes != null)
                {
                    writer.WritePropertyName(PropName_inputModes);
                    ListStringSerializeHandler(writer, valueInputModes);
                }

                List<string>? valueOutputModes = value.OutputModes;
                if (valueOutputModes != null)
                {
                    writer.WritePropertyName(PropName_outputModes);
                    ListStringSerializeHandler(writer, valueOutputModes);
                }

                List<Dictionary<string, string[]>>? valueSecurity = value.Security;
                if (valueSecurity != null)
                {
                    writer.WritePropertyName(PropName_security);
                    ListDictionaryStringStringArraySerializeHandler(writer, valueSecurity);
                }

                writer.WriteEndObject();
            }

            private JsonTypeInfo<AgentTask> Create_AgentTask(JsonSerializerOptions options)
            {
                if (!TryGetTypeInfoForRuntimeCustomConverter<AgentTask>(options, out JsonTypeInfo<AgentTask> jsonTypeInfo))
                {
                    var objectInfo = new JsonObjectInfoValues<AgentTask>
                    {
                        ObjectCreator = static () => new AgentTask(),
                        ObjectWithParameterizedConstructorCreator = null,
                        PropertyMetadataInitializer = _ => AgentTaskPropInit(options),
                        ConstructorParameterMetadataInitializer = null,
                        ConstructorAttributeProviderFactory = static () => typeof(AgentTask).GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, System.Array.Empty<Type>(), null),
                        SerializeHandler = AgentTaskSerializeHandler
                    };

                    jsonTypeInfo = JsonMetadataServices.CreateObjectInfo(options, objectInfo);
                    jsonTypeInfo.NumberHandling = null;
                }
                jsonTypeInfo.OriginatingResolver = this;
                return jsonTypeInfo;
            }

            private static JsonPropertyInfo[] AgentTaskPropInit(JsonSerializerOptions options)
            {
                var properties = new JsonPropertyInfo[7];

                var info0 = new JsonPropertyInfoValues<string>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(AgentTask),
                    Converter = null,
                    Getter = static (obj) => ((AgentTask)obj).Id,
                    Setter = static (obj, value) => ((AgentTask)obj).Id = value!,
                    IgnoreCondition = null,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = null,
                    PropertyName = "Id",
                    JsonPropertyName = "id",
                    AttributeProviderFactory = static () => typeof(AgentTask).GetProperty("Id", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(string), System.Array.Empty<Type>(), null)!,
                };
                properties[0] = JsonMetadataServices.CreatePropertyInfo(options, info0);
                properties[0].IsRequired = true;
                properties[0].IsGetNullable = false;
                properties[0].IsSetNullable = false;

                var info1 = new JsonPropertyInfoValues<string>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(AgentTask),
                    Converter = null,
                    Getter = static (obj) => ((AgentTask)obj).ContextId,
                    Setter = static (obj, value) => ((AgentTask)obj).ContextId = value!,
                    IgnoreCondition = null,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = null,
                    PropertyName = "ContextId",
                    JsonPropertyName = "contextId",
                    AttributeProviderFactory = static () => typeof(AgentTask).GetProperty("ContextId", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(string), System.Array.Empty<Type>(), null)!,
                };
                properties[1] = JsonMetadataServices.CreatePropertyInfo(options, info1);
                properties[1].IsRequired = true;
                properties[1].IsGetNullable = false;
                properties[1].IsSetNullable = false;

                var info2 = new JsonPropertyInfoValues<AgentTaskStatus>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(AgentTask),
                    Converter = null,
                    Getter = static (obj) => ((AgentTask)obj).Status,
                    Setter = static (obj, value) => ((AgentTask)obj).Status = value!,
                    IgnoreCondition = null,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = null,
                    PropertyName = "Status",
                    JsonPropertyName = "status",
                    AttributeProviderFactory = static () => typeof(AgentTask).GetProperty("Status", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(AgentTaskStatus), System.Array.Empty<Type>(), null)!,
                };
                properties[2] = JsonMetadataServices.CreatePropertyInfo(options, info2);
                properties[2].IsRequired = true;

                var info3 = new JsonPropertyInfoValues<List<Artifact>?>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(AgentTask),
                    Converter = null,
                    Getter = static (obj) => ((AgentTask)obj).Artifacts,
                    Setter = static (obj, value) => ((AgentTask)obj).Artifacts = value,
                    IgnoreCondition = null,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = null,
                    PropertyName = "Artifacts",
                    JsonPropertyName = "artifacts",
                    AttributeProviderFactory = static () => typeof(AgentTask).GetProperty("Artifacts", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(List<Artifact>), System.Array.Empty<Type>(), null)!,
                };
                properties[3] = JsonMetadataServices.CreatePropertyInfo(options, info3);

                var info4 = new JsonPropertyInfoValues<List<AgentMessage>?>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(AgentTask),
                    Converter = null,
                    Getter = static (obj) => ((AgentTask)obj).History,
                    Setter = static (obj, value) => ((AgentTask)obj).History = value,
                    IgnoreCondition = null,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = null,
                    PropertyName = "History",
                    JsonPropertyName = "history",
                    AttributeProviderFactory = static () => typeof(AgentTask).GetProperty("History", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(List<AgentMessage>), System.Array.Empty<Type>(), null)!,
                };
                properties[4] = JsonMetadataServices.CreatePropertyInfo(options, info4);

                var info5 = new JsonPropertyInfoValues<Dictionary<string, JsonElement>?>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(AgentTask),
                    Converter = null,
                    Getter = static (obj) => ((AgentTask)obj).Metadata,
                    Setter = static (obj, value) => ((AgentTask)obj).Metadata = value,
                    IgnoreCondition = null,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = null,
                    PropertyName = "Metadata",
                    JsonPropertyName = "metadata",
                    AttributeProviderFactory = static () => typeof(AgentTask).GetProperty("Metadata", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(Dictionary<string, JsonElement>), System.Array.Empty<Type>(), null)!,
                };
                properties[5] = JsonMetadataServices.CreatePropertyInfo(options, info5);

                var info6 = new JsonPropertyInfoValues<string>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(A2AEvent),
                    Converter = null,
                    Getter = static (obj) => ((A2AEvent)obj).Kind,
                    Setter = static (obj, value) => ((A2AEvent)obj).Kind = value!,
                    IgnoreCondition = null,
                    HasJsonInclude = true,
                    IsExtensionData = false,
                    NumberHandling = null,
                    PropertyName = "Kind",
                    JsonPropertyName = "kind",
                    AttributeProviderFactory = static () => typeof(A2AEvent).GetProperty("Kind", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(string), System.Array.Empty<Type>(), null)!,
                };
                properties[6] = JsonMetadataServices.CreatePropertyInfo(options, info6);
                properties[6].IsRequired = true;
                properties[6].Order = int.MinValue;
                properties[6].IsGetNullable = false;
                properties[6].IsSetNullable = false;

                return properties;
            }
        }
    }
}
