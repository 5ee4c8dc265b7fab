/*
 * Pages through employees for a chosen date from the Visit EmployeeList endpoint, optionally
 * narrowed by empName, and appends each page to VisitListSource. LoadVisitListCommand runs
 * ExecuteLoadVisitListCommand, which is guarded by IsBusy and disables the view through IsEnabled
 * and BusyIndicator while it runs. Each page's images are filled through GeEmployeeImage before
 * the page is added. currentRow is the paging cursor: it advances before every request and steps
 * back when the request fails.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using ObveRia.Models.Local;
using ObveRia.Services;
using ObveRia.Util;
using Xamarin.Essentials;
using Xamarin.Forms;
using System.IO;
using ObveRia.Services.VisitApproveService;
using Newtonsoft.Json.Linq;
using OBVERIA.ViewModels;
using Newtonsoft.Json;
using ObveRia.Extensions;

namespace ObveRia.ViewModels.VisitApproveViewModel
{
    public class VisitApproveViewModel : BaseViewModel
    {
        /// <summary>
        /// Last page received; replaced on each successful load before its items are copied into
        /// VisitListSource.
        /// </summary>
        public List<EmpModel> ret_object = new List<EmpModel>();
        JObject visit_json;
        DateTime selected_date;
        private bool isLoadOnDemand = true;
        private bool _LblNoRecordVisible;
        /// <summary>
        /// Never reset in this class, so a new date or name continues from the last page unless a
        /// caller sets it back.
        /// </summary>
        private int _currentRow;
        private bool _BusyIndicator;
        public DateTime Selected_Date { get { return selected_date; } set { SetProperty(ref selected_date, value); } }
        public bool LblNoRecordVisible { get { return _LblNoRecordVisible; } set { SetProperty(ref _LblNoRecordVisible, value); } }
        public int currentRow { get { return _currentRow; } set { SetProperty(ref _currentRow, value); } }
        /// <summary>
        /// Set true after a page with items and false after an empty one; it is not cleared while a
        /// request runs.
        /// </summary>
        public bool IsLoadOnDemand { get { return isLoadOnDemand; } set { SetProperty(ref isLoadOnDemand, value); } }

        bool isEnabled = true;
        public bool IsEnabled { get { return isEnabled; } set { SetProperty(ref isEnabled, value); } }
        /// <summary>
        /// Sent as EmployeeName on every request; empty by default.
        /// </summary>
        public string _empName = "";
        public string empName { get { return _empName; } set { SetProperty(ref _empName, value); } }
        public bool BusyIndicator { get { return _BusyIndicator; } set { SetProperty(ref _BusyIndicator, value); } }

        private ObservableCollection<EmpModel> _VisitListSource;
        IVisitApproveService Data_Client;
        public ObservableCollection<EmpModel> VisitListSource { get { return _VisitListSource; } set { SetProperty(ref _VisitListSource, value); } }
        public Command LoadVisitListCommand { get; set; }



        public VisitApproveViewModel()
        {
            Data_Client = DependencyService.Get<IVisitApproveService>();

            LoadVisitListCommand = new Command(async () => await ExecuteLoadVisitListCommand());
            VisitListSource = new ObservableCollection<EmpModel>();
        }

        public async Task ExecuteLoadVisitListCommand()
        {
            // IsBusy is set before the try, so finally always clears it, including after a
            // failure.
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                IsEnabled = false;
                BusyIndicator = true;
                // Formatted month/day/year with the invariant culture; an unset Selected_Date is
                // default(DateTime) and goes out as DateTime.MinValue in that format.
                string Select_date = Selected_Date.ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                JObject request_json = new JObject();
                // With currentRow at 0, the first request sends Cur_Row 1 alongside limitRow 10.
                request_json.Add("Cur_Row", ++currentRow);
                request_json.Add("limitRow", 10);
                request_json.Add("Date", Select_date);
                request_json.Add("RequestPage", 4);
                request_json.Add("EmployeeName", empName);

                string result = await Data_Client.GetListShare
                    ("api", "Visit", "EmployeeList", request_json, true);

                visit_json = JObject.Parse(result);

                // A missing data token makes ToString throw here, which reaches the catch like a
                // parse failure.
                string VisitList = visit_json["data"].ToString();

                // Deserialization runs only when the data text is neither the string false nor
                // empty.
                if (VisitList != "false" && VisitList != "" && VisitList != null)
                {
                    ret_object = JsonConvert.DeserializeObject<List<EmpModel>>(VisitList);
                    if (ret_object.Count == 0)
                    {
                        IsLoadOnDemand = false;
                        // The no-record label shows only when the list is still empty, not when a
                        // later page is empty.
                        if (VisitListSource.Count == 0)
                            LblNoRecordVisible = true;
                    }
                    else
                    {
                        IsLoadOnDemand = true;
                        LblNoRecordVisible = false;

                        // Images are set before AddRange, so items appear with EmployeeImage
                        // filled where one was cached or fetched.
                        await GeEmployeeImage(ret_object);

                        VisitListSource.AddRange(ret_object);
                    }

                }




            }
            catch
            {

                // Any failure steps paging back one, so the next load asks for the same page again.
                // Items already in VisitListSource stay.
                currentRow--;
            }
            finally
            {
                IsEnabled = true;
                BusyIndicator = false;
                IsBusy = false;
            }
        }
        /// <summary>
        /// Preferences, keyed by each item's val, holds its Base64 image string; on a miss the
        /// image is fetched from File/GetEmployeeImage. A null or empty response gives
        /// maleDefault.png, and a response without data leaves the image unset. An exception stops
        /// the loop, but the caller still adds every item.
        /// </summary>
        async Task GeEmployeeImage(List<EmpModel> ret_object)
        {
            try
            {
                for (int i = 0; i < ret_object.Count(); i++)
                {
                    JObject img = new JObject();

                    var empIdd = ret_object[i].val;
                    var EmpIDForWrite = empIdd.ToString();

                    var EmpID = ret_object[i].val;
                    img.Add("Val", EmpID);
                    var image = Preferences.Get(EmpIDForWrite, "");

                    if (image == "")
                    {
                        string ImgResult = await Data_Client.GetList
                            ("File", "GetEmployeeImage", img, true);

                        if (ImgResult != null && ImgResult != "")
                        {
                            JObject json_Data = JObject.Parse(ImgResult);
                            var data = json_Data["data"];

                            if (data != null)
                            {
                                var imgvalue = json_Data["data"].ToString();
                                // Decoding before Preferences.Set means a string that is not valid
                                // Base64 throws before it is cached.
                                byte[] imageBytes = Convert.FromBase64String(imgvalue);
                                Preferences.Set(EmpIDForWrite, imgvalue);

                                ret_object[i].EmployeeImage = ImageSource.FromStream(() =>
                                    new MemoryStream(imageBytes));
                            }
                        }
                        else
                        {
                            ret_object[i].EmployeeImage = "maleDefault.png";
                        }

                    }
                    else
                    {
                        byte[] imageBytes = Convert.FromBase64String(image);
                        ret_object[i].EmployeeImage = ImageSource.FromStream(() =>
                            new MemoryStream(imageBytes));
                    }

                }
            }
            catch
            {

            }
        }
    }
}
