/*
 * Holds one task assignment and its check-in and check-out record as plain settable properties,
 * with no logic. The id and name of each linked group, type, schedule, team and product travel
 * side by side as strings, while coordinates are doubles and photos are raw bytes.
 */
using System;

namespace ObveRia.Models.Local
{
    /// <summary>
    /// A daily task (visit) assignment and its check-in/out log, as the task pages read it.
    /// </summary>
    public class VisitModel
    {
        public string assignid { get; set; }
        public string visitlogid { get; set; }
        public int VisitID { get; set; }
        public string employeeid { get; set; }
        public string employee_name { get; set; }
        public string assigneeid { get; set; }
        public string assignee_name { get; set; }
        /// <summary>
        /// These id and name string pairs have the same shape as the key and name fields of
        /// TaskGroups, TaskTypes, TaskLocation, TaskAssignTeamModel and Products.
        /// </summary>
        public string taskgroupid { get; set; }
        public string taskgroupname { get; set; }
        public string tasktypeid { get; set; }
        public string tasktypename { get; set; }
        public string scheduleID { get; set; }
        public string schedulename { get; set; }
        /// <summary>
        /// The schedule coordinates and radius are doubles that read 0 until set, so a 0 here
        /// cannot be told apart from no value.
        /// </summary>
        public double schedulelat { get; set; }
        public double schedulelon { get; set; }
        public double radiusvalue { get; set; }
        public string teamid { get; set; }
        public string teamname { get; set; }
        public string prdouctID { get; set; }
        public string prdouctName { get; set; }
        public DateTime assign_date { get; set; }
        public string preassigndate { get; set; }
        public string asstimeprep { get; set; }
        public string reason { get; set; }
        public string remark { get; set; }
        public int status { get; set; }
        public bool flatreschedule { get; set; }
        public string AttachFileName { get; set; }
        /// <summary>
        /// The check-in and check-out coordinates likewise read 0.0 until set; CheckOutStatus is a
        /// separate flag and is not derived from them.
        /// </summary>
        public double CheckInLat { get; set; }
        public double CheckInLon { get; set; }
        public double CheckOutLat { get; set; }
        public double CheckOutLon { get; set; }
        public bool CheckOutStatus { get; set; }
        public string Intime { get; set; }
        public string Outtime { get; set; }
        public string Duration { get; set; }
        /// <summary>
        /// The photos are raw bytes and stay null until assigned.
        /// </summary>
        public byte[] InImage { get; set; }
        public byte[] OutImage { get; set; }
        public string FeedbackCustomerName { get; set; }
        public string Feedback_Description { get; set; }
        public string Feedback_Status { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string val { get; set; }
        public int assignStatus { get; set; }
        public string assignColor { get; set; }
        public string assignEmployeeName { get; set; }
        public string assignMessage { get; set; }
        public string assignPhotoEmployeeId { get; set; }
        public bool assignVisible { get; set; }
        /// <summary>
        /// Both button flags start false until set.
        /// </summary>
        public bool showInButton { get; set; }
        public bool showOutButton { get; set; }
        public string statusImageName { get; set; }
    }
}
