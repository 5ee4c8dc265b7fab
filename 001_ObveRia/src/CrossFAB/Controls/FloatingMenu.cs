using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace CrossFAB.Controls
{
	/// <summary>
	/// A floating action menu: a main FloatingButton and the rows the caller adds to Children. A
	/// tap on the main button reveals or hides the rows (the button turns 45 degrees and shows
	/// CloseIcon while they show), then runs ExtraCommand.
	/// </summary>
	public class FloatingMenu : StackLayout
	{
		public static readonly BindableProperty BGColorProperty =
			BindableProperty.Create("BGColor", typeof(Color), typeof(FloatingMenu), default(Color),
				propertyChanged: (b, o, n) => ((FloatingMenu)b).mainButton.BGColor = (Color)n);

		public static readonly BindableProperty OpenIconProperty =
			BindableProperty.Create("OpenIcon", typeof(string), typeof(FloatingMenu), null,
				propertyChanged: (b, o, n) => ((FloatingMenu)b).ShowState());

		public static readonly BindableProperty CloseIconProperty =
			BindableProperty.Create("CloseIcon", typeof(string), typeof(FloatingMenu), null,
				propertyChanged: (b, o, n) => ((FloatingMenu)b).ShowState());

		public static readonly BindableProperty ExtraCommandProperty =
			BindableProperty.Create("ExtraCommand", typeof(ICommand), typeof(FloatingMenu), null);

		readonly FloatingButton mainButton = new FloatingButton { HorizontalOptions = LayoutOptions.End, HeightRequest = 50, WidthRequest = 50 };

		public Color BGColor
		{
			get => (Color)GetValue(BGColorProperty);
			set => SetValue(BGColorProperty, value);
		}

		public string OpenIcon
		{
			get => (string)GetValue(OpenIconProperty);
			set => SetValue(OpenIconProperty, value);
		}

		public string CloseIcon
		{
			get => (string)GetValue(CloseIconProperty);
			set => SetValue(CloseIconProperty, value);
		}

		public ICommand ExtraCommand
		{
			get => (ICommand)GetValue(ExtraCommandProperty);
			set => SetValue(ExtraCommandProperty, value);
		}

		/// <summary>
		/// true while the rows show.
		/// </summary>
		public bool isRevealed { get; private set; }

		public FloatingMenu()
		{
			mainButton.OnClickCommand = new Command(() =>
			{
				isRevealed = !isRevealed;
				ShowState();
				ExtraCommand?.Execute(null);
			});
			Children.Add(mainButton);
		}

		/// <summary>
		/// Hides the rows and turns the main button back. Nothing is animated here, so the
		/// duration the callers pass changes nothing.
		/// </summary>
		public void Collapse(int duration = 0)
		{
			isRevealed = false;
			ShowState();
		}

		/// <summary>
		/// Turns the main button back to its normal rotation with the rows hidden.
		/// </summary>
		public void rotatebacktonormal()
		{
			Collapse();
		}

		protected override void OnChildAdded(Element child)
		{
			base.OnChildAdded(child);
			if (child != mainButton && child is VisualElement row)
				row.IsVisible = isRevealed;
		}

		void ShowState()
		{
			mainButton.Rotation = isRevealed ? 45 : 0;
			mainButton.IconSrc = isRevealed && CloseIcon != null ? CloseIcon : OpenIcon;
			foreach (var child in Children)
			{
				if (child != mainButton)
					child.IsVisible = isRevealed;
			}
		}
	}
}
