/*
 * Shows one attachment, given as a JSON object, on a modal page and lets the user save its bytes
 * to the device. The constructor reads the "imageByte" and "ext" entries into the public fields.
 * It previews the bytes only for a fixed list of image extensions and shows a placeholder image
 * otherwise. The download handler builds a file name from the current time and the extension, then
 * writes the same bytes by a route that depends on the platform. Both the Android and the iOS
 * routes close the modal page when they finish.
 */
namespace ObveRia.Pages.LeaveApprove
{
    [global::Xamarin.Forms.Xaml.XamlCompilation(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class frmAttachFileDetail : global::Xamarin.Forms.ContentPage
    {
        /// <summary>
        /// Raw attachment bytes, used both for the preview and as the content written on download.
        /// </summary>
        public byte[] imgBytes;
        public string ext;

        /// <summary>
        /// Both services are resolved when the page is built, whatever the platform, but
        /// OnTapDownload only calls the one for the running platform.
        /// </summary>
        private global::ObveRia.Util.MyAndroidSupport.IMyAndroidSupport myAndroidSupport = global::Xamarin.Forms.DependencyService.Get<global::ObveRia.Util.MyAndroidSupport.IMyAndroidSupport>();
        private global::ObveRia.Util.MyIOSSupport.IMyIOSSupport myIOSSupport = global::Xamarin.Forms.DependencyService.Get<global::ObveRia.Util.MyIOSSupport.IMyIOSSupport>();
        private global::Newtonsoft.Json.Linq.JObject attachFile = new global::Newtonsoft.Json.Linq.JObject();

        public frmAttachFileDetail(global::Newtonsoft.Json.Linq.JObject attachFileDetail)
        {
            InitializeComponent();
            // A missing entry or a failed cast is swallowed here, so the page still opens but with
            // no image source set.
            try
            {
                imgBytes = (byte[])attachFileDetail["imageByte"];
                ext = (string)attachFileDetail["ext"];
                // Lowering the extension first makes the check case-insensitive, so "PNG" and
                // "png" both get a preview.
                if (ext.ToLower() == "png" || ext.ToLower() == "jpg" || ext.ToLower() == "jpeg" || ext.ToLower() == "jfif" || ext.ToLower() == "bmp" || ext.ToLower() == "tif" || ext.ToLower() == "tiff" || ext.ToLower() == "gif")
                {
                    // The factory builds a new MemoryStream each time the source is read, so the
                    // image can be loaded again from the same bytes.
                    imgAttachFile.Source = global::Xamarin.Forms.ImageSource.FromStream(() => new global::System.IO.MemoryStream(imgBytes));
                }
                else
                {
                    imgAttachFile.Source = "largeFile.png";
                }
            }
            catch (global::System.Exception)
            {
            }
        }

        private void OnTapCancel(object sender, global::System.EventArgs e)
        {
            Navigation.PopModalAsync();
        }

        private async void OnTapDownload(object sender, global::System.EventArgs e)
        {
            try
            {
                global::System.DateTime now = global::System.DateTime.Now;
                // DateTime.ToString follows the current culture, and stripping spaces, slashes and
                // colons leaves its digits plus any other characters such as AM or PM, so two
                // downloads in the same second get the same name.
                string stamp = now.ToString();
                stamp = stamp.Replace(" ", "");
                stamp = stamp.Replace("/", "");
                stamp = stamp.Replace(":", "");
                string fileName = stamp + "." + ext;

                if (global::Xamarin.Forms.Device.RuntimePlatform == global::Xamarin.Forms.Device.Android)
                {
                    dynamic downloadPath = myAndroidSupport.dowonloadFilePath();
                    string path = downloadPath.AbsolutePath.ToString();
                    var folder = await global::PCLStorage.FileSystem.Current.GetFolderFromPathAsync(path);
                    // ReplaceExisting overwrites any earlier download that has the same
                    // time-stamped name.
                    var file = await folder.CreateFileAsync(fileName, global::PCLStorage.CreationCollisionOption.ReplaceExisting);
                    using (global::System.IO.Stream stream = await file.OpenAsync(global::PCLStorage.FileAccess.ReadAndWrite))
                    {
                        if (stream.CanWrite)
                        {
                            stream.Write(imgBytes, 0, imgBytes.Length);
                            await stream.FlushAsync();
                        }
                    }
                    await DisplayAlert("Download", "Successfully Downloaded", "OK");
                    await Navigation.PopModalAsync();
                    // Returning here stops the code from going on to the iOS check after an
                    // Android save.
                    return;
                }

                if (global::Xamarin.Forms.Device.RuntimePlatform == global::Xamarin.Forms.Device.iOS)
                {
                    // Uses the same extension list as the constructor: images go to the iOS
                    // service, and every other type is written into a LeaveAttachFile folder under
                    // the documents folder.
                    if (ext.ToLower() == "png" || ext.ToLower() == "jpg" || ext.ToLower() == "jpeg" || ext.ToLower() == "jfif" || ext.ToLower() == "bmp" || ext.ToLower() == "tif" || ext.ToLower() == "tiff" || ext.ToLower() == "gif")
                    {
                        myIOSSupport.dowonloadFile(imgBytes);
                        await DisplayAlert("Download", "Successfully Downloaded", "OK");
                    }
                    else
                    {
                        // A failure here is swallowed with no alert, and the modal page still
                        // closes below.
                        try
                        {
                            string folderPath = global::System.IO.Path.Combine(global::System.Environment.GetFolderPath(global::System.Environment.SpecialFolder.MyDocuments), "LeaveAttachFile");
                            global::System.IO.Directory.CreateDirectory(folderPath);
                            global::System.IO.File.WriteAllBytes(global::System.IO.Path.Combine(folderPath, fileName), imgBytes);
                            await DisplayAlert("Download", "Successfully Downloaded", "OK");
                        }
                        catch (global::System.Exception)
                        {
                        }
                    }
                    await Navigation.PopModalAsync();
                }
            }
            catch (global::System.Exception)
            {
                // Failures on the Android path or the iOS image path land here, and the modal page
                // stays open.
                await DisplayAlert("Download", "Download Failed", "OK");
            }
        }
    }
}
