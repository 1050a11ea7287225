using System;
using Xamarin.Forms;

namespace IxleTia.Components
{
	/// <summary>
	/// A search field: an entry with an info image before it and a busy indicator after it. When the
	/// user changes the text, TextChanged is raised with the current text as the sender (empty text
	/// too, so the caller can clear its results) and the indicator runs until the caller sets
	/// Animate to false. Setting Text from code raises no TextChanged, so two fields that clear each
	/// other do not wipe what the user typed.
	/// </summary>
	public class Autocomplete : ContentView
	{
		public Entry Entry { get; private set; }
		public Image InfoImage { get; private set; }

		ActivityIndicator indicator;
		bool isSettingText;

		/// <summary>
		/// TextChanged is raised once the text has at least this many characters, or is empty.
		/// </summary>
		public int CountCharsStartAutocomplite { get; set; }

		public event EventHandler<TextChangedEventArgs> TextChanged;

		/// <summary>
		/// Raised with true when the entry gets the focus and with false when it loses it.
		/// </summary>
		public event EventHandler<bool> OnFocus;

		public Autocomplete ()
		{
			InfoImage = new Image {
				Aspect = Aspect.AspectFit,
				VerticalOptions = LayoutOptions.Center,
				HeightRequest = 25,
				WidthRequest = 25
			};

			Entry = new Entry {
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.Center
			};
			Entry.TextChanged += EntryTextChanged;
			Entry.Focused += EntryFocused;
			Entry.Unfocused += EntryUnfocused;

			indicator = new ActivityIndicator {
				VerticalOptions = LayoutOptions.Center,
				IsRunning = false,
				IsVisible = false
			};

			Content = new StackLayout {
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Spacing = 5,
				Children = {
					InfoImage,
					Entry,
					indicator
				}
			};
		}

		public string Text {
			get { return Entry.Text; }
			set {
				isSettingText = true;
				Entry.Text = value;
				isSettingText = false;
			}
		}

		/// <summary>
		/// Shows the busy indicator while true.
		/// </summary>
		public bool Animate {
			get { return indicator.IsRunning; }
			set {
				indicator.IsRunning = value;
				indicator.IsVisible = value;
			}
		}

		public new void Unfocus ()
		{
			Entry.Unfocus ();
		}

		void EntryTextChanged (object sender, TextChangedEventArgs e)
		{
			if (isSettingText)
				return;

			string text = e.NewTextValue;
			if (string.IsNullOrEmpty (text) || text.Length >= CountCharsStartAutocomplite) {
				Animate = true;
				TextChanged?.Invoke (text, e);
			}
		}

		void EntryFocused (object sender, FocusEventArgs e)
		{
			OnFocus?.Invoke (this, true);
		}

		void EntryUnfocused (object sender, FocusEventArgs e)
		{
			OnFocus?.Invoke (this, false);
		}

		/// <summary>
		/// Detaches the entry's handlers; the field raises no more events after this.
		/// </summary>
		public void Dispose ()
		{
			Entry.TextChanged -= EntryTextChanged;
			Entry.Focused -= EntryFocused;
			Entry.Unfocused -= EntryUnfocused;
		}
	}
}
