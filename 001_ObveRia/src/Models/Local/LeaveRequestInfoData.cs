/*
 * Holds one app-wide observable list of leave requests, created once by the static constructor so
 * that every reader shares the same instance.
 */
using System.Collections.ObjectModel;

namespace ObveRia.Models.Local
{
    public class LeaveRequestInfoData
    {
        public static ObservableCollection<LeaveRequest> LeaveRequestList { get; private set; }
        static LeaveRequestInfoData()
        {
            LeaveRequestList = new ObservableCollection<LeaveRequest>();
        }
    }
}
