namespace ObveRia.Views
{
    /// <summary>
    /// The kind of request a label belongs to, as api/Label/GetLabelsByType numbers it.
    /// </summary>
    public enum LabelType
    {
        ClaimLeave = 0,
        ClaimOvertime = 1,
        Attendance = 2,
        Overtime = 3,
        Leave = 4
    }
}
