/*
 * Maps one team entry from JSON: id, name, a numeric Type and an isChecked flag, each under a key
 * of the same name.
 */
using Newtonsoft.Json;
using System;

namespace ObveRia.Models.Local
{
    public class PeopleDirectoryTeams
    {

        [JsonProperty("TeamID")]
        public string TeamID { get; set; }

        [JsonProperty("Name")]
        public string Name { get; set; }

        [JsonProperty("Type")]
        public int Type { get; set; }

        [JsonProperty("isChecked")]
        public bool isChecked { get; set; }


    }
}
