/*
 * Asks the server, through the public CheckEmailandSmsbyEmployee request, whether email and SMS
 * are available for password recovery. The answer sets the field label and prompt the page shows
 * in Contact and Contactlbl. When neither is available, or the request fails, it sets
 * messageBoxStatus and Message instead. The request carries a "myOrigin" header taken from the
 * customer_url preference.
 */
using ObveRia.Services.ForgotPasswordService;
using ObveRia.ViewModels;
using OBVERIA.ViewModels;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ObveRia.ViewModels.ForgotPasswordViewModel
{
	class ForgotPasswordViewModel : BaseViewModel
	{
		public Command CheckEmailandSmsCommand { get; set; }
		private IforgotpasswordService forgotpasswordService;
		/// <summary>
		/// Set to true on each path that cannot offer a contact method; nothing in this class sets
		/// it back to false.
		/// </summary>
		public bool messageBoxStatus = false;
		/// <summary>
		/// This stays the shown text when the server reports neither email nor SMS, because that
		/// branch sets messageBoxStatus without changing Message.
		/// </summary>
		string message = "Can't Forgot Password Because Your Company Is Not Setup Email or Sms Setting";
		public string Message
		{
			get { return message; }
			set { SetProperty(ref message, value); }
		}
		string contact;
		string contactlbl;
		public string Contact
		{
			get
			{
				return contact;
			}
			set
			{
				SetProperty(ref contact, value);

			}
		}
		public string Contactlbl
		{
			get
			{
				return contactlbl;
			}
			set
			{
				SetProperty(ref contactlbl, value);

			}
		}
		public ForgotPasswordViewModel() : base(null)
		{
			forgotpasswordService = DependencyService.Get<IforgotpasswordService>();
			CheckEmailandSmsCommand = new Command(async () => await CheckEmailandSms());
		}
		public async Task CheckEmailandSms()
		{
			try
			{
				Dictionary<string, string> headers = new Dictionary<string, string>();
				headers.Add("myOrigin", Preferences.Get("customer_url", ""));


				var result = await forgotpasswordService.GetListShare("api", "PublicRequest", "CheckEmailandSmsbyEmployee", null, false, headers);

				if (!string.IsNullOrEmpty(result))
				{
					var tableJObject = JObject.Parse(result);

					// When "data" is "False", the server's top-level "Message" value is shown
					// instead.
					if (tableJObject["data"].ToString() != "False")
					{

						// If either flag is missing, the cast throws and the catch below sets the
						// generic message.
						bool emailResponse = (bool)tableJObject["data"]["emailResponse"];
						bool smsResponse = (bool)tableJObject["data"]["smsResponse"];

						if (!emailResponse && !smsResponse)
						{
							messageBoxStatus = true;
						}
						else
						{
							// When both flags are true either contact is offered; when exactly one
							// is true only that one is offered.
							if (emailResponse && smsResponse)
							{
								Contact = "Email or Phone";
								Contactlbl = "Please enter your registered email address or phone number";
							}
							else if (emailResponse)
							{
								Contact = "Email";
								Contactlbl = "Please enter your registered email address";
							}
							else
							{
								Contact = "Phone";
								Contactlbl = "Please enter your registered phone number";
							}

						}

					}
					else
					{
						messageBoxStatus = true;
						Message = tableJObject["Message"].ToString();
					}
				}
				else
				{
					messageBoxStatus = true;
					Message = "Something Wrong!";
				}
			}
			catch (Exception)
			{
				messageBoxStatus = true;
				Message = "Something Wrong!";
			}
		}
	}
}
