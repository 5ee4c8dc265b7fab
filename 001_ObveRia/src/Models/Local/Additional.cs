/*
 * Holds one employee custom field, its id, name and value, each mapped by Json.NET from a JSON key
 * of the same name.
 */
using Newtonsoft.Json;

namespace ObveRia.Models.Local
{
    public class Additional
    {
        [JsonProperty("EmployeeCustomFieldId")]
        public string EmployeeCustomFieldId { get; set; }

        [JsonProperty("EmployeeCustomFieldName")]
        public string EmployeeCustomFieldName { get; set; }

        [JsonProperty("FieldValue")]
        public string FieldValue { get; set; }

    }
}
