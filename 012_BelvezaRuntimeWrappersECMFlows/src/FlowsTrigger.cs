/*
 * Models a flow trigger definition as classes mapped to JSON for Newtonsoft.Json, and offers
 * helpers that read it. A trigger is built either from the built-in template through CreateDefault
 * or from caller JSON through FromJson. Both paths deserialize straight into FlowsTriggerClass,
 * which holds the nested action, transformation and client-presentation objects. The helpers read
 * only the nested ActionDefinition branch and check each level for null, so a partly filled
 * trigger yields false, null or fewer keys instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Belveza.Runtime.Wrappers.ECM.Flows
{
    #region Nested Classes

    /// <summary>
    /// Describes the component behind a trigger. Each property maps one camelCase JSON field
    /// through JsonProperty, so renaming a C# property leaves the wire format unchanged, while
    /// changing an attribute string breaks round trips with existing JSON.
    /// </summary>
    public class FlowsTriggerFlowAction
    {
        [JsonProperty("componentId")]
        public string ComponentId { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("displayName")]
        public string DisplayName { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("groupName")]
        public string GroupName { get; set; }

        /// <summary>
        /// Must be a JSON object when present; a value of any other kind makes deserialization
        /// fail.
        /// </summary>
        [JsonProperty("outputSchema")]
        public JObject OutputSchema { get; set; }

        /// <summary>
        /// Kept as an untyped JToken, like the ResultSchemas entries and RequestedContext, so any
        /// JSON value, null included, is accepted as it stands.
        /// </summary>
        [JsonProperty("configSchema")]
        public JToken ConfigSchema { get; set; }

        [JsonProperty("resultSchemas")]
        public List<JToken> ResultSchemas { get; set; }

        /// <summary>
        /// Non-nullable, so a field absent from the JSON leaves false.
        /// </summary>
        [JsonProperty("authenticationRequired")]
        public bool AuthenticationRequired { get; set; }

        [JsonProperty("requestedContext")]
        public JToken RequestedContext { get; set; }

        [JsonProperty("dynamicInputArgs")]
        public JObject DynamicInputArgs { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("accessType")]
        public string AccessType { get; set; }

        [JsonProperty("cardinality")]
        public string Cardinality { get; set; }

        [JsonProperty("embeddingAllowed")]
        public bool EmbeddingAllowed { get; set; }

        [JsonProperty("cronExpression")]
        public string CronExpression { get; set; }
    }

    /// <summary>
    /// Shared shape for both the dataTransformation and settings branches of a trigger. The
    /// expression fields are plain strings, so any JSON they contain stays unparsed text.
    /// </summary>
    public class FlowsTriggerTransformation
    {
        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("uiExpression")]
        public string UiExpression { get; set; }

        [JsonProperty("transformationExpression")]
        public string TransformationExpression { get; set; }

        [JsonProperty("globalTransformations")]
        public JObject GlobalTransformations { get; set; }
    }

    /// <summary>
    /// Presentation data that the helpers below read: Label and Hint are collected as translation
    /// keys, and ClientInfo supplies the tile flag, the icon and the ribbon placement.
    /// </summary>
    public class FlowsTriggerActionDefinition
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("label")]
        public string Label { get; set; }

        [JsonProperty("hint")]
        public string Hint { get; set; }

        [JsonProperty("clientInfo")]
        public FlowsTriggerClientInfo ClientInfo { get; set; }
    }

    public class FlowsTriggerClientInfo
    {
        [JsonProperty("tile")]
        public bool Tile { get; set; }

        [JsonProperty("ribbon")]
        public FlowsTriggerRibbon Ribbon { get; set; }

        [JsonProperty("icon")]
        public string Icon { get; set; }
    }

    public class FlowsTriggerRibbon
    {
        /// <summary>
        /// May be null or empty: GetTranslationKeys skips a null list and adds nothing for an empty
        /// one.
        /// </summary>
        [JsonProperty("positions")]
        public List<FlowsTriggerRibbonPosition> Positions { get; set; }
    }

    public class FlowsTriggerRibbonPosition
    {
        /// <summary>
        /// Tab and Group each carry an Id that GetTranslationKeys collects; a null location or a
        /// null Id is skipped.
        /// </summary>
        [JsonProperty("tab")]
        public FlowsTriggerRibbonLocation Tab { get; set; }

        [JsonProperty("group")]
        public FlowsTriggerRibbonLocation Group { get; set; }

        [JsonProperty("notPinned")]
        public bool NotPinned { get; set; }
    }

    public class FlowsTriggerRibbonLocation
    {
        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("id")]
        public string Id { get; set; }
    }

    #endregion

    /// <summary>
    /// Root trigger object whose properties mirror the top-level JSON fields. Nested objects stay
    /// null when their field is missing or null in the input.
    /// </summary>
    public class FlowsTriggerClass
    {
        #region jsonBuilder

        /// <summary>
        /// Template for CreateDefault: a manual trigger whose output schema requires workspaceGuid
        /// and user, with empty transformation defaults and an action definition shown as a tile
        /// with one ribbon position. The doubly escaped quotes in the settings entry make
        /// transformationExpression deserialize to the text {"data": {}} rather than to a nested
        /// object.
        /// </summary>
        private const string DefaultJson = @"{" +
            "\"id\":\"b9c175ce-7af4-4929-aedf-09619ab65e27\",\"technicalName\":null,\"users\":null,\"key\":\"trigger\",\"description\":null," +
            "\"flowAction\":{\"componentId\":null,\"name\":null,\"displayName\":null,\"description\":null,\"groupName\":null," +
            "\"outputSchema\":{\"$SCHEMA\":\"http://json-schema.org/draft-07/schema#\",\"$id\":\"#root\",\"type\":\"object\"," +
            "\"properties\":{\"workspaceGuid\":{\"type\":\"string\"},\"user\":{\"type\":\"object\",\"properties\":{\"name\":{\"type\":\"string\"},\"id\":{\"type\":\"integer\"},\"guid\":{\"type\":\"string\"}}," +
            "\"required\":[\"name\",\"id\"]},\"config\":{\"type\":\"object\",\"properties\":{\"data\":{\"type\":\"object\"}}}}," +
            "\"required\":[\"workspaceGuid\",\"user\"]},\"configSchema\":null,\"resultSchemas\":[],\"authenticationRequired\":false," +
            "\"requestedContext\":null,\"dynamicInputArgs\":{},\"type\":null,\"accessType\":\"PUBLIC\",\"cardinality\":\"SINGLE\"," +
            "\"embeddingAllowed\":false,\"cronExpression\":null},\"type\":\"TRIGGER_MANUAL\",\"credentialId\":\"00000000-0000-0000-0000-000000000000\"," +
            "\"dataTransformation\":{\"type\":null,\"uiExpression\":null,\"transformationExpression\":null,\"globalTransformations\":{}}," +
            "\"settings\":{\"type\":null,\"uiExpression\":\"{}\",\"transformationExpression\":\"{\\\"data\\\": {}}\",\"globalTransformations\":{}}," +
            "\"actionDefinition\":{\"id\":\"b9c175ce-7af4-4929-aedf-09619ab65e27\",\"label\":\"MIMEVEX.FLOW_TRIGGER_LABEL.NEW_FILE_AVQW\"," +
            "\"hint\":\"MIMEVEX.FLOW_TRIGGER_HINT.NEW_FILE_AVQW\"," +
            "\"clientInfo\":{\"tile\":true,\"ribbon\":{\"positions\":[{\"tab\":{\"type\":\"STANDARD\",\"id\":\"new\"}," +
            "\"group\":{\"type\":\"STANDARD\",\"id\":\"insert\"},\"notPinned\":false}]},\"icon\":\"bc387665-c3f6-4a1f-a3ba-40d19f73d23c\"}}," +
            "\"embeddable\":false,\"cronExpression\":null,\"executionMode\":null,\"version\":\"1.2\",\"synchronous\":true,\"multiActive\":false," +
            "\"optional\":false}";

        /// <summary>
        /// Parses the template again on each call, so every caller gets its own instance and can
        /// change it without affecting others.
        /// </summary>
        public static FlowsTriggerClass CreateDefault()
        {
            // DeserializeObject returns null for input such as the literal null. This guard turns
            // that case into an exception, so callers never receive null from here.
            return JsonConvert.DeserializeObject<FlowsTriggerClass>(DefaultJson)
                ?? throw new InvalidOperationException("Failed to deserialize the default flows trigger JSON.");
        }

        #endregion

        #region mainClass

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("technicalName")]
        public string TechnicalName { get; set; }

        /// <summary>
        /// Untyped JToken, so any JSON shape is accepted; the template sets it to null.
        /// </summary>
        [JsonProperty("users")]
        public JToken Users { get; set; }

        [JsonProperty("key")]
        public string Key { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("flowAction")]
        public FlowsTriggerFlowAction FlowAction { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("credentialId")]
        public string CredentialId { get; set; }

        [JsonProperty("dataTransformation")]
        public FlowsTriggerTransformation DataTransformation { get; set; }

        /// <summary>
        /// Same type as DataTransformation. The template fills Settings with expression strings,
        /// while DataTransformation stays null apart from an empty globalTransformations object.
        /// </summary>
        [JsonProperty("settings")]
        public FlowsTriggerTransformation Settings { get; set; }

        [JsonProperty("actionDefinition")]
        public FlowsTriggerActionDefinition ActionDefinition { get; set; }

        [JsonProperty("embeddable")]
        public bool Embeddable { get; set; }

        [JsonProperty("cronExpression")]
        public string CronExpression { get; set; }

        [JsonProperty("executionMode")]
        public string ExecutionMode { get; set; }

        [JsonProperty("version")]
        public string Version { get; set; }

        [JsonProperty("synchronous")]
        public bool Synchronous { get; set; }

        [JsonProperty("multiActive")]
        public bool MultiActive { get; set; }

        [JsonProperty("optional")]
        public bool Optional { get; set; }

        #endregion

        #region functions

        /// <summary>
        /// Unlike CreateDefault, performs no null check: JSON text null yields null, and malformed
        /// JSON throws from Newtonsoft. Fields missing from the input keep their type defaults and
        /// are not filled in from the template.
        /// </summary>
        public static FlowsTriggerClass FromJson(string json)
        {
            return JsonConvert.DeserializeObject<FlowsTriggerClass>(json);
        }

        /// <summary>
        /// Returns false whenever ActionDefinition or ClientInfo is missing, so an incomplete
        /// trigger counts as no tile. The default template yields true.
        /// </summary>
        public bool IsTile()
        {
            if (ActionDefinition != null && ActionDefinition.ClientInfo != null)
            {
                var clientInfo = ActionDefinition.ClientInfo;
                if (clientInfo.Tile)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Yields null both when a containing object is missing and when Icon itself is null, so
        /// callers cannot tell these cases apart.
        /// </summary>
        public string GetIconId()
        {
            if (ActionDefinition != null)
            {
                if (ActionDefinition.ClientInfo != null)
                    return ActionDefinition.ClientInfo.Icon;
            }
            return null;
        }

        /// <summary>
        /// Collects translation keys in this order: label, hint, then for each ribbon position the
        /// group id before the tab id. Nulls and values already present are skipped. With the
        /// default template the result is the label key, the hint key, insert, then new.
        /// </summary>
        public IList<string> GetTranslationKeys(IList<string> keyList = null)
        {
            // A passed list is filled in place and returned, so calling this on several triggers
            // with one list gathers a combined key set without duplicates. Entries already in the
            // list stay untouched.
            var result = keyList ?? new List<string>();
            if (ActionDefinition != null)
            {
                // Contains compares strings by ordinal, case-sensitive equality in a linear scan,
                // so each check costs more as the list grows.
                if (ActionDefinition.Label != null && !result.Contains(ActionDefinition.Label))
                    result.Add(ActionDefinition.Label);
                if (ActionDefinition.Hint != null && !result.Contains(ActionDefinition.Hint))
                    result.Add(ActionDefinition.Hint);

                if (ActionDefinition.ClientInfo != null)
                {
                    var client = ActionDefinition.ClientInfo;
                    if (client.Ribbon != null && client.Ribbon.Positions != null)
                    {
                        foreach (var position in client.Ribbon.Positions)
                        {
                            // A position with only one of Tab or Group set still contributes that
                            // one's id.
                            if (position.Group != null && position.Group.Id != null && !result.Contains(position.Group.Id))
                                result.Add(position.Group.Id);
                            if (position.Tab != null && position.Tab.Id != null && !result.Contains(position.Tab.Id))
                                result.Add(position.Tab.Id);
                        }
                    }
                }
            }
            // This is the same instance as keyList when one was given.
            return result;
        }

        #endregion
    }
}
