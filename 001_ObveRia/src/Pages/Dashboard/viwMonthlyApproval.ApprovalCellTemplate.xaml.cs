/*
 * Builds, in code, a list cell for monthly approvals: a circular gauge whose coloured segments
 * split a total into approved, rejected and pending parts, a count label centred over it, and a
 * row of three tappable status columns. LoadDataTemplate builds the cell. It calls
 * CreateRangeIndicator for the two upper gauge segments and CreateStatusColumn once per status. At
 * the end it calls RegisterName so the gauge and the three count labels can be looked up in the
 * cell's own name scope. Numbers and texts are bound to the cell's binding context, while
 * background and text colours follow dynamic resources.
 */
using ObveRia.Helpers;
using Telerik.XamarinForms.DataVisualization.Gauges;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace ObveRia.Pages.Dashboard
{
    public partial class viwMonthlyApproval : ContentView
    {
        private sealed partial class ApprovalCellTemplate
        {
            /// <summary>
            /// Returns a new cell on each call, so every row gets its own controls and its own name
            /// scope.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var cell = new ViewCell();
                var nameScope = new NameScope();
                // Attaching the scope to the cell keeps the names registered below per cell, so
                // rows do not collide.
                NameScope.SetNameScope(cell, nameScope);

                var cellLayout = new StackLayout();
                cellLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");

                var gaugeOuterLayout = new StackLayout { Padding = new Thickness(0, 5) };
                var gaugeInnerLayout = new StackLayout { Padding = new Thickness(7, 7) };
                // Both the gauge and the count label are added to this grid without row or column
                // settings, so they share one cell and the label sits over the gauge.
                var gaugeGrid = new Grid { Padding = new Thickness(-20) };

                // A 360 degree sweep starting at 90 degrees draws a full ring.
                var telCircle = new RadRadialGauge
                {
                    HeightRequest = 230,
                    StartAngle = 90,
                    SweepAngle = 360,
                    WidthRequest = 230
                };

                var axis = new GaugeLinearAxis();
                // The axis runs from 0 to Total, so each indicator value below is drawn as its
                // share of Total.
                axis.SetBinding(GaugeAxisBase.MaximumProperty, "Total");
                axis.SetValue(GaugeAxisBase.MinimumProperty, 0d);
                axis.SetValue(GaugeAxisBase.ShowLabelsProperty, false);
                axis.SetValue(GaugeAxisBase.StrokeThicknessProperty, 0d);
                telCircle.SetValue(RadGaugeBase.AxisProperty, axis);

                var ranges = new GaugeRangesDefinition
                {
                    EndThickness = 0,
                    StartThickness = 0,
                    Offset = 0
                };
                // The grey range spans 0 to Total and forms the ring's background, so the empty
                // part of the ring shows as grey.
                var backgroundRange = new GaugeRange();
                backgroundRange.SetValue(GaugeRange.ColorProperty, Color.FromHex("#ECECEC"));
                backgroundRange.SetValue(GaugeRangeBase.FromProperty, 0d);
                backgroundRange.SetBinding(GaugeRangeBase.ToProperty, "Total");
                ranges.Ranges.Add(backgroundRange);
                telCircle.SetValue(RadGaugeBase.RangesProperty, ranges);

                // Green bar from 0 to Approved, matching the Approved column's bar colour below.
                var approvedIndicator = new GaugeBarIndicator();
                approvedIndicator.SetValue(GaugeBarIndicator.EndCapProperty, GaugeBarIndicatorCap.Flat);
                approvedIndicator.SetValue(GaugeIndicatorBase.FillProperty, Color.FromHex("#16C38E"));
                approvedIndicator.SetValue(GaugeBarIndicator.StartCapProperty, GaugeBarIndicatorCap.Flat);
                approvedIndicator.SetValue(GaugeIndicatorBase.OffsetProperty, 0d);
                approvedIndicator.SetBinding(GaugeSingleValueIndicatorBase.ValueProperty, "Approved");
                telCircle.Indicators.Add(approvedIndicator);

                // The two range bars continue the ring. For example, with Approved 5, AppRej 8 and
                // Total 10, green covers 0 to 5, the Rejected colour covers 5 to 8 and the Pending
                // colour covers 8 to 10.
                telCircle.Indicators.Add(CreateRangeIndicator(Color.FromHex("#FF3A7C"), "Approved", "AppRej"));
                telCircle.Indicators.Add(CreateRangeIndicator(Color.FromHex("#FFBD71"), "AppRej", "Total"));
                gaugeGrid.Children.Add(telCircle);

                var countLabel = new Label
                {
                    FontAttributes = FontAttributes.Bold,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };
                countLabel.SetBinding(Label.FontSizeProperty, "Data_Count_lbl_font_size");
                countLabel.SetBinding(Label.TextProperty, "Data_Count_lbl");
                countLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
                gaugeGrid.Children.Add(countLabel);

                gaugeInnerLayout.Children.Add(gaugeGrid);
                gaugeOuterLayout.Children.Add(gaugeInnerLayout);
                cellLayout.Children.Add(gaugeOuterLayout);

                var statusLayout = new StackLayout
                {
                    Padding = new Thickness(7, 10, 7, 0),
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.StartAndExpand
                };

                // Each column hands back its count label through an out parameter so that label
                // can be registered by name after the row is built.
                Label lblApproved;
                statusLayout.Children.Add(CreateStatusColumn("Approved", "Approved", Color.FromHex("#16C38E"), root.AttlblApproved_TapEvent, out lblApproved));
                Label lblPending;
                statusLayout.Children.Add(CreateStatusColumn("Pending", "Pending", Color.FromHex("#FFBD71"), root.AttlblPending_TapEvent, out lblPending));
                Label lblReject;
                statusLayout.Children.Add(CreateStatusColumn("Rejected", "Rejected", Color.FromHex("#FF3A7C"), root.AttlblReject_TapEvent, out lblReject));
                cellLayout.Children.Add(statusLayout);

                // Registration happens after all controls exist, because the status labels are
                // only assigned inside CreateStatusColumn.
                RegisterName(nameScope, "telCircle", telCircle);
                RegisterName(nameScope, "lblApproved", lblApproved);
                RegisterName(nameScope, "lblPending", lblPending);
                RegisterName(nameScope, "lblReject", lblReject);

                cell.View = cellLayout;
                return cell;
            }

            /// <summary>
            /// Draws a flat-capped bar between two bound values, fromPath and toPath, with the
            /// given fill colour.
            /// </summary>
            private static GaugeRangeBarIndicator CreateRangeIndicator(Color fill, string fromPath, string toPath)
            {
                var indicator = new GaugeRangeBarIndicator();
                indicator.SetValue(GaugeIndicatorBase.FillProperty, fill);
                indicator.SetValue(GaugeRangeBarIndicator.FromCapProperty, GaugeBarIndicatorCap.Flat);
                indicator.SetValue(GaugeRangeBarIndicator.ToCapProperty, GaugeBarIndicatorCap.Flat);
                indicator.SetValue(GaugeIndicatorBase.OffsetProperty, 0d);
                indicator.SetBinding(GaugeRangeBarIndicator.FromProperty, fromPath);
                indicator.SetBinding(GaugeRangeBarIndicator.ToProperty, toPath);
                return indicator;
            }

            /// <summary>
            /// Builds one 110-wide status column: a bold bound count, a translated caption and a
            /// small coloured bar. A tap anywhere on the column raises the given handler.
            /// </summary>
            private static StackLayout CreateStatusColumn(string countPath, string captionKey, Color barColor, System.EventHandler tapped, out Label countLabel)
            {
                var column = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    WidthRequest = 110
                };

                var tapGestureRecognizer = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
                // Binding the parameter to "." passes the cell's whole binding context, not a
                // single property.
                tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                tapGestureRecognizer.Tapped += tapped;
                column.GestureRecognizers.Add(tapGestureRecognizer);

                // The negative bottom margin pulls the caption up toward the count.
                countLabel = new Label
                {
                    Margin = new Thickness(0, 0, 0, -10),
                    FontAttributes = FontAttributes.Bold,
                    FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                    HorizontalOptions = LayoutOptions.Center
                };
                countLabel.SetBinding(Label.TextProperty, countPath);
                countLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
                column.Children.Add(countLabel);

                var captionLabel = new Label
                {
                    Margin = new Thickness(0, 0, 0, -3),
                    FontSize = 14,
                    HorizontalTextAlignment = TextAlignment.Center,
                    Text = (string)((Xamarin.Forms.Xaml.IMarkupExtension)new TranslateExtension { Text = captionKey }).ProvideValue(null)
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
            /// Registers the element under the name and, if StyleId is still null, also uses the
            /// name as its StyleId. A StyleId that is already set is kept.
            /// </summary>
            private static void RegisterName(INameScope nameScope, string name, Element element)
            {
                nameScope.RegisterName(name, element);
                if (element.StyleId == null)
                {
                    element.StyleId = name;
                }
            }
        }
    }
}
