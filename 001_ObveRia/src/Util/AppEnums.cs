namespace ObveRia.Util
{
    public static class AppEnums
    {
        /// <summary>
        /// The status segments of the request lists, by segment index.
        /// </summary>
        public enum AbsentRequestStatus
        {
            Pending = 0,
            Approved = 1,
            Rejected = 2,
            All = 3
        }
    }

    /// <summary>
    /// Duty swap RequestType: 0 is a job requirement; any other value is personal.
    /// </summary>
    public enum JobRequirementType
    {
        JobRequirement = 0
    }

    /// <summary>
    /// Duty swap decisions: the final approver's IsApprove is 1 or 2 (0 = not yet decided); a
    /// leader's ApproveStatus in the approver list is 3 or 4.
    /// </summary>
    public enum DutySwapApproveStatus
    {
        isApprove = 1,
        isReject = 2,
        isApproveByLeader = 3,
        isRejectByLeader = 4
    }

    /// <summary>
    /// IsDisable of a request decided by its final approver.
    /// </summary>
    public enum IsFinalApprove
    {
        isFinalApprove = 3
    }
}
