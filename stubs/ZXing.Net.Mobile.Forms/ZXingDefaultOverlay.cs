// Stand-in for ZXing.Net.Mobile.Forms.ZXingDefaultOverlay (package ZXing.Net.Mobile.Forms), the
// overlay drawn over the camera view: a top and a bottom text and a flash button.
using System;
using Xamarin.Forms;

namespace ZXing.Net.Mobile.Forms
{
	public class ZXingDefaultOverlay : Grid
	{
		public delegate void FlashButtonClickedDelegate (Button sender, EventArgs e);

		public event FlashButtonClickedDelegate FlashButtonClicked;

		public static readonly BindableProperty TopTextProperty =
			BindableProperty.Create (nameof (TopText), typeof (string), typeof (ZXingDefaultOverlay), string.Empty);

		public static readonly BindableProperty BottomTextProperty =
			BindableProperty.Create (nameof (BottomText), typeof (string), typeof (ZXingDefaultOverlay), string.Empty);

		public static readonly BindableProperty ShowFlashButtonProperty =
			BindableProperty.Create (nameof (ShowFlashButton), typeof (bool), typeof (ZXingDefaultOverlay), false);

		public string TopText {
			get { return (string)GetValue (TopTextProperty); }
			set { SetValue (TopTextProperty, value); }
		}

		public string BottomText {
			get { return (string)GetValue (BottomTextProperty); }
			set { SetValue (BottomTextProperty, value); }
		}

		public bool ShowFlashButton {
			get { return (bool)GetValue (ShowFlashButtonProperty); }
			set { SetValue (ShowFlashButtonProperty, value); }
		}

		/// <summary>
		/// As the package's overlay does, the labels and the button bind to the properties above, so
		/// the page sets the overlay as its own binding context.
		/// </summary>
		public ZXingDefaultOverlay ()
		{
			var topText = new Label { HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Start };
			topText.SetBinding (Label.TextProperty, nameof (TopText));

			var flash = new Button { Text = "Flash", HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.Start };
			flash.SetBinding (IsVisibleProperty, nameof (ShowFlashButton));
			flash.Clicked += (sender, e) => FlashButtonClicked?.Invoke (flash, e);

			var bottomText = new Label { HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.End };
			bottomText.SetBinding (Label.TextProperty, nameof (BottomText));

			Children.Add (topText);
			Children.Add (flash);
			Children.Add (bottomText);
		}
	}
}
