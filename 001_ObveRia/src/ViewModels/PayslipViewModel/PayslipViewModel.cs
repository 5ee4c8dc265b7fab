/*
 * Loads the user's payslip list from IPayslipService into a bindable collection and fetches one
 * payslip file for download. ExecuteLoadItemsCommand, also run through LoadpayslipsCommand,
 * toggles BusyLoading and LblNoRecordVisible around GetPayslipList and turns the JSON "data" array
 * into PayslipModel items. ExecuteDownloadPayslipCommand sends PaymonthDate, PaymentFrom and
 * PaymentTo as request parameters, so those must be set before it runs. On success it leaves the
 * file content and extension in PDFString and PDFExtension for the caller to read after the await.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using ObveRia.Models.Local;
using ObveRia.Services.Payslip;
using OBVERIA.ViewModels;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Acr.UserDialogs;

namespace ObveRia.ViewModels.PayslipViewModel
{
    class PayslipViewModel : BaseViewModel
    {
        public ObservableCollection<PayslipModel> Payslips { get; set; }  
        public Command LoadpayslipsCommand { get; set; }
        /// <summary>
        /// Resolved through DependencyService in the constructor; both load and download go through
        /// it.
        /// </summary>
        IPayslipService PayslipService;
        private JObject payslip_json;

        public string PDFString;
        public string PDFExtension;
        private string str_title = "Payslip";
        private string str_message = "Download Failed!";

        private object T = App.alertDialogWarningConfig;

        /// <summary>
        /// Holds the last deserialized list; it is replaced on each successful load and kept as-is
        /// when the service returns "False".
        /// </summary>
        public List<PayslipModel> ret_object = new List<PayslipModel>();

        private bool lblNoRecordVisible;

        public bool LblNoRecordVisible
        {
            get { return lblNoRecordVisible; }
            set { SetProperty(ref lblNoRecordVisible, value); }
        }

        private int payslipID;

        public int PayslipID
        {
            get { return payslipID; }
            set { SetProperty(ref payslipID, value); }
        }

        private DateTime paymonthDate;

        public DateTime PaymonthDate
        {
            get { return paymonthDate; }
            set { SetProperty(ref paymonthDate, value); }
        }


        /// <summary>
        /// Starts as a non-null value equal to default(DateTime), not as null, so the download
        /// request carries a date even when none was chosen.
        /// </summary>
        private DateTime? paymentfrom = new DateTime?(default(DateTime));

        public DateTime? PaymentFrom
        {
            get { return paymentfrom; }
            set { SetProperty(ref paymentfrom, value); }
        }

        private DateTime? paymentto = new DateTime?(default(DateTime));

        public DateTime? PaymentTo
        {
            get { return paymentto; }
            set { SetProperty(ref paymentto, value); }
        }

        /// <summary>
        /// True from construction so a busy indicator shows before the first load finishes.
        /// </summary>
        private bool busyLoading = true;
        public bool BusyLoading
        {
            get { return busyLoading; }
            set { SetProperty(ref busyLoading, value); }
        }

        public PayslipViewModel() : base()
        {
            Payslips = new ObservableCollection<PayslipModel>();                  
            // The command wraps the async load; callers of Execute do not await it.
            LoadpayslipsCommand = new Command(async () => await ExecuteLoadItemsCommand());
            PayslipService = DependencyService.Get<IPayslipService>();
        }

        public async Task ExecuteLoadItemsCommand()
        {
            try
            {
                LblNoRecordVisible = false;
                BusyLoading = true;
                JObject result = new JObject();
                var str_result_data = await PayslipService.GetPayslipList();
                // The service signals failure with the literal string "False"; that case shows the
                // no-record label with an empty list.
                if (str_result_data != "False")
                {
                    payslip_json = JObject.Parse(str_result_data);
                    // Only the "data" property of the response is deserialized; if it is missing,
                    // the indexer yields null, ToString throws and the catch block handles it.
                    ret_object = JsonConvert.DeserializeObject<List<PayslipModel>>(payslip_json["data"].ToString());

                    // Cleared before the count check so stale items never mix with the new list.
                    Payslips.Clear();

                    if (ret_object.Count() > 0)
                    {
                        LblNoRecordVisible = false;

                        Payslips.Clear();

                        foreach (PayslipModel timesheet in ret_object)
                        {
                            Payslips.Add(timesheet);
                        }
                    }
                    else
                    {
                        LblNoRecordVisible = true;
                        Payslips.Clear();
                    }
                }
                else
                {
                    LblNoRecordVisible = true;
                    Payslips.Clear();
                }

                BusyLoading = false;
            }
            catch (Exception ex)
            {
                // Any exception returns with whatever Payslips held at that point; the finally
                // block still clears BusyLoading.
                return;
            }

            finally
            {
                BusyLoading = false;
            }

        }

        public async Task ExecuteDownloadPayslipCommand()
        {
            try
            {
                // MaskType.None shows the loading indicator without a mask over the page.
                UserDialogs.Instance.ShowLoading("Downloading...", MaskType.None);

                Dictionary<string, string> headers = new Dictionary<string, string>();
                // The currentMenu header is passed to the service alongside the request
                // parameters.
                headers.Add("currentMenu", "Payslip");

                JObject parameters = new JObject();
                parameters.Add("PaymonthDate", PaymonthDate);
                parameters.Add("PaymonthFrom", PaymentFrom);
                parameters.Add("PaymonthTo", PaymentTo);

                var resultFile = await PayslipService.GetList("File", "GetPayslipFile", parameters, true, headers);

                // An empty or null response leaves PDFString and PDFExtension holding their
                // previous values.
                if (!string.IsNullOrEmpty(resultFile))
                {
                    JObject retData = JObject.Parse(resultFile);

                    if (retData["data"] != null)
                    {
                        PDFString = retData["data"].ToString();
                        // If "data" is present but "extension" is missing, ToString on null throws
                        // and the catch sets both fields to null.
                        PDFExtension = retData["extension"].ToString();
                    }
                }

                // Reached only on success; the catch block hides the indicator on failure.
                UserDialogs.Instance.HideLoading();
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.HideLoading();
                // Clearing both fields tells the caller that no file is available after a failed
                // download.
                PDFString = null;
                PDFExtension = null;
            }


            
        }
    }
}
