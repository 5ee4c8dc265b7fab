/*
 * Shows one visit assignment for approval as read-only fields, and previews up to three attachment
 * images fetched from the server. The constructor copies a VisitModel into the entry fields and
 * status check boxes and keeps the visit and assign ids. The Appearing handler then posts the
 * assign id to the File/GetVisitAttachDownloadImage endpoint, decodes each base64 entry into
 * byte1..byte3 and fills the first hidden preview slot. Tapping a preview sends the matching
 * bytes, the visit id and the shared extension to frmAttachFileDetail. The Focused handlers drop
 * focus at once, so the fields cannot be edited.
 */
using ObveRia.Models.Local;
using ObveRia.Pages.LeaveApprove;
using ObveRia.Util;
using ObveRia.ViewModels.Visit;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.VisitApprove
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class VisitApproveDetailPage : ContentPage
    {
        private VisitViewModel visitviewmodel;

        /// <summary>
        /// Passed as the extra headers of the attachment request; nothing is added to it here, so
        /// it is sent empty.
        /// </summary>
        Dictionary<string, string> headers = new Dictionary<string, string>();
       
        private String self_rek;
        /// <summary>
        /// Sent with the tapped attachment so the detail page knows which visit it belongs to.
        /// </summary>
        private int VisitID;
        /// <summary>
        /// Key of the attachment request sent in ContentPage_Appearing; it stays "" if the
        /// parameterless constructor was used.
        /// </summary>
        private String AssignID = "";
        /// <summary>
        /// Decoded bytes for preview slots 1, 2 and 3. The Appearing handler fills them, and
        /// downloadAttachFile reads the one that matches the tapped slot.
        /// </summary>
        public byte[] byte1;
        public byte[] byte2;
        public byte[] byte3;
        string attname = "";
        public string ext = "";
        /// <summary>
        /// Extension returned with the attachment list. One value covers every entry, and it
        /// decides whether entries are previewed.
        /// </summary>
        private string base64Extension = "";
        public string base64_testimonial1 = null,
                     base64_testimonial2 = null,
                     base64_testimonial3 = null;
        /// <summary>
        /// Indexed by the entry's position in the server list, not by preview slot. With entries
        /// ["", a, b], a goes to index 1 and b to index 2.
        /// </summary>
        public string[] arr_base64_testimonial = new string[3];

        public VisitApproveDetailPage()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Fills the page from a visit the caller already loaded; no request is made here, and
        /// attachments arrive later on Appearing.
        /// </summary>
        public VisitApproveDetailPage(VisitModel approve_detail)
        {
            InitializeComponent();
            this.BindingContext = visitviewmodel = new VisitViewModel(null);

            self_rek = approve_detail.remark;
            VisitID = approve_detail.VisitID;
            AssignID = approve_detail.assignid;
            attname = approve_detail.AttachFileName;

            txtAssignTo.Text = approve_detail.employee_name;
            txtTaskGroup.Text = approve_detail.taskgroupname;
            txtTaskType.Text = approve_detail.tasktypename;
            txtLocation.Text = approve_detail.schedulename;
            txtProduct.Text = approve_detail.prdouctName;
            txtTeam.Text = approve_detail.teamname;
            // Shown as month-day-year with two-digit month and day.
            txtDate.Text = approve_detail.assign_date.ToString("MM-dd-yyyy");
            txtEstimateTime.Text = approve_detail.asstimeprep;
            txtReason.Text = String.IsNullOrEmpty(approve_detail.reason) ? "" : approve_detail.reason;
            // Status 1 ticks Close, 2 ticks Reschedule and 3 ticks Doing, clearing the other two
            // each time.
            if (approve_detail.status == 1)
            {
                CloseCheckBox.IsChecked = true;
                RescheduleCheckBox.IsChecked = false;
                DoingCheckBox.IsChecked = false;
            }
            else if (approve_detail.status == 2)
            {
                CloseCheckBox.IsChecked = false;
                RescheduleCheckBox.IsChecked = true;
                DoingCheckBox.IsChecked = false;
            }
            else if (approve_detail.status == 3)
            {
                DoingCheckBox.IsChecked = true;
                RescheduleCheckBox.IsChecked = false;
                CloseCheckBox.IsChecked = false;
            }
            else
            {
                // Any other status clears Close and Reschedule but leaves the Doing box as the
                // XAML set it.
                CloseCheckBox.IsChecked = false;
                RescheduleCheckBox.IsChecked = false;
            }
            // The remark is written only when non-empty, so otherwise the field keeps its XAML
            // text.
            if (self_rek != null && self_rek != "")
            {
                txtRemark.Text = self_rek;
            }

            txtCustomer.Text = approve_detail.FeedbackCustomerName;
            txtEmail.Text = approve_detail.Email;
            txtPhone.Text = approve_detail.Phone;
            txtFeedBack_Status.Text = approve_detail.Feedback_Status;
            txtFeedback_Description.Text = approve_detail.Feedback_Description;

        }

        /// <summary>
        /// Tap handler for the three preview images. The tapped image's first gesture recognizer
        /// carries the slot number that picks the byte array to forward. Any exception, including a
        /// sender that is not an Image, is caught and ignored.
        /// </summary>
        private async void downloadAttachFile(object sender, EventArgs e)
        {
            try
            {
                Image tappedImage = sender as Image;
                if (tappedImage.GestureRecognizers.Count > 0)
                {
                    // The CommandParameter is converted through its string form, so "2" and 2 both
                    // select slot 2.
                    int frm = Convert.ToInt32(((((TapGestureRecognizer)tappedImage.GestureRecognizers[0]).CommandParameter)).ToString());
                    JObject TrackingDate = new JObject();
                    TrackingDate.Add("VisitID", VisitID);
                    // A slot number other than 1 to 3 sends the object without an imageByte key.
                    if (frm == 1)
                    {
                        TrackingDate.Add("imageByte", byte1);
                    }
                    else if (frm == 2)
                    {
                        TrackingDate.Add("imageByte", byte2);
                    }
                    else if (frm == 3)
                    {
                        TrackingDate.Add("imageByte", byte3);
                    }
                    // If the tap comes before the attachment response, base64Extension is still
                    // "".
                    TrackingDate.Add("ext", base64Extension);

                    await Navigation.PushModalAsync(new frmAttachFileDetail(TrackingDate));

                }
            }
            catch (Exception ex)
            {
            }
        }

        async void BackButton(object sender, EventArgs e)
        {
            // Pops through the Shell's navigation stack, not the page's own.
            await Shell.Current.Navigation.PopAsync();
        }

        /// <summary>
        /// Loads the attachments each time the page appears. Each non-blank entry goes to the first
        /// preview slot that is still hidden. Failures in the request, parse or base64 decoding are
        /// caught and ignored, leaving any slots filled so far.
        /// </summary>
        private async void ContentPage_Appearing(object sender, EventArgs e)
        {
            try
            {
                JObject oJsonObject = new JObject();
                oJsonObject.Add("AssignID", AssignID);
                var RESTResult = "";
                // The request is skipped once any preview is visible, so returning to the page
                // does not reload shown images. If nothing could be previewed, it is requested
                // again.
                if (imgAttachFile1.IsVisible == false && imgAttachFile2.IsVisible == false && imgAttachFile3.IsVisible == false)
                {
                    RESTResult = await HttpGlobalFunction.HttpPostMobileApi("File", "GetVisitAttachDownloadImage", oJsonObject, true, headers);

                    if (!string.IsNullOrEmpty(RESTResult))
                    {
                        JObject content = JObject.Parse(RESTResult);

                        if (content["data"] != null)
                        {
                            List<String> dList = JsonConvert.DeserializeObject<List<string>>(content["data"].ToString());
                            // The extension is read from the same response and applies to every
                            // entry in the list.
                            base64Extension = content["extension"].ToString();
                            // A data value that deserializes to null hides the whole attachment
                            // section.
                            if (dList == null)
                            {
                                StkTestimonialImage.IsVisible = false;
                            }
                            else
                            {
                                for (int i = 0; i < dList.Count; i++)
                                {
                                    String att = dList[i];
                                    if (!string.IsNullOrWhiteSpace(att))
                                    {
                                        StkTestimonialImage.IsVisible = true;
                                        // The slot is chosen by visibility, not by position. With
                                        // entries [a, b] of extension "jpg", a fills slot 1 and b
                                        // fills slot 2.
                                        if (imgAttachFile1.IsVisible == false)
                                        {
                                            base64_testimonial1 = att;
                                            arr_base64_testimonial[i] = base64_testimonial1;
                                            byte1 = Convert.FromBase64String(att);
                                            // The comparison is case-insensitive through ToLower,
                                            // so "PNG" and "png" both count as images.
                                            if (base64Extension.ToLower() == "png" || base64Extension.ToLower() == "jpg" || base64Extension.ToLower() == "jpeg" ||
                                             base64Extension.ToLower() == "jfif" || base64Extension.ToLower() == "bmp" || base64Extension.ToLower() == "tif" ||
                                              base64Extension.ToLower() == "tiff" || base64Extension.ToLower() == "gif")
                                            {
                                                // The lambda builds a new stream each time the image
                                                // source is read, so byte1 must stay assigned while
                                                // the preview is shown.
                                                imgAttachFile1.Source = ImageSource.FromStream(() => new System.IO.MemoryStream(byte1));
                                                imgAttachFile1.IsVisible = true;
                                                StkImgTestimonial1.IsVisible = true;
                                            }
                                            else
                                            {
                                                // A non-image extension keeps slot 1 hidden, so the
                                                // next entry lands in slot 1 again and overwrites
                                                // byte1 and base64_testimonial1.
                                                imgAttachFile1.IsVisible = false;
                                                StkImgTestimonial1.IsVisible = false;
                                            }

                                        }
                                        else if (imgAttachFile2.IsVisible == false)
                                        {
                                            base64_testimonial2 = att;
                                            arr_base64_testimonial[i] = base64_testimonial2;
                                            byte2 = Convert.FromBase64String(att);
                                            if (base64Extension.ToLower() == "png" || base64Extension.ToLower() == "jpg" || base64Extension.ToLower() == "jpeg" ||
                                                base64Extension.ToLower() == "jfif" || base64Extension.ToLower() == "bmp" || base64Extension.ToLower() == "tif" ||
                                                 base64Extension.ToLower() == "tiff" || base64Extension.ToLower() == "gif")
                                            {
                                                imgAttachFile2.Source = ImageSource.FromStream(() => new System.IO.MemoryStream(byte2));
                                                imgAttachFile2.IsVisible = true;
                                                StkImgTestimonial2.IsVisible = true;
                                            }
                                            else
                                            {
                                                // As with slot 1, a hidden slot 2 lets the next
                                                // entry replace byte2.
                                                imgAttachFile2.IsVisible = false;
                                                StkImgTestimonial2.IsVisible = false;
                                            }

                                        }
                                        else if (imgAttachFile3.IsVisible == false)
                                        {
                                            base64_testimonial3 = att;
                                            arr_base64_testimonial[i] = base64_testimonial3;
                                            // Only reached when slots 1 and 2 are both showing
                                            // images. A fourth entry finds no hidden slot and is
                                            // skipped.
                                            byte3 = Convert.FromBase64String(att);
                                            if (base64Extension.ToLower() == "png" || base64Extension.ToLower() == "jpg" || base64Extension.ToLower() == "jpeg" ||
                                                base64Extension.ToLower() == "jfif" || base64Extension.ToLower() == "bmp" || base64Extension.ToLower() == "tif" ||
                                                 base64Extension.ToLower() == "tiff" || base64Extension.ToLower() == "gif")
                                            {
                                                imgAttachFile3.Source = ImageSource.FromStream(() => new System.IO.MemoryStream(byte3));
                                                imgAttachFile3.IsVisible = true;
                                                StkImgTestimonial3.IsVisible = true;
                                            }
                                            else
                                            {
                                                imgAttachFile3.IsVisible = false;
                                                StkImgTestimonial3.IsVisible = false;
                                            }
                                        }

                                    }
                                    else
                                    {
                                        // A blank entry hides the whole attachment section only
                                        // while no preview is shown; a later non-blank entry shows
                                        // it again.
                                        if (!imgAttachFile1.IsVisible && !imgAttachFile2.IsVisible && !imgAttachFile3.IsVisible)
                                        {
                                            StkTestimonialImage.IsVisible = false;
                                        }
                                    }

                                }
                            }

                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Removing focus as soon as it arrives keeps the keyboard from opening, so the field acts
        /// as read-only. The Focused handlers below do the same for their own fields.
        /// </summary>
        private void txtProduct_Focused(object sender, FocusEventArgs e)
        {
            txtProduct.Unfocus();
        }
        private void txtAssignTo_Focused(object sender, FocusEventArgs e)
        {
            txtAssignTo.Unfocus();
        }
        private void txtTaskGroup_Focused(object sender, FocusEventArgs e)
        {
            txtTaskGroup.Unfocus();
        }
        private void txtTaskType_Focused(object sender, FocusEventArgs e)
        {
            txtTaskType.Unfocus();
        }
        private void txtLocation_Focused(object sender, FocusEventArgs e)
        {
            txtLocation.Unfocus();
        }
        private void txtReason_Focused(object sender, FocusEventArgs e)
        {
            txtReason.Unfocus();
        }
        private void txtRemark_Focused(object sender, FocusEventArgs e)
        {
            txtRemark.Unfocus();
        }

        /// <summary>
        /// The feedback fields taken from the visit are locked the same way as the assignment
        /// fields.
        /// </summary>
        private void txtCustomer_Focused(object sender, FocusEventArgs e)
        {
            txtCustomer.Unfocus();
        }

        private void txtPhone_Focused(object sender, FocusEventArgs e)
        {
            txtPhone.Unfocus();
        }

        private void txtEmail_Focused(object sender, FocusEventArgs e)
        {
            txtEmail.Unfocus();
        }

        private void txtFeedBack_Status_Focused(object sender, FocusEventArgs e)
        {
            txtFeedBack_Status.Unfocus();
        }

        private void txtFeedback_Description_Focused(object sender, FocusEventArgs e)
        {
            txtFeedback_Description.Unfocus();
        }

        private void txtTeam_Focused(object sender, FocusEventArgs e)
        {
            txtTeam.Unfocus();
        }
    }

}
