/*
 * Maps one product entry from JSON: id, name and an isChecked flag, all under same-named keys.
 */
using Newtonsoft.Json;

namespace ObveRia.Models.Local
{
    public class PeopleDirectoryProducts
    {

        [JsonProperty("productID")]
        public string productID { get; set; }

        [JsonProperty("productName")]
        public string productName { get; set; }

        [JsonProperty("isChecked")]
        public bool isChecked { get; set; }


    }
}
