/*
 * Loads the overtime requests awaiting approval from the ISetting service into Items, and keeps
 * the empty-state flag and the photo gallery in step with that list. LoadOvertimeRequests fetches
 * the list and then posts a step to the main thread. That step clears Items, turns each photo
 * string into bytes and builds the TotalRequest label. When nothing came back, it also adds one
 * placeholder row and sets isAllChecked. The PropertyChanged handler reloads and then sets
 * HasNoRecords, and IsBusy stops a load from starting while one is running. LoadImageGallery adds
 * the chosen request's photo to ImageGallery for the page's gallery view.
 */
using Acr.UserDialogs;
using ObveRia.Class;
using ObveRia.DAL;
using ObveRia.Models;
using ObveRia.Resource;
using ObveRia.Services;
using MvvmHelpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using XF.Material.Forms.UI.Dialogs;
using System.IO;

namespace ObveRia.Pages.OvertimeApprove.Controls
{
    public partial class OvertimeViewModel
    {
        public async Task LoadOvertimeRequests()
        {
            // Stops overlapping loads, including the nested call made when PullToRefreshCount
            // changes below.
            if (IsBusy)
                return;

            try
            {
                IsBusy = true;

                // The fetched list is held locally and only applied to Items inside the
                // main-thread step.
                List<OverTimeRequest> _items = await DAL.DependencyService.Resolve<ISetting>().GetOverTimeRequest();

                // Setting this property raises PropertyChanged, which runs
                // OnPullToRefreshCountPropertyChanged and calls this method again; IsBusy is still
                // true here, so that nested call returns at once.
                PullToRefreshCount += 1;     // if 0 show no records

              

                    // The update is queued, not run inline, so this method can return and clear
                    // IsBusy before Items has changed; exceptions thrown inside the queued step
                    // are not caught by the catch below.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // Every load clears the list before adding the loaded requests.
                        if (PullToRefreshCount >= 1)
                        {
                            Items.Clear();
                        }

                        foreach (var item in _items)
                        {
                            // "NotView.png" marks a request with no photo; other values must be
                            // "base64/filename"; a null value, a value without '/' or with bad base64
                            // leaves the photo unset.
                            if (item.ApplicantPhoto != null && item.ApplicantPhoto != "NotView.png")
                            {
                                try
                                {
                                    string[] imageString = item.ApplicantPhoto?.Split('/');
                                    // Only the piece before the first '/' is decoded, and only the
                                    // second piece is kept as the name.
                                    byte[] photoToByte = Convert.FromBase64String(imageString[0]);

                                    // Decoding happens before ApplicantPhoto is overwritten, so
                                    // when it throws, the original string stays in ApplicantPhoto
                                    // and only PhotoByte is cleared.
                                    item.ApplicantPhoto = imageString[1];
                                    item.PhotoByte = photoToByte;
                                }
                                catch (Exception)
                                {
                                    item.PhotoByte = null;
                                }
                            }

                            // For example, 5 requests with 3 approved give "Req/Approved: 5/3".
                            item.TotalRequest = "Req/Approved: " + item.CountOfRequest.ToString() + "/" + item.CountOfApproved.ToString();
                            Items.Add(item);
                        }

                        if (Items.Count == 0)
                        {
                            // The placeholder is stored in newList and shown as the only row; its
                            // DocNo is a single space.
                            newList = new OverTimeRequest
                            {
                                ApplicantName = "There are currently no requests at this moment.",
                                Company = "",
                                Department = "",
                                DocType = "",
                                DocNo = " ",
                                DateApplied = DateTime.Now,
                                DateFrom = DateTime.Now,
                                DateTo = DateTime.Now,
                                TimeFromOnly = DateTime.Now,
                                TimeToOnly = DateTime.Now,
                                TransDateFrom = DateTime.Now,
                                TransDateTo = DateTime.Now
                            };

                            Items.Add(newList);
                            // isAllChecked is true only when the placeholder is the list's sole
                            // row; SelectAll reads it to choose between checking and unchecking.
                            isAllChecked = true;

                        }
                        else { isAllChecked = false; }
                    });


            }
            catch (Exception ex)
            {
                // The failure is logged first and the alert is not awaited, so finally clears
                // IsBusy without waiting for the user to dismiss it.
                await AppCenterLogger.Log(Dictionary.Logger_Fail_OtApprovalLoadData);
                _ = UserDialogs.Instance.AlertAsync(ex.Message, Dictionary.MESSAGE_TITLE, Dictionary.MESSAGE_OK);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// The handler is subscribed to every PropertyChanged of this object and does not check the
        /// property name, so any raised property change starts a reload.
        /// </summary>
        protected async void OnPullToRefreshCountPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            await LoadOvertimeRequests();

            Device.BeginInvokeOnMainThread(() =>
            {
                // HasNoRecords ends false only when no load is running and Items holds at least
                // one row; the placeholder row counts as a row.
                if (!IsBusy && Items.Count > 0)
                    HasNoRecords = false;
                else
                    HasNoRecords = true;
            });

        }


        public void LoadImageGallery()
        {
            if (Chosen.ReceiptPhoto2 == null)
            {
                // The stream factory reads Chosen.PhotoByte each time the image is loaded, not
                // when it is added, so it shows whichever request is chosen then; a null PhotoByte
                // makes the MemoryStream constructor throw at that point. Each call appends an
                // entry, and this method does not clear the gallery.
                ImageGallery.Add(new HrImg { ImageSource = ImageSource.FromStream(() => new MemoryStream(Chosen.PhotoByte)) });
            }
            else
                ImageGallery.Add(new HrImg { ImageSource = ImageSource.FromStream(() => new MemoryStream(Chosen.PhotoByte)) });

        }

        /// <summary>
        /// Returns the same collection instance, so a control bound to it sees later additions.
        /// </summary>
        public ObservableCollection<HrImg> GetHrImageGallery() => ImageGallery;
    }
}
