/*
 * Holds a formula name and allowed value read from JSON, plus a color and a date that have no JSON
 * key.
 */
using Newtonsoft.Json;
using System;

namespace ObveRia.Models.Local
{
    public  class RuleDetail
    {
        [JsonProperty("FormulaName")]
        public string FormulaName { get; set; }

        [JsonProperty("AllowValue")]
        public double AllowValue { get; set; }

        /// <summary>
        /// Formats AllowValue as text and parses it back on each read; the setter discards writes.
        /// </summary>
        public double AllowValueString { get { return double.Parse(AllowValue.ToString()); } set { } }

        public string ColorName { get; set; }

        public DateTime CalculatedDate { get; set; }

    }
}
