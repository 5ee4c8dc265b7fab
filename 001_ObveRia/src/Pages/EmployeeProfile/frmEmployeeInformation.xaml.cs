/*
 * Shows the signed-in employee's profile page: name, photo, designation, department, personal
 * details, approvers and family list. The constructor sets colours and picks a default photo from
 * App.Gender, then shows a base64 photo cached in Preferences if one exists. Each time the page
 * appears, it reads the stored login data and requests a fresh photo, caching it for the next
 * construction. It also shows a loading dialog and queues two main-thread callbacks: one reloads
 * the family list through FamilyViewModel, and the other fetches profile information and builds
 * the approver labels. Most failures are caught silently, so the affected fields keep their
 * previous values.
 */
using Acr.UserDialogs;
using CrossFAB.Controls;
using ObveRia.Helpers;
using ObveRia.Models.Local;
using ObveRia.Pages.EmployeeProfile;
using ObveRia.Statics;
using ObveRia.Util;
using ObveRia.ViewModels.FamilyPage;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Multilingual;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.EmployeeProfile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmEmployeeInformation : ContentPage
    {
        /// <summary>
        /// Height is captured from MainFrame right after InitializeComponent, and Height1 is read
        /// from UpperFrame's requested height on each appearance.
        /// </summary>
        public int Height;
        public int Height1;
        public FamilyViewModel FMViewModel;
        public bool Down;
        public ICommand FamilyEditCommand { get; private set; }
        /// <summary>
        /// Replaced after loading by a reference to the view model's FamilyListModel, so its count
        /// tracks the loaded family entries.
        /// </summary>
        public ObservableCollection<FamilyModel> FM = new ObservableCollection<FamilyModel>();
        EmployeeProfileInformation EmployeeProfileInfo = new EmployeeProfileInformation();
        /// <summary>
        /// Both sizes are read once, when the field is initialised, so Application.Current.MainPage
        /// must already exist when this page is constructed; they are not refreshed later.
        /// </summary>
        double deviceheight = Application.Current.MainPage.Height;
        double devicewidth = Application.Current.MainPage.Width;
        const string ResourceId = "ObveRia.Resources.AppResources";
        /// <summary>
        /// Looks up localised strings from the app's resource set in the assembly holding
        /// TranslateExtension, and is used with ci to fetch the "Loading" text in the current
        /// language.
        /// </summary>
        dynamic resmgr = new ResourceManager(ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly);
        dynamic ci = CrossMultilingual.Current.CurrentCultureInfo;
        bool SubscribeOnce;
        string titleMessage = "";
        string message = "";
        string LoadingMessage = string.Empty;

        public frmEmployeeInformation()
        {
            InitializeComponent();
            Height = Convert.ToInt32(MainFrame.Height);
            this.BackgroundColor = Palette._bgESSBlue;
            // Not awaited, so the constructor carries on while the 200 ms slide to the origin
            // runs.
            TransactionFrame.TranslateTo(0, 0, 200);
            PROFILE.TextColor = (Color)(Application.Current.Resources["ButtonTextWhiteColor"]);
            PROFILE.BackgroundColor = (Color)(Application.Current.Resources["TransparentBackground"]);
            lblUserName.Text = App.strLoginUsername;

            // The floating button first resets its rotation, then pushes frmFamilyEdit with
            // arguments 0 and null.
            MenuButton.ExtraCommand = new Command(async () => {
                MenuButton.rotatebacktonormal();
                await this.Navigation.PushAsync(new frmFamilyEdit(0, null));
            });

            FamilyModel newFamilyItem = new FamilyModel();
            // FMViewModel keeps the same instance as BindingContext so the appearing handler can
            // reload its list.
            BindingContext = FMViewModel = new FamilyViewModel(newFamilyItem);

            // These default sources have no file extension, unlike the fallback names set in the
            // appearing handler.
            if (App.Gender) // Male True
            {
                imgLoginUserPhoto.Source = "maleDefault";

            }
            else
            {
                imgLoginUserPhoto.Source = "female";
            }

            // An empty default means nothing is cached. FromBase64String throws on malformed text,
            // and the constructor does not catch that.
            var login_photo = Preferences.Get("login_photo", "");

            if (!string.IsNullOrEmpty(login_photo))
            {
                byte[] imageBytes = Convert.FromBase64String(login_photo);
                // The factory creates a new MemoryStream over the same bytes on every call, so the
                // image can be reloaded.
                imgLoginUserPhoto.Source = ImageSource.FromStream(() =>
                {
                    return new MemoryStream(imageBytes);
                });
            }



        }

        /// <summary>
        /// Runs on every appearance, so the photo, the family list and the profile fields are all
        /// refetched each time the page comes back into view.
        /// </summary>
        private async void ContentPage_Appearing(object sender, EventArgs e)
        {
            try
            {
                // The stored login JSON must contain Designation and Department; if either is
                // missing, dynamic access throws, and the outer catch then skips the photo
                // request.
                string chkLoginData = GlobalFunctions.PreferencesGetLoginData();
                if (!string.IsNullOrEmpty(chkLoginData))
                {
                    dynamic mResult = JsonConvert.DeserializeObject(chkLoginData);
                    lblDesignation.Text = (string)(mResult.Designation.ToString());
                    lblDepartment.Text = (string)(mResult.Department.ToString());


                    JObject mJObject = new JObject();

                    // The request body is {"Val":1}, sent with a currentMenu header set to
                    // "Dashboard".
                    mJObject.Add("Val", 1);

                    Dictionary<string, string> customHeader = new Dictionary<string, string>
                                {
                                    { "currentMenu", "Dashboard" }
                                };

                    string responseLoginObject = await HttpGlobalFunction.HttpPostMobileApi("File", "Mobile_GetEmployeeLoginPhoto", mJObject, true, customHeader);

                    // A reply of "false", an empty reply, or any reply containing "error" in any
                    // letter case leaves the current photo unchanged.
                    if (responseLoginObject != "false" && !responseLoginObject.ToLower().Contains("error") && responseLoginObject != null && responseLoginObject != "")
                    {
                        JObject mObj = JObject.Parse(responseLoginObject);
                        if (mObj["data"] != null)
                        {
                            string data = mObj["data"].ToString();


                            // Cached so the constructor can show this photo straight away next
                            // time, before any request completes.
                            Preferences.Set("login_photo", data);

                            byte[] imageBytes = Convert.FromBase64String(data);
                            imgLoginUserPhoto.Source = ImageSource.FromStream(() =>
                            {
                                return new MemoryStream(imageBytes);
                            });
                        }
                        else
                        {
                            // When the reply has no data, the gendered default is used again, here
                            // with .png file names.
                            if (App.Gender)// Male True
                            {
                                imgLoginUserPhoto.Source = "maleDefault.png";
                            }
                            else
                            {
                                imgLoginUserPhoto.Source = "female.png";
                            }
                        }

                    }
                }
            }
            catch (Exception ex)
            { }

            // The height is 0.9 of the device height; for example, 800 gives 320 + 400 = 720.
            FamilyListView.HeightRequest = deviceheight / 2.5 + (deviceheight / 2.0);

            // Cleared before reloading so that repeated appearances do not append duplicate
            // entries.
            FMViewModel.FamilyListModel.Clear();
            LoadingMessage = resmgr.GetString("Loading", ci);
            
            // Either of the two queued callbacks below may hide this dialog, whichever finishes
            // first.
            UserDialogs.Instance.ShowLoading(LoadingMessage, MaskType.Black);

            // Queued rather than awaited, so the layout code below runs before the family list has
            // loaded.
            Device.BeginInvokeOnMainThread(async () => {
                // WhenAll over a single task behaves the same as awaiting that task alone.
                await Task.WhenAll(FMViewModel.InitializeAsync());
                FM = FMViewModel.FamilyListModel;
                // Visibility is only switched while the profile section is hidden. An empty list
                // shows the placeholder layout, and a non-empty list shows the list layout.
                if (ProfileStackLayout.IsVisible == false)
                {
                    if(FM.Count > 0)
                    {
                        FamilyStackLayout.IsVisible = false;
                        FamilyListStackLayout.IsVisible = true;
                    }
                    else
                    {
                        FamilyStackLayout.IsVisible = true;
                        FamilyListStackLayout.IsVisible = false;
                    }
                }
                UserDialogs.Instance.HideLoading();
            });

            TransactionFrame.HeightRequest = deviceheight;
            MainFrame.WidthRequest = devicewidth;
            Height1 = (Convert.ToInt32(UpperFrame.HeightRequest));
            // The same 0.9 factor as the list height, applied to the main frame.
            MainFrame.HeightRequest = deviceheight / 2.5 + (deviceheight / 2.0);

            try
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    Dictionary<string, string> customHeader = new Dictionary<string, string>();

                    // Sent with no body and an empty header dictionary; only the literal "false"
                    // counts as failure here.
                    string mResult = await HttpGlobalFunction.HttpPostSharedApi("api", "employeeprofileweb", "GetEmployeeProfileInformationWeb", null, true, customHeader);

                    if (mResult != "false")
                    {
                        JObject data = new JObject();
                        try
                        {
                            data = JObject.Parse(mResult);

                            // A missing "data" property throws, and the enclosing catch then
                            // leaves every profile field as it was.
                            EmployeeProfileInfo = JsonConvert.DeserializeObject<EmployeeProfileInformation>(data["data"].ToString());
                            try
                            {
                                // Convert.ToDateTime uses the current culture, so the DOB string
                                // must parse in the device's culture or the catch below skips the
                                // date of birth; the fields that follow are filled either way.
                                DateTime changeDateTime = Convert.ToDateTime(EmployeeProfileInfo.DOB);
                                emp_DOB.Date = changeDateTime;
                                // emp_DOB always receives the full date; only the label text drops
                                // the year when App._ShowDOBYear is false.
                                if (App._ShowDOBYear)
                                {
                                    empDBOLabel.Text = (changeDateTime.ToString(GlobalFunctions.GetCustomDateFormat()));
                                }
                                else
                                {
                                    empDBOLabel.Text = (changeDateTime.ToString(GlobalFunctions.GetCustomDateFormatWithoutYear()));
                                }
                            }
                            catch (Exception ex) { }
                            try
                            {
                                emp_Nrc.Text = EmployeeProfileInfo.NRC;
                                emp_Nationality.Text = EmployeeProfileInfo.Nationality;
                                emp_Email.Text = EmployeeProfileInfo.Email;
                                emp_Phone.Text = EmployeeProfileInfo.Phone;
                                emp_Address.Text = EmployeeProfileInfo.Address;
                                emp_ContactAddress.Text = EmployeeProfileInfo.ContactAddress;


                                List<ApproverPolicy> approverList = EmployeeProfileInfo.ApproverList;
                                // A null list leaves any labels from an earlier appearance in
                                // place. Otherwise the stack is cleared first, so labels never
                                // accumulate.
                                if (approverList != null)
                                {
                                    ApproverStk.Children.Clear();

                                    foreach (ApproverPolicy item in approverList)
                                    {
                                        Label lblapprovername = new Label();

                                        lblapprovername.Text = item.ApproverName;
                                        lblapprovername.FontSize = 16;
                                        lblapprovername.TextColor = (Color)(Application.Current.Resources["PrimaryTextColor"]);
                                        // A 30-unit bottom gap separates an approver who has no
                                        // item text from the next entry.
                                        lblapprovername.Padding = new Thickness(0, 0, 0, 30);
                                        lblapprovername.LineBreakMode = LineBreakMode.WordWrap;

                                        ApproverStk.Children.Add(lblapprovername);

                                        if (!string.IsNullOrEmpty(item.ApproveItem))
                                        {
                                            // The label is already in the stack, but this is the
                                            // same object, so the smaller 5-unit gap still applies
                                            // and the item text sits close under the name.
                                            lblapprovername.Padding = new Thickness(0, 0, 0, 5);

                                            Label lblapproveItem = new Label();

                                            lblapproveItem.Text = item.ApproveItem;
                                            lblapproveItem.FontSize = 16;
                                            lblapproveItem.TextColor = (Color)(Application.Current.Resources["SecondaryTextColor"]);
                                            lblapproveItem.LineBreakMode = LineBreakMode.WordWrap;
                                            // The item is followed by a 20-unit gap and then a
                                            // thin separator line.
                                            lblapproveItem.Padding = new Thickness(0, 0, 0, 20);
                                            ApproverStk.Children.Add(lblapproveItem);

                                            BoxView boxView = new BoxView();
                                            boxView.BackgroundColor = (Color)(Application.Current.Resources["BoxViewBackgroundLightColor"]);
                                            boxView.HeightRequest = 0.5;

                                            ApproverStk.Children.Add(boxView);
                                        }
                                    }

                                }

                            }
                            catch (Exception ex) { }

                        }
                        catch (Exception ex) { }
                    }

                    // Hides the dialog even when the reply was "false", so a failed profile
                    // request does not leave the spinner showing.
                    UserDialogs.Instance.HideLoading();
                });
            }
            catch (Exception ex)
            { }

            // Sets the same device height already given to TransactionFrame earlier in this
            // handler.
            TransactionFrame.HeightRequest = deviceheight;



        }


    }
}
