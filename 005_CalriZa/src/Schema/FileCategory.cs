/*
 * JSON-mapped category whose guid, name and retention values are all kept as strings under
 * lowercase keys.
 */
using Newtonsoft.Json;
using System;

namespace CalriZa.Schema
{
    public class FileCategory
    {
        [JsonProperty("guid")]
        public string Guid { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("retention")]
        public string Retention { get; set; }
    }
}
