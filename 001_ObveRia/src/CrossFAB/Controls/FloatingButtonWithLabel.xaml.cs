/*
 * A frame control that shows an icon inside an inner frame and runs commands when tapped. Bindable
 * properties hold the colour, the icon source and two commands, and OnPropertyChanged copies each
 * change onto the child elements named in the XAML. A change to either command rebuilds the
 * command of one shared tap recognizer, which runs OnClickCommand and then ExtraCommand.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CrossFAB.Controls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FloatingButtonWithLabel : Frame
	{
		public static readonly BindableProperty BGColorProperty =
			BindableProperty.Create("BGColor", typeof(Color), typeof(FloatingButton), default(Color), propertyChanged: null);

		public static readonly BindableProperty IconSrcProperty =
			BindableProperty.Create("IconSrc", typeof(string), typeof(FloatingButton), null, propertyChanged: null);

		public static readonly BindableProperty OnClickCommandProperty =
			BindableProperty.Create("OnClickCommand", typeof(ICommand), typeof(FloatingButton), null, propertyChanged: null);

		public static readonly BindableProperty ExtraCommandProperty =
			BindableProperty.Create("ExtraCommand", typeof(ICommand), typeof(FloatingButton), null, propertyChanged: null);

		/// <summary>
		/// One recognizer is kept and reused, so rebuilding its command never adds a second one.
		/// </summary>
		TapGestureRecognizer onTap = new TapGestureRecognizer();

		public Color BGColor
		{
			get => (Color)GetValue(BGColorProperty);
			set => SetValue(BGColorProperty, value);
		}

		public string IconSrc
		{
			get => (string)GetValue(IconSrcProperty);
			set => SetValue(IconSrcProperty, value);
		}

		public ICommand OnClickCommand
		{
			get => (ICommand)GetValue(OnClickCommandProperty);
			set => SetValue(OnClickCommandProperty, value);
		}

		public ICommand ExtraCommand
		{
			get => (ICommand)GetValue(ExtraCommandProperty);
			set => SetValue(ExtraCommandProperty, value);
		}

		public FloatingButtonWithLabel()
		{
			InitializeComponent();
		}

		protected override void OnPropertyChanged(string propertyName = null)
		{
			base.OnPropertyChanged(propertyName);

			// The outer frame is reset to transparent on every property change, so BGColor shows
			// only on iconFrame.
			BackgroundColor = Color.Transparent;

			if (propertyName == BGColorProperty.PropertyName)
			{
				iconFrame.BackgroundColor = BGColor;
			}
			else if (propertyName == IconSrcProperty.PropertyName)
			{
				Icon.Source = IconSrc;
			}
			else if (propertyName == OnClickCommandProperty.PropertyName || propertyName == ExtraCommandProperty.PropertyName)
			{
				// Both properties are read at tap time, so either may be null and later values
				// apply.
				onTap.Command = new Command(() =>
				{
					OnClickCommand?.Execute(null);

					if(ExtraCommand != null)
					{
						ExtraCommand.Execute(null);
					}

				});

				// The check stops a duplicate recognizer from being added, which would run the
				// commands twice per tap.
				if (!GestureRecognizers.Contains(onTap))
				{
					GestureRecognizers.Add(onTap);
				}
			}
		}
	}
}
