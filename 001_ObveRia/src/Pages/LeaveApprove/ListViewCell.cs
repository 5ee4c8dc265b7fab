/*
 * Builds one Xamarin.Forms list row as a fixed layout. On the left, a "Date" caption sits above a
 * rounded, bordered box showing a weekday and a day number. On the right, a leave-name label sits
 * beside an edit icon. All texts, colours and sizes are literals set in the constructor.
 */
using Xamarin.Forms;
namespace ObveRia.Pages.LeaveApprove
{
    public class ListViewCell : ViewCell
    {
        public ListViewCell()
        {
            // Outer horizontal row holding the date column and the name group; Thickness takes
            // left, top, right, bottom, so the padding is 17 on the left, 13 on the right and 10
            // above and below.
            var wrapper = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(17, 10, 13, 10),
                Children =
                    {
                        new StackLayout {
                            // Start keeps the date column at its natural width, so the
                            // CenterAndExpand group after it takes the rest of the row's width.
                            Orientation = StackOrientation.Vertical,
                            HorizontalOptions = LayoutOptions.Start,
							VerticalOptions = LayoutOptions.CenterAndExpand,
							Children = {
                                new Label {
                                    // Caption stacked above the 58 by 63 framed box, whose zero
                                    // padding lets the inner labels fill it.
                                    VerticalOptions = LayoutOptions.CenterAndExpand,
									HorizontalOptions = LayoutOptions.CenterAndExpand,
                                    Text = "Date",
									FontSize = 15d,
									TextColor = Color.FromHex("#656565")
                                },
                                new Frame
                                {
									VerticalOptions = LayoutOptions.CenterAndExpand,
									HorizontalOptions = LayoutOptions.CenterAndExpand,
									BorderColor = Color.FromHex("#656565"),
									CornerRadius = 11f,
									Padding = 0,
									HasShadow = false,
									WidthRequest = 58,
                                    HeightRequest =63,
									Content = new StackLayout
									 {
										 Orientation = StackOrientation.Vertical,
										VerticalOptions = LayoutOptions.Center,
										Children =
										{
											new Label() { Text = "Sat" ,FontSize=15,HorizontalOptions=LayoutOptions.Center,TextColor =Color.FromHex("#656565")},
											new Label() { Text = "04"  ,FontSize=18,HorizontalOptions=LayoutOptions.Center,TextColor=Color.FromHex("#272727"),FontAttributes=FontAttributes.Bold},
										}
									}
                                }
                            }
                        },
                        new StackLayout{
							Orientation=StackOrientation.Horizontal,
							VerticalOptions = LayoutOptions.CenterAndExpand,
							HorizontalOptions = LayoutOptions.CenterAndExpand,
							Children =
							{
								new Label{Text = "Select Leave Name" ,TextColor=Color.FromHex("#656565"),HorizontalOptions=LayoutOptions.StartAndExpand,FontSize=15},
								new Image{ Source="LeaveEdit.png",HeightRequest=16, WidthRequest = 21,VerticalOptions=LayoutOptions.CenterAndExpand,HorizontalOptions=LayoutOptions.EndAndExpand}
							}
						}
                    }
            };

            // ViewCell displays whatever View holds, so the row shows only after this assignment.
            View = wrapper;
        }
    }
}
