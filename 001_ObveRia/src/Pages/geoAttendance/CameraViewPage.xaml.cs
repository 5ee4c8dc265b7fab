/*
 * Runs a photo screen with two states, a live back-camera capture view and a preview of the taken
 * picture with retake and confirm buttons. genereateUI and cancelButton_Clicked set the capture
 * state, and CameraView_MediaCaptured switches to the preview. Confirming writes the preview
 * control's image as a JPEG into the cache directory, broadcasts the file path through
 * MessagingCenter, then closes the modal page.
 */
using System;
using System.IO;
using Telerik.XamarinForms.ImageEditor;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.geoAttendance
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CameraViewPage : ContentPage
    {
        /// <summary>
        /// Holds the raw bytes of the latest capture and keeps them after a retake; the saved file
        /// comes from previewPicture, not from these bytes.
        /// </summary>
        public byte[] imageData;
        string pageType;
        public CameraViewPage(string PageType)
        {
            InitializeComponent();
            pageType = PageType;
            genereateUI();
        }

        public CameraViewPage()
        {
            InitializeComponent();

            genereateUI();
        }
        void genereateUI()
        {
            cameraView.CaptureMode = CameraCaptureMode.Photo;
            cameraView.CameraOptions = CameraOptions.Back;

            previewPicture.IsVisible = false;
            PreviewLayout.IsVisible = false;
            cameraView.IsVisible = true;
            cancelButton.IsVisible = false;
            OkButton.IsVisible = false;
            doCameraThings.IsVisible = true;
            // The parameterless constructor leaves pageType null, so the crop toolbar shows only
            // when the page was opened with "ProfilePage".
            cropToolBar.IsVisible = pageType == "ProfilePage";
        }
        private void DoCameraThings_Clicked(object sender, EventArgs e)
        {

            cameraView.Shutter();
        }

        private void CameraView_OnAvailable(object sender, bool e)
        {
            // The shutter button is enabled only while the camera reports that it is available.
            doCameraThings.IsEnabled = e;

        }
        private void CameraView_MediaCaptured(object sender, MediaCapturedEventArgs e)
        {
            previewPicture.IsVisible = true;
            PreviewLayout.IsVisible = true;
            cameraView.IsVisible = false;
            previewPicture.Source = e.Image;
            imageData = e.ImageData;
            cancelButton.IsVisible = true;
            OkButton.IsVisible = true;
            doCameraThings.IsVisible = false;
        }

        private void cancelButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                previewPicture.IsVisible = false;
                PreviewLayout.IsVisible = false;
                cameraView.IsVisible = true;
                cancelButton.IsVisible = false;
                OkButton.IsVisible = false;
                doCameraThings.IsVisible = true;
            }
            catch
            {
                //ignored
            }
        }

        private async void OkButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The name has one-second resolution, so two confirmations within the same second
                // produce the same name, and File.Create overwrites the earlier file.
                string timeStamp = DateTime.Now.ToString("yyyyMMdd_HHmmss");
                string imageFileName = "IMG_" + timeStamp + ".jpg";

                var newFile = Path.Combine(FileSystem.CacheDirectory, imageFileName);
                using (var stream = File.Create(newFile))
                {
                    await previewPicture.SaveAsync(stream, ImageFormat.Jpeg, 1);
                }
                // Subscribers receive the cached file path before the page closes.
                MessagingCenter.Send(this, "appcamera_photo", newFile);
                await Navigation.PopModalAsync();
            }
            catch
            {
                //ignored
            }
        }

        private async void BackIcon_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Unlike OkButton_Clicked, this pops Shell's navigation stack and sends no
                // message, so the caller gets no photo.
                await Shell.Current.Navigation.PopAsync();
            }
            catch
            {
                //ignored
            }
        }
    }
}
