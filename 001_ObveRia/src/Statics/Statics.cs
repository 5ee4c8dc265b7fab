/*
 * Shared layout values for Xamarin.Forms pages: scaled fonts and font sizes taken from the
 * platform's named Label sizes, fixed row heights, and padding presets.
 */
using Xamarin.Forms;

namespace ObveRia.Statics {
    public static class Fonts
    {
        /// <summary>
        /// Computed once at type initialization from Device.GetNamedSize. For example, a Large
        /// label size of 20 gives 30 here and 24 on the next line.
        /// </summary>
        public static Font SystemFontAt150PercentOfLarge = Font.SystemFontOfSize(Device.GetNamedSize(NamedSize.Large, typeof(Label)) * 1.5);
        public static Font SystemFontAt120PercentOfLarge = Font.SystemFontOfSize(Device.GetNamedSize(NamedSize.Large, typeof(Label)) * 1.2);
    }

    public static class FontSizes
    {
        /// <summary>
        /// Read-only and computed once. For example, a Small size of 14 gives 16.8.
        /// </summary>
        public static readonly double _120PercentOfSmall = Device.GetNamedSize(NamedSize.Small, typeof(Label)) * 1.2;
        public static readonly double _150PercentOfLarge = Device.GetNamedSize(NamedSize.Large, typeof(Label)) * 1.5;
    }

    public static class RowSizes
    {
        public static readonly double LargeRowHeightDouble = 60;
        public static readonly double MediumRowHeightDouble = 44;
        public static readonly double SmallRowHeightDouble = 30;

        /// <summary>
        /// The cast truncates toward zero. The current heights of 60, 44 and 30 convert exactly.
        /// </summary>
        public static int LargeRowHeightInt{ get {return (int)LargeRowHeightDouble;}}
        public static int MediumRowHeightInt{ get {return (int)MediumRowHeightDouble;}}
        public static int SmallRowHeightInt{ get {return (int)SmallRowHeightDouble;}}


    }

    public static class Thicknesses
    {
        /// <summary>
        /// Each read builds a new Thickness. IosStatusBar leaves 20 units of top padding only.
        /// </summary>
        public static Thickness Empty {get {return new Thickness(0,0,0,0);}}
        public static Thickness IosStatusBar {get {return new Thickness(0,20,0,0);}}
    }
}
