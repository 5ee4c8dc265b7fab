/*
 * Builds a Xamarin.Forms ViewCell in code that shows monthly approval figures from its binding
 * context. A full-circle Telerik gauge is split into three arcs: approved runs from 0 to Approved,
 * rejected from Approved to AppRej, and pending from AppRej to Total. A bound count label sits in
 * the gauge's centre. Below the gauge, three tappable columns show the Approved, Pending and
 * Rejected counts. CreateApprovalCell puts these together using CreateCountLabel and
 * CreateCountColumn, and each column's tap handler opens a details page for one status.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ObveRia.Helpers;
using ObveRia.Statics;
using Mapsui;
using Mapsui.Geometries;
using ObveRia.ViewModels.Dashboard;
using Telerik.XamarinForms.Chart;
using Telerik.XamarinForms.Common;
using Telerik.XamarinForms.Primitives;
using Telerik.XamarinForms.DataVisualization.Gauges;

namespace ObveRia.Pages.Dashboard
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class viwMonthlyApproval : ContentView
	{
		public viwMonthlyApproval ()
		{
			InitializeComponent ();
		}

        private ViewCell CreateApprovalCell()
        {
            // The axis maximum is bound to Total, so one full turn of the ring equals Total. The
            // minimum is fixed at 0 and the labels and stroke are hidden, so only the coloured
            // arcs show.
            var telAxis = new GaugeLinearAxis { Minimum = 0, ShowLabels = false, StrokeThickness = 0 };
            telAxis.SetBinding(GaugeAxisBase.MaximumProperty, "Total");

            // This grey range spans 0 to Total and acts as the track behind the three indicators.
            var telTotal = new GaugeRange { Color = Color.FromHex("#ECECEC"), From = 0 };
            telTotal.SetBinding(GaugeRangeBase.ToProperty, "Total");
            var ranges = new GaugeRangesDefinition { EndThickness = 0, StartThickness = 0, Offset = 0 };
            ranges.Ranges.Add(telTotal);

            var telApprove = new GaugeBarIndicator
            {
                EndCap = GaugeBarIndicatorCap.Flat,
                Fill = Color.FromHex("#16C38E"),
                StartCap = GaugeBarIndicatorCap.Flat,
                Offset = 0
            };
            telApprove.SetBinding(GaugeSingleValueIndicatorBase.ValueProperty, "Approved");

            var telRejected = new GaugeRangeBarIndicator
            {
                Fill = Color.FromHex("#FF3A7C"),
                FromCap = GaugeBarIndicatorCap.Flat,
                ToCap = GaugeBarIndicatorCap.Flat,
                Offset = 0
            };
            // Rejected starts where approved ends and stops at AppRej, so AppRej is a running
            // total of approved plus rejected. For example, with Total 10, Approved 4 and AppRej
            // 6, the arcs are green 0–4, red 4–6 and orange 6–10. The arcs only line up end to end
            // when Approved ≤ AppRej ≤ Total.
            telRejected.SetBinding(GaugeRangeBarIndicator.FromProperty, "Approved");
            telRejected.SetBinding(GaugeRangeBarIndicator.ToProperty, "AppRej");

            var telPending = new GaugeRangeBarIndicator
            {
                Fill = Color.FromHex("#FFBD71"),
                FromCap = GaugeBarIndicatorCap.Flat,
                ToCap = GaugeBarIndicatorCap.Flat,
                Offset = 0
            };
            telPending.SetBinding(GaugeRangeBarIndicator.FromProperty, "AppRej");
            telPending.SetBinding(GaugeRangeBarIndicator.ToProperty, "Total");

            // A 360-degree sweep starting at 90 degrees draws a closed ring, and the fixed 230×230
            // size keeps it round.
            var telCircle = new RadRadialGauge
            {
                HeightRequest = 230,
                StartAngle = 90,
                SweepAngle = 360,
                WidthRequest = 230,
                Axis = telAxis,
                Ranges = ranges
            };
            telCircle.Indicators.Add(telApprove);
            telCircle.Indicators.Add(telRejected);
            telCircle.Indicators.Add(telPending);

            var countLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            // Font size and text come from the binding context, while the colour comes from a
            // dynamic theme resource so it follows resource changes.
            countLabel.SetBinding(Label.FontSizeProperty, "Data_Count_lbl_font_size");
            countLabel.SetBinding(Label.TextProperty, "Data_Count_lbl");
            countLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");

            // Both children go into the grid's single cell, so the label is laid over the gauge's
            // centre. The negative padding lets the gauge reach into the surrounding padding.
            var gaugeGrid = new Grid { Padding = new Thickness(-20) };
            gaugeGrid.Children.Add(telCircle);
            gaugeGrid.Children.Add(countLabel);

            var gaugeInner = new StackLayout { Padding = new Thickness(7, 7) };
            gaugeInner.Children.Add(gaugeGrid);
            var gaugeOuter = new StackLayout { Padding = new Thickness(0, 5) };
            gaugeOuter.Children.Add(gaugeInner);

            // These labels bind to Approved, Pending and Rejected, while the gauge arcs use
            // Approved, AppRej and Total.
            var lblApproved = CreateCountLabel("Approved");
            lblApproved.HorizontalOptions = LayoutOptions.Center;
            var lblPending = CreateCountLabel("Pending");
            lblPending.HorizontalTextAlignment = TextAlignment.Center;
            var lblReject = CreateCountLabel("Rejected");
            lblReject.HorizontalTextAlignment = TextAlignment.Center;

            var counts = new StackLayout
            {
                Padding = new Thickness(7, 10, 7, 0),
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            // Each column's bar colour matches the fill of the gauge arc for the same status.
            counts.Children.Add(CreateCountColumn(lblApproved, "Approved", Color.FromHex("#16C38E"), OvertimelblApproved_TapEvent));
            counts.Children.Add(CreateCountColumn(lblPending, "Pending", Color.FromHex("#FFBD71"), OvertimelblPending_TapEvent));
            counts.Children.Add(CreateCountColumn(lblReject, "Rejected", Color.FromHex("#FF3A7C"), OvertimelblReject_TapEvent));

            var root = new StackLayout();
            root.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");
            root.Children.Add(gaugeOuter);
            root.Children.Add(counts);

            // The root layout is wrapped in a ViewCell, so the result can serve as a cell's view.
            return new ViewCell { View = root };
        }

        /// <summary>
        /// Returns a bold, medium-size label whose text is bound to countPath. The bottom margin of
        /// -10 pulls the caption below it closer.
        /// </summary>
        private Label CreateCountLabel(string countPath)
        {
            var label = new Label
            {
                Margin = new Thickness(0, 0, 0, -10),
                FontAttributes = FontAttributes.Bold,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
            };
            label.SetBinding(Label.TextProperty, countPath);
            label.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
            return label;
        }

        /// <summary>
        /// Stacks the count label, a translated caption and a 45×5 coloured bar in a 110-wide
        /// column. The tap gesture is attached to the column, so tapping anywhere in it fires the
        /// handler.
        /// </summary>
        private StackLayout CreateCountColumn(Label countLabel, string caption, Color barColor, EventHandler tapped)
        {
            var column = new StackLayout { Orientation = StackOrientation.Vertical, WidthRequest = 110 };

            var tap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            // The "." path binds the command parameter to the whole binding context.
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            tap.Tapped += tapped;
            column.GestureRecognizers.Add(tap);

            column.Children.Add(countLabel);

            var captionLabel = new Label
            {
                Margin = new Thickness(0, 0, 0, -3),
                FontSize = 14,
                HorizontalTextAlignment = TextAlignment.Center,
                Text = (string)((IMarkupExtension)new TranslateExtension { Text = caption }).ProvideValue(null)
            };
            captionLabel.SetDynamicResource(Label.TextColorProperty, "SecondaryTextColor");
            column.Children.Add(captionLabel);

            column.Children.Add(new Frame
            {
                Padding = new Thickness(0),
                BackgroundColor = barColor,
                CornerRadius = 2.5f,
                HasShadow = false,
                HeightRequest = 5,
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = 45
            });

            return column;
        }

        /// <summary>
        /// The sender is the column that owns the gesture. Navigation happens only when the
        /// ToString of its binding context differs from the literal type name. The push is queued
        /// on the main thread with the status "Approved".
        /// </summary>
        private void OvertimelblApproved_TapEvent(object s, EventArgs e)
        {
            var label = s as View;
            if (label.BindingContext.ToString() != "TeleriK.XamarinForms.DataVisualization.Gauges.GaugePointer") {
                Device.BeginInvokeOnMainThread(async () => {
                    await Navigation.PushAsync(new viwMonthlyApprovalDetails("Approved"));
                      
                });
            }
          
        }

        /// <summary>
        /// Same check as the approved handler, but it opens the details page with "Pending".
        /// </summary>
        private void OvertimelblPending_TapEvent(object s, EventArgs e)
        {
            var label = s as View;
            if (label.BindingContext.ToString() != "TeleriK.XamarinForms.DataVisualization.Gauges.GaugePointer") {
                Device.BeginInvokeOnMainThread(async () => {
                    await Navigation.PushAsync(new viwMonthlyApprovalDetails("Pending"));
                });
            }
        }
        /// <summary>
        /// Same check, but it passes "Reject", which differs from the "Rejected" caption and
        /// binding path.
        /// </summary>
        private void OvertimelblReject_TapEvent(object s, EventArgs e)
        {
            var label = s as View;
            if (label.BindingContext.ToString() != "TeleriK.XamarinForms.DataVisualization.Gauges.GaugePointer") {
                Device.BeginInvokeOnMainThread(async () => {
                    await Navigation.PushAsync(new viwMonthlyApprovalDetails("Reject"));
                });
            }
        }
	}
}
