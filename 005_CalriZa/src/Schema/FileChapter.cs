/*
 * JSON-mapped chapter; Categories starts as an empty list, so it stays non-null when the JSON
 * omits the key.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace CalriZa.Schema
{
    public class FileChapter
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("categories")]
        public List<FileCategory> Categories { get; set; } = new List<FileCategory>();

    }
}
