/*
 * Clears or retakes the three testimonial photo slots of the leave request page. Slot ids 1 to 3
 * map to indexes 0 to 2 of three parallel arrays holding file path, base64 text and file name. Ids
 * outside 1 to 3 do nothing, and any exception is swallowed.
 */
using System;
using Xamarin.Forms;

namespace ObveRia.Pages.LeaveRequests
{
    public partial class frm_LeaveRequest : ContentPage
    {
        /// <summary>
        /// Slot 1 hides imgCamera along with its stack, while slots 2 and 3 hide their own
        /// ImgTestimonial image. Every branch nulls the same index in all three arrays.
        /// </summary>
        private async void HideRemoveIconed(int id)
        {
            try
            {
                if (id == 1)
                {
                    imgCamera.IsVisible = false;
                    StkImgTestimonial1.IsVisible = false;
                    arr_filepath_testimonial[0] = null;
                    arr_base64_testimonial[0] = null;
                    fileNameArray[0] = null;
                }
                else if (id == 2)
                {
                    ImgTestimonial2.IsVisible = false;
                    ImgTestimonial2.IsVisible = false;
                    StkImgTestimonial2.IsVisible = false;
                    arr_filepath_testimonial[1] = null;
                    arr_base64_testimonial[1] = null;
                    fileNameArray[1] = null;
                }
                else if (id == 3)
                {
                    ImgTestimonial3.IsVisible = false;
                    ImgTestimonial3.IsVisible = false;
                    StkImgTestimonial3.IsVisible = false;
                    arr_filepath_testimonial[2] = null;
                    arr_base64_testimonial[2] = null;
                    fileNameArray[2] = null;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// isEdit and photoID are set before btnCamera_Clicked is called, so they are already in
        /// place when that handler runs. For example, id 2 sets photoID to 2.
        /// </summary>
        private async void HideImageBox(int id)
        {
            try
            {
                if (id == 1)
                {
                    isEdit = true;
                    photoID = 1;
                    btnCamera_Clicked(null, null);
                }
                else if (id == 2)
                {
                    isEdit = true;
                    photoID = 2;
                    btnCamera_Clicked(null, null);
                }
                else if (id == 3)
                {
                    isEdit = true;
                    photoID = 3;
                    btnCamera_Clicked(null, null);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
