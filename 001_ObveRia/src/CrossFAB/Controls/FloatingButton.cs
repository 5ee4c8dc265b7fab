/*
 * A tappable round button built from a Frame with one Image as its content. BGColor and IconSrc
 * copy their new values to the Frame's BackgroundColor and the image's Source when they change. A
 * tap runs OnClickCommand with a null parameter.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace CrossFAB.Controls
{
	/// <summary>
	/// A round floating action button: a Frame in BGColor holding the IconSrc image; a tap runs
	/// OnClickCommand.
	/// </summary>
	public class FloatingButton : Frame
	{
		/// <summary>
		/// The callback fires only on a change, so until BGColor is set the Frame keeps its own
		/// background.
		/// </summary>
		public static readonly BindableProperty BGColorProperty =
			BindableProperty.Create("BGColor", typeof(Color), typeof(FloatingButton), default(Color),
				propertyChanged: (b, o, n) => ((FloatingButton)b).BackgroundColor = (Color)n);

		/// <summary>
		/// icon is created by its field initializer before any property can change, so this
		/// callback never sees it null.
		/// </summary>
		public static readonly BindableProperty IconSrcProperty =
			BindableProperty.Create("IconSrc", typeof(string), typeof(FloatingButton), null,
				propertyChanged: (b, o, n) => ((FloatingButton)b).icon.Source = (string)n);

		public static readonly BindableProperty OnClickCommandProperty =
			BindableProperty.Create("OnClickCommand", typeof(ICommand), typeof(FloatingButton), null);

		public static readonly BindableProperty IsAnimationProperty =
			BindableProperty.Create("IsAnimation", typeof(bool), typeof(FloatingButton), false);

		readonly Image icon = new Image { Aspect = Aspect.AspectFit };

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

		public bool IsAnimation
		{
			get => (bool)GetValue(IsAnimationProperty);
			set => SetValue(IsAnimationProperty, value);
		}

		public FloatingButton()
		{
			// With no padding the image fills the whole frame.
			Padding = 0;
			// 25 is half of 50, the size FloatingMenu gives its main button, so that button is
			// drawn as a circle.
			CornerRadius = 25;
			HasShadow = true;
			Content = icon;
			// The command is read at tap time, so one set later applies.
			GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => OnClickCommand?.Execute(null)) });
		}
	}
}
