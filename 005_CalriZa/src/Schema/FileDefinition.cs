/*
 * JSON-mapped definition; Keywording starts as an empty list, but Chapters has no initial value
 * and stays null when the JSON omits it.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace CalriZa.Schema
{
    public class FileDefinition
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("chapters")]
        public List<FileChapter> Chapters { get; set; }

        [JsonProperty("keywording")]
        public List<FileKeywordingField> Keywording { get; set; } = new List<FileKeywordingField>();
    }
}
