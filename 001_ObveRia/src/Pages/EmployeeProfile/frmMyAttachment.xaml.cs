/*
 * Fetches a QR image from the mobile API each time the page appears and shows it in QRCode, or
 * shows NoQRCode when the response carries an empty image field. Any exception, from parsing or
 * decoding, is swallowed and both views keep their current state.
 */
using ObveRia.Helpers;
using ObveRia.Util;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.EmployeeProfile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class frmMyAttachment
	{
		public frmMyAttachment ()
		{
			InitializeComponent ();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                string result = await HttpGlobalFunction.HttpPostMobileApi("file", "GetEmployeeQRPhoto", null, true);
                // A null, empty or "false" response leaves both views unchanged.
                if (!String.IsNullOrEmpty(result) && result != "false")
                {
                    JObject jsonData = JObject.Parse(result);
                    string value = jsonData["image"].ToString();
                    if (!String.IsNullOrEmpty(value))
                    {
                        // The value is read as a data URI such as "data:image/png;base64,AAAA", so
                        // parts[1] is the Base64 payload; a value without a comma throws here and
                        // the catch absorbs it.
                        string[] parts = value.Split(',');
                        string data = parts[1];
                        byte[] Base64Stream = Convert.FromBase64String(data);
                        // The lambda builds a new MemoryStream over the same bytes each time the
                        // source is read.
                        QRCode.Source = ImageSource.FromStream(() => new MemoryStream(Base64Stream));
                        QRCode.IsVisible = true;
                    }
                    else
                    {
                        QRCode.IsVisible = false;
                        NoQRCode.IsVisible = true;
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
