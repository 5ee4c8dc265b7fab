/*
 * Loads the given photo into an image editor and, on save, writes the edited picture as a JPEG
 * file in local app data. It then reads that file back as bytes and passes both the path and the
 * bytes to the employee photo upload call. A localized result alert is shown through one of three
 * dialog mechanisms, picked by app flags and platform. Only a reply containing the success text
 * closes the modal page. The resource manager and the current culture supply every localized
 * string.
 */
using Acr.UserDialogs;
using ObveRia.Helpers;
using System;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using Telerik.XamarinForms.ImageEditor;
using Plugin.Multilingual;
using XF.Material.Forms.UI.Dialogs.Configurations;
using ObveRia.Util;
using Xamarin.Forms.Xaml;
using Xamarin.Forms;
namespace ObveRia.Pages.EmployeeProfile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImageEditorforProfilePhoto : ContentPage
    {
        private const string ResourceId = "ObveRia.Resources.AppResources";
        /// <summary>
        /// Declared dynamic, so the GetString calls on it are bound at run time and their results
        /// are converted to string when assigned.
        /// </summary>
        dynamic resmgr = new System.Resources.ResourceManager(ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly);
        dynamic ci = CrossMultilingual.Current.CurrentCultureInfo;
        /// <summary>
        /// Shared by both upload branches, and overwritten before every alert.
        /// </summary>
        string titleMessage = "";
        string message = "";
        public string ProfileSource = string.Empty;
        public ImageEditorforProfilePhoto(string photopath)
        {
            InitializeComponent();
            ProfileSource = photopath;
            // Uses the implicit string conversion, which treats the text as a URI when it is an
            // absolute non-file URI and otherwise as a file path.
            imageEditor.Source = (ImageSource)ProfileSource;
        }
        private async void Save_Profile(object sender, EventArgs e)
        {
            try
            {
                string savingText = resmgr.GetString("Saving", ci);
                UserDialogs.Instance.ShowLoading(savingText, MaskType.Black);
                // The name is local time to the second with no extension, so two saves within the
                // same second target the same path, and File.Create overwrites the earlier file.
                var imgName = DateTime.Now.ToString("yyyyMMdd_HHmmss");

                var folderPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                var filePath = Path.Combine(folderPath, imgName);

                // The stream is disposed before the file is read back, so all JPEG bytes are
                // written out first.
                using (var fileStream = File.Create(filePath))
                {
                    await imageEditor.SaveAsync(fileStream, ImageFormat.Jpeg, 1);
                }
                byte[] imgBytes = await ObveRia.Util.HttpGlobalFunction.ConvertImageToByteArray(filePath);

                await UploadProfilePhoto(filePath, 0, imgBytes);
                // Reached only after UploadProfilePhoto returns, which it always does because it
                // catches its own exceptions.
                UserDialogs.Instance.HideLoading();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                UserDialogs.Instance.HideLoading();
            }
        }
        /// <summary>
        /// Any exception is caught here, including those from the alert calls, so control goes back
        /// to Save_Profile and the loading overlay is then hidden.
        /// </summary>
        async Task UploadProfilePhoto(string mediaFile, int photoIndex, byte[] imgBytes)
        {
            try
            {
                titleMessage = resmgr.GetString("Upload Profile", ci);
                if (mediaFile != null)
                {
                    string result = await HttpGlobalFunction.UploadPhoto("uploadEmployeePhoto", mediaFile, imgBytes, true);
                    // Success is a substring match on the returned text. Any other reply goes to
                    // the failure branch and leaves the page open; a null reply throws and is
                    // caught below.
                    if (result.Contains("Successfully Upload"))
                    {
                        message = resmgr.GetString("Upload Success", ci);
                        // The first flag wins and uses the Acr dialog. Otherwise the second flag,
                        // or running on iOS, selects the material dialog. Failing both, the
                        // built-in page alert is used.
                        if (App._IsSupportXF_Ios)
                        {
                            await UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                        }
                        else
                        {
                            if (App._IsSupportXF || Device.RuntimePlatform == "iOS")
                            {
                                await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(message, titleMessage, "Ok", App.alertDialogSuccessConfig);
                            }
                            else
                            {
                                await DisplayAlert(titleMessage, message, "OK");
                            }
                        }
                        // Each alert is awaited, so the editor closes only after the user
                        // dismisses the success message.
                        await Shell.Current.Navigation.PopModalAsync();
                    }
                    else
                    {
                        message = resmgr.GetString("Upload Fail", ci);
                        if (App._IsSupportXF_Ios)
                        {
                            await UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                        }
                        else
                        {
                            if (App._IsSupportXF || Device.RuntimePlatform == "iOS")
                            {
                                await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(message, titleMessage, "Ok", App.alertDialogWarningConfig);
                            }
                            else
                            {
                                await DisplayAlert(titleMessage, message, "OK");
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Closes the modal editor without saving, and a failed pop is ignored.
        /// </summary>
        async void BackIcon_Tapped(object sender, EventArgs e)
        {
            try
            {
                await Shell.Current.Navigation.PopModalAsync();
            }
            catch
            {

            }

        }
        void CommandToolbarItem_Tapped(object sender, EventArgs e)
        {
            try
            {
                using (var fileStream = System.IO.File.Create(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "image.jpg"))) { 
                }
            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }
        void RadImageEditorToolbar_Focused(object sender, Xamarin.Forms.FocusEventArgs e)
        {
        }
    }
}
