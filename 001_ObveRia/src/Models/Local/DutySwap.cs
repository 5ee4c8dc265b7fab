/*
 * A bindable model of one duty swap request between a requester and an approver. It holds raw
 * fields for IDs, shifts, remarks and approval codes, plus computed getters that turn them into
 * colors, labels, image names and visibility flags. Each getter reads other properties on every
 * access and caches nothing. Different getters read different status sources: IsApprove,
 * ApproveStatus, the ApproverStatus string, or the entries of ApproverList.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;

namespace ObveRia.Models.Local
{
	public class DutySwap
	{
		public string RequesterName { get; set; }
		public string RequesterDesignation { get; set; }

		public string ApproverName { get; set; }
		public string ApproverDesignation { get; set; }
		public int DutySwapID { get; set; }
		public string DutySwapIDval { get; set; }
		public int RequestType { get; set; }

		/// <summary>
		/// With ismultilevelapprover false, takes the first ApproverList entry whose ApproveStatus
		/// is not 1: 3 gives green, 4 gives pink, and any other code, no such entry or a null list
		/// gives amber. For example, statuses [1, 4] pick 4 and give "#F96094". With the flag true,
		/// it matches the ApproverStatus string exactly and case-sensitively.
		/// </summary>
		public string LeaderApproveColor
		{
			get
			{
				if(!ismultilevelapprover)
                {
					if (ApproverList != null)
					{
						var list = ApproverList.Where(x => x.ApproveStatus != 1).FirstOrDefault();
                        if (list != null)
                        {
							if(list.ApproveStatus == 3)
							{
								return "#35E4AE";
							}
                            else if (list.ApproveStatus == 4)
							{
								return "#F96094";
							}
							return "#FFBD71";
						}
                        else
                        {
							return "#FFBD71";
                        }
						
					}
					else
					{
						return "#FFBD71";
					}
				}
                else
                {
					if (ApproverStatus == "Pending")
					{
						return "#FFBD71";
					}
					if (ApproverStatus == "Approved")
					{
						return "#35E4AE";
					}
					if (ApproverStatus == "Rejected")
					{
						return "#F96094";
					}
					return "#FFBD71";
                }
			}
		}
		public System.DateTime? DutySwapDate { get; set; }
		public DateTime SubstituteDutySwapDate { get; set; }
		public DateTime ApproverSubstituteDutySwapDate { get; set; }
		public string RequesterID { get; set; }
		public int RequesterShiftID { get; set; }
		public int SubstituteShiftID { get; set; }
		public string RequesterShiftColor { get; set; }
		public string RequesterShiftName { get; set; }
		public string RequesterDutyIn { get; set; }
		public string RequesterDutyOut { get; set; }
		public string ApproverID { get; set; }
		public int ApproverShiftID { get; set; }
		public int ApproverSubstituteShiftID { get; set; }
		public string LeaderRemark { get; set; }
		public string ApproverRemark { get; set; }
		public string ApproveReason { get; set; }
		public string ApproverShiftColor { get; set; }
		public string ApproverShiftName { get; set; }
		public string ApproverDutyIn { get; set; }
		public string ApproverDutyOut { get; set; }
		public int IsApprove { get; set; }
		public bool IsRequest { get; set; }
		public string Reason { get; set; }
		public string val { get; set; }
		public int RequesterIsOff { get; set; }
		public int ApproverIsOff { get; set; }
		public int requestList { get; set; }
		/// <summary>
		/// Only RequestType 0 maps to "Job Requirement"; every other value, negatives included,
		/// maps to "Personal".
		/// </summary>
		public string RequestTypeName
		{
			get
			{
				if (RequestType == 0)
				{
					return "Job Requirement";
				}
				else
				{
					return "Personal";
				}
			}
		}
		/// <summary>
		/// An ApproverIsOff of exactly 1 overrides the stored color with a fixed one; any other
		/// value passes ApproverShiftColor through, even when it is null.
		/// </summary>
		public string _ApproverShiftColor
		{
			get
			{
				if (ApproverIsOff == 1)
				{
					return "#53D0ff";
				}
				return ApproverShiftColor;
			}
		}

		public string _RequesterShiftColor
		{
			get
			{
				if (RequesterIsOff == 1)
				{
					return "#53D0ff";
				}
				return RequesterShiftColor;
			}
		}

		/// <summary>
		/// True only for an entry that is not the user's own request (IsRequest false) while
		/// requestList is 1.
		/// </summary>
		public bool isblurlist {
			get {
				if (IsRequest == false && requestList == 1)
				{
					return true;
				}
				return false;
			} }
		/// <summary>
		/// Withdraw is offered only for the user's own requests that are still at IsApprove 0.
		/// </summary>
		public bool isVisibleWithdraw
		{
			get
			{
				if(IsApprove == 0 && IsRequest == true)
				{
					return true;
				}
				return false;
			}
		}
		/// <summary>
		/// IsApprove 1 and 2 pick the approve and reject images; 0 and any other code fall back to
		/// DutySwap.png. isVisibleImgApprove is true for exactly these two codes.
		/// </summary>
		public string ImgStatus
		{
			get
			{
				if(IsApprove == 1)
				{
					return "approve.png";
				}
               else if (IsApprove == 2)
                {
					return "reject.png";
				}
				return "DutySwap.png";
			}
		}
		public bool isVisibleImgApprove
		{
			get
			{
				if (IsApprove == 1 || IsApprove == 2)
				{
					return true;
				}
				return false;
			}
		}
		public string message { get; set; }
		public int status { get; set; }
		public string Remark { get; set; }
		public int? LeaveID { get; set; }
		public string LeaveName { get; set; }
		public string LeaveType { get; set; }
		public int? ApproveStatus { get; set; }
		public bool IsFinalApprover { get; set; }
		public string ApproverStatus { get; set; }
		public bool Ismultilevelapprover { get; set; }

		/// <summary>
		/// Off-duty sides get an empty name here, while the matching ShiftTime getter returns "Duty
		/// Off".
		/// </summary>
		public string _RequesterShiftName
		{
			get
			{
				if (RequesterIsOff == 1)
				{
					return "";
				}
				else
				{
					return RequesterShiftName;
				}
			}
		}
		public string _ApproverShiftName
		{
			get
			{
				if (ApproverIsOff == 1)
				{
					return "";
				}
				else
				{
					return ApproverShiftName;
				}
			}
		}
		public string ApproverShiftTime
		{
			get
			{
				if (ApproverIsOff == 1)
				{
					return "Duty Off";
				}
				else
				{
					// String concatenation treats a null time as empty, so a missing DutyIn yields
					// " - " followed by DutyOut.
					return (ApproverDutyIn + " - " + ApproverDutyOut);
				}
			}
		}
		public string RequesterShiftTime
		{
			get
			{
				if (RequesterIsOff == 1)
				{
					return "Duty Off";
				}
				else
				{
					return (RequesterDutyIn + " - " + RequesterDutyOut);
				}
			}
		}

		public System.Collections.Generic.List<DutySwapApproverModel> ApproverList { get; set; }

		public ImageSource EmployeeImage { get; set; }

		/// <summary>
		/// When no image is set, this decodes Constants.base64 on each get. The stream factory
		/// builds a fresh MemoryStream over the same bytes each time, so the source can be opened
		/// repeatedly.
		/// </summary>
		public ImageSource EmployeeDefaultImage
		{
			get
			{
				if (EmployeeImage == null)
				{
					string base64 = Constants.base64;
					byte[] bytes = System.Convert.FromBase64String(base64);
					return ImageSource.FromStream(() => new System.IO.MemoryStream(bytes));
				}
				return EmployeeImage;
			}
		}

		public ImageSource ApproverImage { get; set; }

		public ImageSource ApproverDefaultImage
		{
			get
			{
				if (ApproverImage == null)
				{
					string base64 = Constants.base64;
					byte[] bytes = System.Convert.FromBase64String(base64);
					return ImageSource.FromStream(() => new System.IO.MemoryStream(bytes));
				}
				return ApproverImage;
			}
		}

		public System.Collections.Generic.List<DutySwap> teamList { get; set; }

		/// <summary>
		/// Read once when the instance is constructed; it is an empty string when the preference
		/// key is absent.
		/// </summary>
		public string LoginUserId = Xamarin.Essentials.Preferences.Get("login_user_id", "");

		public string FinalStatus { get; set; }

		/// <summary>
		/// IsApprove 1 gives green and "A", 2 gives pink and "R", and any other value gives amber
		/// and "P", matching StatusDisplayText.
		/// </summary>
		public string StatusDisplayColor
		{
			get
			{
				switch (IsApprove)
				{
					case 1:
						return "#35E4AE";
					case 2:
						return "#F96094";
					default:
						return "#FFBD71";
				}
			}
		}
		public string StatusDisplayText
		{
			get
			{
				switch (IsApprove)
				{
					case 1:
						return "A";
					case 2:
						return "R";
					default:
						return "P";
				}
			}
		}

		/// <summary>
		/// Here ApproveStatus 1 means green and 2 means pink, unlike LeaderApproveColor, which uses
		/// 3 and 4. A null value or any other code gives amber.
		/// </summary>
		public string ApproveStatusColor
		{
			get
			{
				if (ApproveStatus != null)
				{
					switch (ApproveStatus)
					{
						case 1:
							return "#35E4AE";
						case 2:
							return "#F96094";
						default:
							return "#FFBD71";
					}
				}
				else
				{
					return "#FFBD71";
				}
			}
		}

		/// <summary>
		/// A single leading space is prepended, so a null ApproverName yields " ".
		/// </summary>
		public string Rad_ApproverName
		{
			get
			{
				return " " + ApproverName;
			}
		}
		public string Rad_ApproverDesignation
		{
			get
			{
				return " " + ApproverDesignation;
			}
		}
		public string Status { get; set; }
		public int? IsDisable { get; set; }
		/// <summary>
		/// IsDisable 0 or 1 gives false; null and every other value give true.
		/// </summary>
		public bool LeaderApprove
		{
			get
			{
				if(IsDisable != null)
                {
					switch (IsDisable)
					{
						case 0:
							return false;
						case 1:
							return false;
						default:
							return true;
					}
				}
				else
                {
					return true;
                }
			}
		}
		public bool showButton
		{
			get
			{
				if (LeaderApprove)
				{
					// Status must be non-null whenever LeaderApprove is true, since ToLower is
					// called on it. Lowercasing makes "Pending" and "PENDING" both match.
					if (Status.ToLower().ToString() == "pending")
					{
						return true;
					}
					else
					{
						return false;
					}
				}
				else
				{
					return false;
				}
			}
		}

		/// <summary>
		/// LeaderApproveColor reads this flag, not Ismultilevelapprover declared above.
		/// </summary>
		public bool ismultilevelapprover { get; set; }
		public string Approver { get; set; }
    }
}
