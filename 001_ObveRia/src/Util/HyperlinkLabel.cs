/*
 * A Label that opens the URI in HrefText when tapped. HrefText and IsUnderline are stored as
 * bindable string properties.
 */
using System;
using Xamarin.Forms;

namespace ObveRia.Util
{
    public class HyperlinkLabel : Label
    {
        
        /// <summary>
        /// Registered under the name HrefText, which is the name used when binding to this
        /// property.
        /// </summary>
        public static readonly BindableProperty RawTextProperty =
            BindableProperty.Create(
            "HrefText",
            typeof(string),
            typeof(HyperlinkLabel),
            null);

        public static readonly BindableProperty IsUnderlineProperty =
            BindableProperty.Create(
            "IsUnderline",
            typeof(string),
            typeof(HyperlinkLabel),
            null);
        public HyperlinkLabel()
        {
            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += (s, e) => {
                // HrefText is read when the tap happens, so it must hold an absolute URI at that
                // point. A null or relative value makes the Uri constructor throw.
                Device.OpenUri(new Uri(HrefText));
            };
            GestureRecognizers.Add(tapGestureRecognizer);
        }

        public string HrefText
        {
            get
            {
                return (string)GetValue(RawTextProperty);
            }
            set
            {
                SetValue(RawTextProperty, value);
            }
        }
        public string IsUnderline
        {
            get
            {
                return (string)GetValue(IsUnderlineProperty);
            }
            set
            {
                SetValue(IsUnderlineProperty, value);
            }
        }
       
    }    
}
