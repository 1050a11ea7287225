using System;
using System.Globalization;
using Xamarin.Forms;

namespace IxleTia.Components
{
	/// <summary>
	/// A number field with - and + buttons that step the value by one within MinValue..MaxValue.
	/// ValueChanged is raised on every assignment of Value, also when the value stays the same: the
	/// caller takes the value only from this event.
	/// </summary>
	public class UpDown : ContentView
	{
		public Entry entryValue;

		Button buttonMinus;
		Button buttonPlus;
		double _value;

		public double MinValue { get; set; }
		public double MaxValue { get; set; } = double.MaxValue;

		public event EventHandler<double> ValueChanged;

		public UpDown ()
		{
			buttonMinus = new Button { Text = "-", WidthRequest = 40 };
			buttonMinus.Clicked += (sender, e) => Value = Math.Max (MinValue, Value - 1);

			entryValue = new Entry {
				Keyboard = Keyboard.Numeric,
				HorizontalTextAlignment = TextAlignment.Center,
				WidthRequest = 60
			};
			entryValue.TextChanged += EntryValueTextChanged;

			buttonPlus = new Button { Text = "+", WidthRequest = 40 };
			buttonPlus.Clicked += (sender, e) => Value = Math.Min (MaxValue, Value + 1);

			Content = new StackLayout {
				Orientation = StackOrientation.Horizontal,
				Spacing = 5,
				Children = {
					buttonMinus,
					entryValue,
					buttonPlus
				}
			};
		}

		public double Value {
			get { return _value; }
			set {
				_value = value;
				entryValue.Text = value.ToString (CultureInfo.InvariantCulture);
				ValueChanged?.Invoke (this, value);
			}
		}

		/// <summary>
		/// A typed number becomes the value, kept within MinValue..MaxValue; text that is no number
		/// leaves the value as it is.
		/// </summary>
		void EntryValueTextChanged (object sender, TextChangedEventArgs e)
		{
			double typed;
			if (double.TryParse (e.NewTextValue, NumberStyles.Float, CultureInfo.InvariantCulture, out typed)) {
				double kept = Math.Min (MaxValue, Math.Max (MinValue, typed));
				if (kept != typed || kept != _value)
					Value = kept;
			}
		}
	}
}
