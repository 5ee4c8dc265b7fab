/*
 * A label record mapped to JSON by Newtonsoft, with each property bound to a key of the same name;
 * deriving from EventArgs also lets it travel as event data.
 */
using System;
using Newtonsoft.Json;
using JsonPropertyAttribute = Newtonsoft.Json.JsonPropertyAttribute;

namespace ObveRia.Models.Local
{
    public class LabelModel : EventArgs
    {
        [JsonProperty("LabelId")]
        public string LabelId { get; set; }
        [JsonProperty("LabelName")]
        public string LabelName { get; set; }
        [JsonProperty("Description")]
        public string Description { get; set; }
        [JsonProperty("LabelType")]
        public int LabelType { get; set; }
        [JsonProperty("IsInactive")]
        public bool IsInactive { get; set; }
    }
}
