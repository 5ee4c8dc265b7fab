/*
 * Loads the password policy when the popup is built and shows a row for each rule the policy turns
 * on. The constructor flag picks the source: the public shared API, which posts the stored
 * customer_url as the origin, or the employee-profile mobile API. The load starts after
 * InitializeComponent so the named controls exist, runs without being awaited, and stops quietly
 * on any exception.
 */
using System;
using System.Collections.Generic;
using XF.Material.Forms.UI.Dialogs;
using Xamarin.Essentials;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json.Linq;
using ObveRia.Util;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Extensions;
using ObveRia.Models;
using ObveRia.Models.Local;

namespace ObveRia.Pages.EmployeeProfile
{
    public partial class PasswordPolicyPopUp : PopupPage
    {
        private bool _IsPublicApi = false;
        private string get_policy_info;
        public PasswordPolicyPopUp(bool isPublicApi = false)
        {
            InitializeComponent();
            _IsPublicApi = isPublicApi;
            LoadPasswordPolicy();
        }

        private async void LoadPasswordPolicy()
        {
            try
            {
                Dictionary<String, String> toPost = new Dictionary<string, string>();
                if (_IsPublicApi == true)
                {
                    toPost.Add("myOrigin", Preferences.Get("customer_url", ""));
                    get_policy_info = await HttpGlobalFunction.HttpPostSharedApi("api", "PublicRequest", "GetPublicPasswordPolicy", null, true, toPost);
                }
                else
                {
                    get_policy_info = await HttpGlobalFunction.HttpPostMobileApi("EmployeeProfile", "GetPasswordPolicy", null, true, toPost);
                }
                var statment = "Minimum 8 characters" + Environment.NewLine;
                // A reply that is exactly "false" means the request failed, so parsing is skipped
                // and every row keeps its XAML visibility.
                if (get_policy_info != "false")
                {
                    JObject jsonResponse = new JObject();
                    // The policy is read from the "data" property of the JSON reply.
                    PasswordPolicy get_policy = JsonConvert.DeserializeObject<PasswordPolicy>
                        (JObject.Parse(get_policy_info.ToString())["data"].ToString());

                    if (get_policy.upppercase == true)
                    {
                        stk_upper.IsVisible = true;
                    }

                    if (get_policy.lowercase == true)
                    {
                        stk_lower.IsVisible = true;
                    }

                    if (get_policy.numericvalue == true)
                    {
                        stk_numeric.IsVisible = true;
                    }

                    if (get_policy.specialcharacter == true)
                    {
                        stk_special.IsVisible = true;
                    }

                    if (get_policy.passwordexpire == true)
                    {
                        statment = statment ?? "";
                        var days = "days";
                        // Any value below 2 uses the singular, so 1 and 0 both give "day".
                        if (get_policy.expiredays < 2)
                        {
                            days = "day";
                        }
                        // The text builds on the minimum-length line, so with 30 days the label
                        // reads "Minimum 8 characters", a line break, then "Password will be
                        // expired after 30 days.".
                        statment = statment + "Password will be expired after " + get_policy.expiredays + " " + days + ".";
                        stk_expire.IsVisible = true;
                        lblExpire.Text = statment;
                    }
                }
            }
            catch
            {

            }
        }
    }
}
