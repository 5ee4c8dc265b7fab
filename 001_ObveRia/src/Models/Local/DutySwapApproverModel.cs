
/*
 * Holds one approver's entry on a duty swap and turns its review status string into display
 * values: a colour hex code, a one-letter code, and whether a level is shown.
 */
namespace ObveRia.Models.Local
{
    public class DutySwapApproverModel
    {
        public int DutySwapID { get; set; }
        public int ApproverID { get; set; }
        public int ApproveStatus { get; set; }
        public string Remark { get; set; }
        public int CustomerID { get; set; }
        public string Status { get; set; }
        public string Approver { get; set; }
        public int? EnrollNumber { get; set; }
        public int level { get; set; } = 0;        
        public int IsApprove { get; set; }

        public bool isMultilevel { get; set; } = false;

        public string ReviewStatus { get; set; }
        /// <summary>
        /// Matching is exact and case-sensitive, and only "Rejected" and "Approved" get their own
        /// colours, so null or any other status falls to the third colour.
        /// </summary>
        public string ReviewStatusColor
        {
            get
            {
                switch (ReviewStatus)
                {
                    case "Rejected":
                        return "#F96094";

                    case "Approved":
                        return "#35E4AE";

                    default:
                        return "#FFBD71";

                }
            }
        }
        /// <summary>
        /// Uses the same cases as ReviewStatusColor, so null or an unmatched status such as
        /// "approved" yields "P".
        /// </summary>
        public string ReviewStatusText
        {
            get
            {
                switch (ReviewStatus)
                {
                    case "Rejected":
                        return "R";
                    case "Approved":
                        return "A";                        
                    default:
                        return "P";
                        

                }
            }
        }

        /// <summary>
        /// True for any level other than the default 0, including negative values.
        /// </summary>
        public bool showLevel
        {
            get
            {
                if (level == 0)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }
    }
}
