/*
 * One approver's decision on a leave request, read from JSON by the names in the attributes, plus
 * display values derived from the status.
 */
using Newtonsoft.Json;

namespace ObveRia.Models.Local {
    public class ApproverStatusforLeave {
        [JsonProperty("Approver")]
        public string Approver { get; set; }

        [JsonProperty("LeaveType")]
        public string LeaveType { get; set; }

        [JsonProperty("LeaveName")]
        public string LeaveName { get; set; }

        [JsonProperty("Status")]
        public string Status { get; set; }

        [JsonProperty("Remark")]
        public string Remark { get; set; }
        [JsonProperty("level")]
        public int level { get; set; }
        /// <summary>
        /// Status is matched case-insensitively; "rejected" and "approved" get their own colors,
        /// and every other non-null value, empty included, falls to the third. A null status gives
        /// null.
        /// </summary>
        public string StatusDisplayColor {
            get {
                if (this.Status != null) {

                    switch (this.Status.ToLower().ToString()) {
                        case "rejected":
                            return "#F96094";
                        case "approved":
                            return "#35E4AE";
                        default:
                            return "#FFBD71";

                    }
                }
                return null;


            }
        }
        /// <summary>
        /// Uses the same matching as the color, reduced to one letter: "Approved" gives "A",
        /// "rejected" gives "R", and anything else gives "P".
        /// </summary>
        public string StatusDisplayText {
            get {
                if (this.Status != null) {

                    switch (this.Status.ToLower().ToString()) {
                        case "rejected":
                            return "R";
                        case "approved":
                            return "A";
                        default:
                            return "P";

                    }
                }
                return null;


            }
        }

        /// <summary>
        /// False only for level 0; any other value, negative included, shows the level.
        /// </summary>
        public bool showLevel {
            get {
                if(this.level == 0) {
                    return false;
                } else {
                    return true;
                }
            }
        }


    }
}
