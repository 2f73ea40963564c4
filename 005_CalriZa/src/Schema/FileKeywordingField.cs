/*
 * JSON-mapped field pairing a name with a caption under lowercase keys.
 */
using Newtonsoft.Json;

namespace CalriZa.Schema
{
    public class FileKeywordingField
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("caption")]
        public string Caption { get; set; }
    }

}
