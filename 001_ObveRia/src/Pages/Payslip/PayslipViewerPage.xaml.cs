/*
 * Shows one payslip PDF and saves copies of it to device storage. The constructor builds the save
 * file name, fetches the payslip through the view model as a base64 string and shows it. On
 * Android 11 and later it hands the PDF to an external app; elsewhere it uses the embedded Telerik
 * viewer. If the exception message matches the wrong-password text, a popup collects a password
 * and the PDF is re-imported with it. Download_Tapped re-fetches the payslip and writes it under a
 * platform-specific folder, using the fileName set in the constructor callback. The Show… helpers
 * pick a dialog library from App flags.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.IO;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using System.Net.Http;
using Telerik.Windows.Documents.Fixed.Model;
using Telerik.Windows.Documents.Fixed.FormatProviders.Pdf;
using ObveRia.ViewModels.PayslipViewModel;
using Telerik.Windows.Documents.Fixed.FormatProviders.Pdf.Import;
using XF.Material.Forms.UI.Dialogs;
using Newtonsoft.Json;
using ObveRia.Helpers;
using Xamarin.Essentials;
using ObveRia.Util.MyAndroidSupport;
using ObveRia.Util.MyIOSSupport;
using Rg.Plugins.Popup.Services;
using System.IO.Compression;
using Telerik.XamarinForms.PdfViewer;
using Telerik.XamarinForms.Primitives;
using ObveRia.Models.Local;
using Acr.UserDialogs;
using System.Linq;

namespace ObveRia.Pages.Payslip
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PayslipViewerPage : ContentPage
    {
        /// <summary>
        /// Resolved once per page; only the Android branch of Download_Tapped calls this service.
        /// </summary>
        IMyAndroidSupport myAndroidSupport = DependencyService.Get<IMyAndroidSupport>();
        IMyIOSSupport myIOSSupport = DependencyService.Get<IMyIOSSupport>();
        string @extension = ".pdf";
        string slug = "/";
        public byte[] imgBytes;
        List<Notifications> objNotification = new List<Notifications>();
        /// <summary>
        /// Read through dynamic as AbsolutePath, so the returned object must expose that property;
        /// otherwise the binder throws and Download_Tapped's catch shows the error dialog.
        /// </summary>
        object downloadPathAndroid;
        String fullDownloadPath;
        /// <summary>
        /// Set inside the constructor's main-thread callback; Download_Tapped combines it into a
        /// path, and Path.Combine throws ArgumentNullException if it is still null, which ends in
        /// the error dialog.
        /// </summary>
        String fileName;
        #region STRINGS

        string TitleString = "Payslip";
        string MessageString = "Please enter your password";
        /// <summary>
        /// Also matched against exception text in the constructor's catch (Contains), so rewording
        /// it changes which branch handles a missing file.
        /// </summary>
        string NotFoundMessage = "Could not find file";
        string ErrorMessage = "Download Failed!";
        /// <summary>
        /// Compared with Equals against the exception message to decide whether to ask for a
        /// password; the text must match the thrown message exactly.
        /// </summary>
        string IncorrectMessage = "Password is not correct.";
        string ChooseFolderMessage = "Please create or choose a Folder!";
        string SuccessDownloadMessage = "Successfully Downloaded!";
        string AlreadyDownloadedMessage = "Already Downloaded!";

        /// <summary>
        /// Dynamic dialog configurations from App, passed as the configuration argument to
        /// MaterialDialog; success, danger and warning colour the matching messages.
        /// </summary>
        dynamic danger = App.alertDialogDangerConfig;
        dynamic success = App.alertDialogSuccessConfig;
        dynamic warning = App.alertDialogWarningConfig;

        string LoginUserId = Preferences.Get("login_user_id", "");
        string PayslipDirectoryPath = Preferences.Get("PayslipDirectoryPath", "");
        string LoginUserName = "";
        /// <summary>
        /// Starts from App.LoginEnrollNumber; if that is empty, the constructor replaces it with
        /// enrollNumber from the stored login JSON.
        /// </summary>
        string LoginUserEnrollNumber = App.LoginEnrollNumber;
        #endregion
        /// <summary>
        /// Holds the decoded PDF while the password-protected import reads it.
        /// </summary>
        Stream pdfStream;
        #region TELERIK
        /// <summary>
        /// Filled only on the password path, where the PDF is imported through provider and setting
        /// instead of passed as raw bytes.
        /// </summary>
        RadFixedDocument radFixedDocument;
        PdfFormatProvider provider;
        PdfImportSettings setting;
        #endregion
        string documentFolder = "";
        string directoryName = "";
        ObveRia.Models.Local.PayslipModel payslipModel;
        ObveRia.ViewModels.PayslipViewModel.PayslipViewModel PayslipViewModel;
        bool isDownloaded = false;
        IMyIOSDirectoryPicker myIOSDirectoryPicker = DependencyService.Get<IMyIOSDirectoryPicker>();
        /// <summary>
        /// Runs synchronously only up to queuing the main-thread callback; the fetch, display and
        /// error handling happen later inside that callback.
        /// </summary>
        public PayslipViewerPage(ObveRia.Models.Local.PayslipModel item)
        {
            InitializeComponent();

            // The same view model instance is the binding context and the field used for every
            // fetch, so PDFString and PDFExtension are shared by display and download.
            BindingContext = PayslipViewModel = new ObveRia.ViewModels.PayslipViewModel.PayslipViewModel();

            payslipModel = item;
            PayslipName.Text = payslipModel.DateFormat + " Payslip";
            #region TELERIK
            provider = new PdfFormatProvider();
            setting = new PdfImportSettings();
            #endregion

            // Expects the stored login JSON to carry userName and enrollNumber; both go into
            // fileName.
            String account_details = ObveRia.Util.GlobalFunctions.PreferencesGetLoginData();
            if (!String.IsNullOrEmpty(account_details))
            {
                dynamic details = JsonConvert.DeserializeObject<object>(account_details);
                LoginUserName = details.userName.ToString();
                if (String.IsNullOrEmpty(LoginUserEnrollNumber))
                {
                    LoginUserEnrollNumber = details.enrollNumber.ToString();
                }
            }

            // The async lambda's own try/catch handles every failure, because exceptions from this
            // callback cannot reach the constructor's caller.
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    if (payslipModel.paymentfrom != null && payslipModel.paymentto != null)
                    {
                        // With PDFDateFormat "P", enroll number "E1" and user name "U", fileName
                        // becomes "P Payslip For E1 U.pdf".
                        fileName = payslipModel.PDFDateFormat + " Payslip For " + LoginUserEnrollNumber + " " + LoginUserName + extension;
                        PayslipViewModel.PaymonthDate = payslipModel.PaymonthDate;
                        PayslipViewModel.PaymentFrom = payslipModel.paymentfrom;
                        PayslipViewModel.PaymentTo = payslipModel.paymentto;
                    }
                    else
                    {
                        fileName = payslipModel.PDFDateFormat + " Payslip For " + LoginUserEnrollNumber + " " + LoginUserName + extension;
                        PayslipViewModel.PaymonthDate = payslipModel.PaymonthDate;
                        PayslipViewModel.PaymentFrom = payslipModel.paymentfrom;
                        PayslipViewModel.PaymentTo = payslipModel.paymentto;
                    }

                    // The period fields are copied into the view model before this call; the call
                    // then fills PDFString and PDFExtension, which are read next.
                    await PayslipViewModel.ExecuteDownloadPayslipCommand();

                    // PDFExtension is compared in lower case, so "PDF" and "pdf" both pass; it is
                    // read only when PDFString is non-empty.
                    if (!string.IsNullOrEmpty(PayslipViewModel.PDFString) && PayslipViewModel.PDFExtension.ToLower() == "pdf")
                    {
                        // Invalid base64 throws FormatException here, which lands in the catch and
                        // normally ends with the error dialog and closing the page.
                        Byte[] PDFbytes = Convert.FromBase64String(PayslipViewModel.PDFString);
                        var mode = DeviceInfo.Platform;
                        var version = DeviceInfo.Version;
                        // On Android 11 and later the PDF is written to the app cache under a
                        // fixed name, so each opened payslip overwrites the previous one, and the
                        // system picks the viewer app.
                        if (mode == DevicePlatform.Android && version.Major >= 11)
                        {
                            

                            string filename = "payslip.pdf";
                            string filePath = System.IO.Path.Combine(FileSystem.CacheDirectory, filename);
                            File.WriteAllBytes(filePath, PDFbytes);

                            await Launcher.OpenAsync(new OpenFileRequest()
                            {
                                File = new ReadOnlyFile(filePath)
                            });
                        }
                        else
                        {
                            // Hides showpdf and feeds the raw bytes to the embedded viewer.
                            showpdf.IsVisible = false;
                            pdfViewer.Source = new ByteArrayDocumentSource(PDFbytes, true);

                        }
                        
                    }
                    else
                    {
                        // An empty payload or a non-pdf extension closes the page after the error
                        // dialog; PopModalAsync assumes the page was pushed modally.
                        await ShowErrorMessage();
                        await Navigation.PopModalAsync();
                    }
                }
                catch (Exception ex)
                {
                    // The not-found dialog is chosen only when the message contains the not-found
                    // text and the payslip is inactive; an active payslip with the same error gets
                    // the generic error.
                    if (ex.Message.Contains(NotFoundMessage) && !payslipModel.IsActive)
                    {
                        await ShowFileNotFoundMessage();
                        await Navigation.PopModalAsync();
                    }
                    else if (ex.Message.Equals(IncorrectMessage))
                    {
                        // The popup returns the password through MessagingCenter under
                        // "PayslipPassword", handled by the subscription below, tied to this page.
                        await PopupNavigation.Instance.PushAsync(new PayslipPasswordPopUpPage(), true);

                        MessagingCenter.Subscribe<PayslipPasswordPopUpPage, string>(this, "PayslipPassword", (objSender, arg) =>
                        {
                            if (!string.IsNullOrEmpty(arg))
                            {
                                // Each non-empty password adds another handler to the shared
                                // setting; handlers run in the order added, so the newest password
                                // is the value left in a.Password.
                                setting.UserPasswordNeeded += (s, a) => { a.Password = arg; };
                                provider.ImportSettings = setting;
                                // Decodes PDFString from the view model again, which still holds
                                // the payload from the failed attempt.
                                pdfStream = new MemoryStream(Convert.FromBase64String(PayslipViewModel.PDFString));
                                radFixedDocument = provider.Import(pdfStream);
                                // The password path always uses the embedded viewer, even on
                                // Android 11 and later.
                                pdfViewer.Source = new FixedDocumentSource(radFixedDocument);
                            }
                            else
                            {
                                // An empty password closes the page; the returned task is not
                                // awaited.
                                Navigation.PopModalAsync();
                            }
                        });
                    }
                    else
                    {
                        await ShowErrorMessage();
                        await Navigation.PopModalAsync();
                    }
                }
            });
        }
        async void OnTapCancel(object sender, EventArgs e)
        {
            // Disabled while the pop runs so a second tap cannot pop another page.
            cancelBtn.IsEnabled = false;
            await Navigation.PopModalAsync();
            cancelBtn.IsEnabled = true;
        }

        /// <summary>
        /// Opens the cached payslip.pdf in an external app on Android 10 and later; other platforms
        /// do nothing, and any exception, such as no cached file yet, is swallowed.
        /// </summary>
        async void ShowPDF(object sender, EventArgs e) {
            try
            {
                
                var mode = DeviceInfo.Platform;
                var version = DeviceInfo.Version;
                if (mode == DevicePlatform.Android && version.Major >= 10)
                {


                    string filename = "payslip.pdf";
                    string filePath = System.IO.Path.Combine(FileSystem.CacheDirectory, filename);

                    await Launcher.OpenAsync(new OpenFileRequest()
                    {
                        File = new ReadOnlyFile(filePath)
                    });
                }
            }
            catch { }
        }
        /// <summary>
        /// Each platform branch fetches the payslip again before writing, so the saved file
        /// reflects the current server response, not the bytes on screen.
        /// </summary>
        async void Download_Tapped(System.Object sender, EventArgs e)
        {
            try
            {
                downloadBtn.IsEnabled = false;

                if (Device.RuntimePlatform == "Android")
                {
                    // The platform service supplies the download root; payslips go into its
                    // "Payslips" subfolder, created when absent.
                    downloadPathAndroid = myAndroidSupport.dowonloadFilePath();
                    fullDownloadPath = ((dynamic)downloadPathAndroid).AbsolutePath.ToString();
                    
                    directoryName = System.IO.Path.Combine(fullDownloadPath, "Payslips");
                    
                    if (!System.IO.Directory.Exists(directoryName))
                    {
                        System.IO.Directory.CreateDirectory(directoryName);
                    }
                    
                    String filePath = System.IO.Path.Combine(directoryName, fileName);
                    
                    // Unlike the iOS branches, Android fetches and writes without checking for an
                    // existing file, so WriteAllBytes overwrites a copy with the same fileName.
                    await PayslipViewModel.ExecuteDownloadPayslipCommand();

                    if (!string.IsNullOrEmpty(PayslipViewModel.PDFString) && PayslipViewModel.PDFExtension.ToLower() == "pdf")
                    {
                        Byte[] PDFbytes = Convert.FromBase64String(PayslipViewModel.PDFString);
                        File.WriteAllBytes(filePath, PDFbytes);
                        await ShowSuccessDownloadMessage();
                    }
                    else
                    {
                        await ShowErrorMessage();
                    }

                    filePath = null;
                }
                else if (Device.RuntimePlatform == "iOS")
                {
                    // With this flag set the user picks a folder; otherwise the payslip goes into
                    // Downloads under the app's Documents folder.
                    if (App._IsSupportXF_Ios)
                    {
                        documentFolder = await myIOSDirectoryPicker.OpenDirectoryPicker();
                        // A null or empty result, such as a cancelled picker, shows the
                        // choose-folder warning and writes nothing.
                        if (!string.IsNullOrEmpty(documentFolder))
                        {
                            directoryName = System.IO.Path.Combine(documentFolder, "Payslips");
                            
                            if (!System.IO.Directory.Exists(directoryName))
                            {
                                System.IO.Directory.CreateDirectory(directoryName);
                            }
                            
                            String filePath = System.IO.Path.Combine(directoryName, fileName);
                            // An existing file is reported as already downloaded and no fetch is
                            // made.
                            if (!System.IO.File.Exists(filePath))
                            {
                                await PayslipViewModel.ExecuteDownloadPayslipCommand();

                                if (!string.IsNullOrEmpty(PayslipViewModel.PDFString) && PayslipViewModel.PDFExtension.ToLower() == "pdf")
                                {
                                    Byte[] PDFbytes = Convert.FromBase64String(PayslipViewModel.PDFString);
                                    System.IO.File.WriteAllBytes(filePath, PDFbytes);
                                    await ShowSuccessDownloadMessage();
                                }
                                else
                                {
                                    await ShowErrorMessage();
                                }
                            }
                            else
                            {
                                await ShowAlreadyDownloadMessage();
                            }
                            
                            filePath = null;
                        }
                        else
                        {
                            await ShowChooseFolderMessage();
                        }
                    }
                    else
                    {
                        // MyDocuments resolves to the app's own Documents directory here.
                        var Docs = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                        directoryName = System.IO.Path.Combine(Docs, "Downloads");
                        if (!System.IO.Directory.Exists(directoryName))
                        {
                            System.IO.Directory.CreateDirectory(directoryName);
                        }

                        String filePath = System.IO.Path.Combine(directoryName, fileName);
                        // As in the picker branch, an existing file skips the fetch and shows the
                        // warning.
                        if (!System.IO.File.Exists(filePath))
                        {
                            await PayslipViewModel.ExecuteDownloadPayslipCommand();

                            if (!string.IsNullOrEmpty(PayslipViewModel.PDFString) && PayslipViewModel.PDFExtension.ToLower() == "pdf")
                            {
                                Byte[] PDFbytes = Convert.FromBase64String(PayslipViewModel.PDFString);
                                System.IO.File.WriteAllBytes(filePath, PDFbytes);
                                await ShowSuccessDownloadMessage();
                            }
                            else
                            {
                                await ShowErrorMessage();
                            }
                        }
                        else
                        {
                            await ShowAlreadyDownloadMessage();
                        }
                        
                        filePath = null;
                    }
                }

                // Reached on every path that does not throw, including platforms that are neither
                // Android nor iOS, where nothing is saved.
                downloadBtn.IsEnabled = true;
            }
            catch (Exception)
            {
                // Any exception in the download path, such as a bad base64 payload or a folder
                // that cannot be created, re-enables the button and shows the generic error.
                downloadBtn.IsEnabled = true;
                await ShowErrorMessage();
            }
            
        }

        /// <summary>
        /// Checks _IsSupportXF_Ios first (Acr UserDialogs), then _IsSupportXF or iOS
        /// (MaterialDialog with a colour config), else the built-in DisplayAlert; the other Show…
        /// helpers use the same order with their own text.
        /// </summary>
        public async Task ShowSuccessDownloadMessage()
        {
            if (App._IsSupportXF_Ios)
            {
                await UserDialogs.Instance.AlertAsync(SuccessDownloadMessage, TitleString, "OK");
            }
            else if (App._IsSupportXF || Device.RuntimePlatform == "iOS")
            {
                // Shows an AlertDialog
                await MaterialDialog.Instance.AlertAsync(message: SuccessDownloadMessage,
                                                         title: TitleString,
                                                         acknowledgementText: "Ok",
                                                         configuration: success);
            }
            else
            {
                await DisplayAlert(TitleString, SuccessDownloadMessage, "OK");
            }
        }

        /// <summary>
        /// Uses the danger configuration on the MaterialDialog path.
        /// </summary>
        async Task ShowErrorMessage()
        {
            if (App._IsSupportXF_Ios)
            {
                await UserDialogs.Instance.AlertAsync(ErrorMessage, TitleString, "OK");
            }
            else if (App._IsSupportXF || Device.RuntimePlatform == "iOS")
            {
                // Shows an AlertDialog
                await MaterialDialog.Instance.AlertAsync(message: ErrorMessage,
                                                         title: TitleString,
                                                         acknowledgementText: "Ok",
                                                         configuration: danger);
            }
            else
            {
                await DisplayAlert(TitleString, ErrorMessage, "OK");
            }
        }

        /// <summary>
        /// Uses the warning configuration, shown when the target file already exists.
        /// </summary>
        async Task ShowAlreadyDownloadMessage()
        {
            if (App._IsSupportXF_Ios)
            {
                await UserDialogs.Instance.AlertAsync(AlreadyDownloadedMessage, TitleString, "OK");
            }
            else if (App._IsSupportXF || Device.RuntimePlatform == "iOS")
            {
                // Shows an AlertDialog
                await MaterialDialog.Instance.AlertAsync(message: AlreadyDownloadedMessage,
                                                         title: TitleString,
                                                         acknowledgementText: "Ok",
                                                         configuration: warning);
            }
            else
            {
                await DisplayAlert(TitleString, AlreadyDownloadedMessage, "OK");
            }
        }

        /// <summary>
        /// Shown when the iOS folder picker returns no folder.
        /// </summary>
        async Task ShowChooseFolderMessage()
        {
            if (App._IsSupportXF_Ios)
            {
                await UserDialogs.Instance.AlertAsync(ChooseFolderMessage, TitleString, "OK");
            }
            else if (App._IsSupportXF || Device.RuntimePlatform == "iOS")
            {
                // Shows an AlertDialog
                await MaterialDialog.Instance.AlertAsync(message: ChooseFolderMessage,
                                                         title: TitleString,
                                                         acknowledgementText: "Ok",
                                                         configuration: warning);
            }
            else
            {
                await DisplayAlert(TitleString, ChooseFolderMessage, "OK");
            }
        }

        /// <summary>
        /// Shown only from the constructor's catch, for an inactive payslip whose error message
        /// contains the not-found text.
        /// </summary>
        async Task ShowFileNotFoundMessage()
        {
            if (App._IsSupportXF_Ios)
            {
                await UserDialogs.Instance.AlertAsync(NotFoundMessage, TitleString, "OK");
            }
            else if (App._IsSupportXF || Device.RuntimePlatform == "iOS")
            {
                // Shows an AlertDialog
                await MaterialDialog.Instance.AlertAsync(message: NotFoundMessage,
                                                         title: TitleString,
                                                         acknowledgementText: "Ok",
                                                         configuration: danger);
            }
            else
            {
                await DisplayAlert(TitleString, NotFoundMessage, "OK");
            }
        }

        private void PdfViewerSourceException(object sender, SourceExceptionEventArgs e)
        {
            var msg = e.Exception.Message;
        }
    }
}
