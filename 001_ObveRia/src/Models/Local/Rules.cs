/*
 * Maps a formula name and allowed value from JSON. AllowValueString reparses AllowValue's text on
 * each read and ignores assignments.
 */
using Newtonsoft.Json;

namespace ObveRia.Models.Local
{
    public class Rules
    {

        [JsonProperty("FormulaName")]
        public string FormulaName { get; set; }

        [JsonProperty("AllowValue")]
        public double AllowValue { get; set; }

        public double AllowValueString { get { return double.Parse(AllowValue.ToString()); } set { } }

    }
}
