/*
 * Holds two bindable strings, PreFix and OTP, both starting empty and set through SetProperty;
 * there are no commands or loading logic.
 */
using Xamarin.Essentials;
using System.Net.Http;
using Xamarin.Forms;
using ObveRia.Models.Local;
using ObveRia.Util;
using OBVERIA.ViewModels;

namespace ObveRia.ViewModels.VerificationViewModel
{
    class VerificationViewModel : BaseViewModel
    {
        string preFix = "";
        public string PreFix { get { return preFix; } set { SetProperty(ref preFix, value); } }

        string otp = "";
        public string OTP { get { return otp; } set { SetProperty(ref otp, value); } }

        public VerificationViewModel()
        {
        }
    }
}
