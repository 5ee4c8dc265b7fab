/*
 * Asks the user to choose single or double overtime, and shows a confirmation message that the
 * caller supplies. On approve, it sends that choice together with the caller's string through
 * MessagingCenter and then closes the popup. The two checkboxes act as a pair: checking one sets
 * otapprovetype and unchecks the other. Cancel only closes the popup.
 */
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Telerik.XamarinForms.Primitives.CheckBox;
using Telerik.XamarinForms.Primitives;
using Rg.Plugins.Popup.Pages;

namespace ObveRia.Pages.OvertimeApprove.SingleorDoubleOT
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SingleorDoubleOTPopupPage : PopupPage
    {
        /// <summary>
        /// Starts at 1, so approving without touching either box sends single overtime; 2 means
        /// double.
        /// </summary>
        int otapprovetype = 1;
        string swapormulti = string.Empty;

        public SingleorDoubleOTPopupPage(string SwaporMulti, string confirmMessage)
        {
            InitializeComponent();

            // Kept only to be echoed back unchanged in the approve message.
            swapormulti = SwaporMulti;
            ConfirmMessage.Text = confirmMessage;

        }
        

        async void BtnCancel_Clicked(System.Object sender, System.EventArgs e)
        {
            try
            {
     
                    await PopupNavigation.Instance.PopAsync(true);
     

            }
            catch (Exception ex)
            {
                // If the first pop throws, the popup is popped a second time.
                await PopupNavigation.Instance.PopAsync(true);
            }

        }




        async void BtnApprove_Clicked(object sender, System.EventArgs e)
        {

            try
            {
         
                    // The listener reads these properties by name through dynamic, so renaming
                    // swapormulti or otapprovetype breaks it. The second property
                    // carries the overtime type.
                    dynamic senddata = new { swapormulti, otapprovetype };
                    // A subscriber must match this page type as sender and the "OTApproveType"
                    // key; the message goes out before the popup closes.
                    MessagingCenter.Send(this, "OTApproveType", senddata);

                    await PopupNavigation.Instance.PopAsync(true);

            }
            catch (Exception ex)
            {
              
            }

        }


        void singleOT_IsCheckedChanged(object sender, Telerik.XamarinForms.Primitives.CheckBox.IsCheckedChangedEventArgs e)
        {
            try
            {

                // Only checking reacts; unchecking singleOT leaves otapprovetype as it was.
                if (singleOT.IsChecked == true)
                {
                    otapprovetype = 1;
                    // This raises doubleOT_IsCheckedChanged, which does nothing because doubleOT
                    // is now unchecked.
                    doubleOT.IsChecked = false;

                }

            }
            catch (Exception ex)
            {
               
            }
        }

        /// <summary>
        /// Setting singleOT to true also fires singleOT_IsCheckedChanged, which repeats the same
        /// assignments.
        /// </summary>
        void Check_Single(System.Object sender, System.EventArgs e)
        {
            otapprovetype = 1;
            doubleOT.IsChecked = false;
            singleOT.IsChecked = true;
        }

        void doubleOT_IsCheckedChanged(object sender, Telerik.XamarinForms.Primitives.CheckBox.IsCheckedChangedEventArgs e)
        {
            try
            {

                if (doubleOT.IsChecked == true)
                {
                    otapprovetype = 2;
                    singleOT.IsChecked = false;
                }

            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Mirrors Check_Single for double overtime.
        /// </summary>
        void Check_Double(System.Object sender, System.EventArgs e)
        {
            otapprovetype = 2;
            doubleOT.IsChecked = true;
            singleOT.IsChecked = false;
        }
    }
}
