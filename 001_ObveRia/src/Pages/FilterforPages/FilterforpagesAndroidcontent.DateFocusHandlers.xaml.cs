/*
 * Records dates picked in four date pickers: when a picker loses focus, its label shows the date
 * and a matching public field stores it. Each handler acts only while its label still reads
 * defaultDate and the picker's clickFlag is true. Once a label is filled, later unfocus events
 * leave the label and field unchanged.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.FilterforPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FilterforpagesAndroidcontent : ContentView
    {
        /// <summary>
        /// Each field holds DateTime.MinValue, the default, until its handler copies a picker's
        /// date.
        /// </summary>
        public DateTime fromdoe;
        public DateTime todoe; 
        public DateTime fromdor;
        public DateTime todor;

        private void fromdateselected_Unfocused(object sender, FocusEventArgs e)
        {
            if (defaultDate == doefrom.Text)
            {
                if (fromdateselected.clickFlag == true) { 
                    doefrom.FontSize = 12;
                    // DateTime.ToString() uses the current culture's general format, so the label
                    // shows the date followed by a time, usually midnight.
                    doefrom.Text = fromdateselected.Date.ToString();
                    fromdoe = fromdateselected.Date;
                }
            }
        }
        private void todoeselect_Unfocused(object sender, FocusEventArgs e)
        {
            if (defaultDate == doeto.Text)
            {
                if (todoeselect.clickFlag == true) { 
                    doeto.FontSize = 12;
                    doeto.Text = todoeselect.Date.ToString();
                    todoe = todoeselect.Date;
                }
            }
        }
        private void dorfromdate_Unfocused(object sender, FocusEventArgs e)
        {
            if (defaultDate == dorfrom.Text)
            {
                if (dorfromdate.clickFlag == true) { 
                    dorfrom.FontSize = 12;
                    dorfrom.Text = dorfromdate.Date.ToString();
                    fromdor = dorfromdate.Date;
                }
            }
        }
        private void todorselect_Unfocused(object sender, FocusEventArgs e)
        {
            if (defaultDate == dorto.Text)
            {
                if (todorselect.clickFlag == true) { 
                    dorto.FontSize = 12;
                    dorto.Text = todorselect.Date.ToString();
                    todor = todorselect.Date;
                }
            }
        }
    }
}
