/*
 * Builds the payment section of a check for NewCheckForm: the rounded total of the form's wares,
 * an editable cash amount, an editable card amount and a warning. CheckPayDict holds the current
 * amounts under ГОТІВКА and КАРТКА. The TextChanged handlers update it as the user types, and the
 * swap icon exchanges the two amounts. After each change SetHeaderVisible compares their sum with
 * the total and tells the page whether to show its header button. The constructor only stores the
 * page, so SetView must run before any handler or SetHeaderVisible, because SetView creates the
 * dictionary, the fields and the label.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using System.Globalization;

namespace IxleTia.Views.POSTerminal
{
	// Контент оплат в чеку 
	public class PayTypeView : ContentView
	{
		public Dictionary<string, double> CheckPayDict;
		private Forms.NewCheckForm PageForm;
		private Entry totalField;
		private Entry cashField;
		private Entry cardField;
		/// <summary>
		/// SetView adds to this value without resetting it; only Dispose sets it back to 0.
		/// </summary>
		private double totalSum;
		private Label warningLabel;

		public PayTypeView(Forms.NewCheckForm page)
		{
			PageForm = page;
			this.HorizontalOptions = LayoutOptions.FillAndExpand;
		}

		// Формуємо UI
		public void SetView()
		{
			// Розрахунок загальної суми чеку
			if (PageForm.WaresList != null) foreach (var item in PageForm.WaresList)
				{
					// Each cost is rounded to two places before it is added, so 1.234 and 1.234
					// give 1.23 + 1.23 = 2.46, not 2.47.
					totalSum += Math.Round(item._COST, 2);
				}

			// The split starts with the whole total in cash, which matches the initial cash text
			// and the empty card field.
			CheckPayDict = new Dictionary<string, double>();
			CheckPayDict.Add("ГОТІВКА", totalSum);
			CheckPayDict.Add("КАРТКА", 0);

			#region totalField

			var totalLabel = new Label {
				VerticalOptions = LayoutOptions.Center,
				TextColor = Color.FromRgba(0, 0, 0, 255),
				FontSize = 14,
				LineBreakMode = LineBreakMode.TailTruncation,
				Text = "Всього до сплати",
				WidthRequest = 120,
				HorizontalOptions = LayoutOptions.StartAndExpand
			};

			totalField = new Entry {
				HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.Center,
				TextColor = Color.FromRgba (0, 122, 255, 255),
				HeightRequest = 40,
				HorizontalTextAlignment = TextAlignment.End,
				Placeholder = "0.00",
				WidthRequest = 150,
				Text = totalSum.ToString ("F2", CultureInfo.InvariantCulture),
				Keyboard = Keyboard.Numeric,
				IsEnabled = false
			};

			StackLayout totalStack = new StackLayout {
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Spacing = 15,
				Padding = new Thickness(0, 5),
				Children = {
					totalLabel,
					totalField
				}
			};

			#endregion

			#region cashField

			var cashLabel = new Label {
				VerticalOptions = LayoutOptions.Center,
				TextColor = Color.FromRgba(0, 0, 0, 255),
				FontSize = 14,
				LineBreakMode = LineBreakMode.TailTruncation,
				Text = "Готівка",
				WidthRequest = 120,
				HorizontalOptions = LayoutOptions.StartAndExpand
			};

			cashField = new Entry {
				HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.Center,
				TextColor = Color.FromRgba (0, 122, 255, 255),
				HeightRequest = 40,
				HorizontalTextAlignment = TextAlignment.End,
				Placeholder = "0.00",
				WidthRequest = 150,
				Text = totalSum.ToString ("F2", CultureInfo.InvariantCulture),
				Keyboard = Keyboard.Numeric
			};
			// The handler is attached after Text is set, so the initial value does not trigger it.
			// The SetHeaderVisible call at the end of SetView sets the initial state instead.
			cashField.TextChanged += cashFieldTextChanged;

			StackLayout cashStack = new StackLayout {
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Spacing = 15,
				Padding = new Thickness(0, 5),
				Children = {
					cashLabel,
					cashField
				}
			};

			#endregion

			#region cardField

			var cardLabel = new Label {
				VerticalOptions = LayoutOptions.Center,
				TextColor = Color.FromRgba(0, 0, 0, 255),
				FontSize = 14,
				LineBreakMode = LineBreakMode.TailTruncation,
				Text = "Картка",
				WidthRequest = 120,
				HorizontalOptions = LayoutOptions.StartAndExpand
			};

			cardField = new Entry {
				HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.Center,
				TextColor = Color.FromRgba (0, 122, 255, 255),
				HeightRequest = 40,
				HorizontalTextAlignment = TextAlignment.End,
				Placeholder = "0.00",
				WidthRequest = 150,
				Text = "",
				Keyboard = Keyboard.Numeric
			};
			cardField.TextChanged += cardFieldTextChanged;

			StackLayout cardStack = new StackLayout {
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Spacing = 15,
				Padding = new Thickness(0, 5),
				Children = {
					cardLabel,
					cardField
				}
			};

			#endregion

			#region Divider

			var IMG_Divider = new Image {
				WidthRequest = 50, 
				HeightRequest = 50, 
				HorizontalOptions = LayoutOptions.EndAndExpand,
				Source = ImageSource.FromResource("IxleTia.Images.updown.png"),
				GestureRecognizers =
				{
					new TapGestureRecognizer () {
						// Exchanges the two amounts: it parses both fields, swaps the dictionary
						// entries and writes each field's value into the other. Setting Text
						// raises TextChanged, so the regular handlers store the values again.
						Command = new Command ((o) => {
							#region parsing
							double cardEntry = 0;
							// Parsing tries uk-UA first, where a comma is the decimal separator,
							// then en-US for input with a dot. If both fail the value stays 0, as
							// it does for an empty field.
							if (!double.TryParse (cardField.Text, NumberStyles.Any, new CultureInfo ("uk-UA"), out cardEntry)) {
								double.TryParse (cardField.Text, NumberStyles.Any, new CultureInfo ("en-US"), out cardEntry);
							}

							double cashEntry = 0;
							if (!double.TryParse (cashField.Text, NumberStyles.Any, new CultureInfo ("uk-UA"), out cashEntry)) {
								double.TryParse (cashField.Text, NumberStyles.Any, new CultureInfo ("en-US"), out cashEntry);
							}
							#endregion

							CheckPayDict["ГОТІВКА"] = cardEntry;
							CheckPayDict["КАРТКА"] = cashEntry;

							string cash = cardEntry.ToString("F2", CultureInfo.InvariantCulture);
							string card = cashEntry.ToString("F2", CultureInfo.InvariantCulture);
							cardField.Text = card;
							cashField.Text = cash;
						})
					}
				}
			};

			var dividerView = new ContentView{
				Padding = new Thickness(70, 0),
				Content = IMG_Divider
			};

			#endregion

			#region warningLabel

			warningLabel = new Label {
				Text = "Увага! Сума за типами оплат не збігається з сумою до сплати.",
				TextColor = Color.Red,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				HorizontalTextAlignment = TextAlignment.Center,
				FontSize = 12
			};

			#endregion

			StackLayout mainStack = new StackLayout {
				VerticalOptions = LayoutOptions.FillAndExpand,
				Padding = new Thickness(10),
				Children = {
					totalStack,
					Helpers.MyHelpers.GetLine (1),
					cashStack,
					dividerView,
					cardStack,
					warningLabel
			    }
			};

			this.Content = mainStack;

			SetHeaderVisible();
		}

		// Слідкуємо за введеннями в поля змін оплат,
		// якщо суми співпадають з загальною сумою чеку,
		// дозволяємо оплачуватися, в протилежних випадках попереджаємо користувача, що суми не співпадають.

		void cardFieldTextChanged(object sender, TextChangedEventArgs e)
		{
			double cardEntry = 0;
			if (!double.TryParse(e.NewTextValue, NumberStyles.Any, new CultureInfo("uk-UA"), out cardEntry)) {
				double.TryParse(e.NewTextValue, NumberStyles.Any, new CultureInfo("en-US"), out cardEntry);
			}

			// The parsed value is printed in the current culture and split on either separator to
			// count decimals. More than two undoes the edit: 12.345 splits into 12 and 345 and is
			// reverted, while 12.34 is kept.
			string[] split = cardEntry.ToString().Split(new Char[] {'.', ','});
			if (split.Length > 1 && split[1].Length > 2)
			{
				double oldEntry = 0;
				if (!double.TryParse(e.OldTextValue, NumberStyles.Any, new CultureInfo("uk-UA"), out oldEntry)) {
					double.TryParse(e.OldTextValue, NumberStyles.Any, new CultureInfo("en-US"), out oldEntry);
				}

				// Restoring the old text raises TextChanged again, and the dictionary gets the old
				// value so it stays in step with the field.
				cardField.Text = e.OldTextValue;
				CheckPayDict["КАРТКА"] = oldEntry;
			}
			else
			{
				CheckPayDict["КАРТКА"] = cardEntry;
			}

			SetHeaderVisible();
		}

		void cashFieldTextChanged(object sender, TextChangedEventArgs e)
		{
			double cashEntry = 0;
			if (!double.TryParse(e.NewTextValue, NumberStyles.Any, new CultureInfo("uk-UA"), out cashEntry)) {
				double.TryParse(e.NewTextValue, NumberStyles.Any, new CultureInfo("en-US"), out cashEntry);
			}

			// Applies the card handler's two-decimal rule to the cash amount under ГОТІВКА.
			string[] split = cashEntry.ToString().Split(new Char[] {'.', ','});
			if (split.Length > 1 && split[1].Length > 2)
			{
				double oldEntry = 0;
				if (!double.TryParse(e.OldTextValue, NumberStyles.Any, new CultureInfo("uk-UA"), out oldEntry)) {
					double.TryParse(e.OldTextValue, NumberStyles.Any, new CultureInfo("en-US"), out oldEntry);
				}

				cashField.Text = e.OldTextValue;
				CheckPayDict["ГОТІВКА"] = oldEntry;
			}
			else
			{
				CheckPayDict["ГОТІВКА"] = cashEntry;
			}

			SetHeaderVisible();
		}

		public void SetHeaderVisible()
		{
			var visible = true;
			// The amounts match when their sum is within 0.001 of the total. With a total of
			// 100.00, cash 60 and card 40 hide the warning and show the header button, while cash
			// 60 and card 30 are off by -10 and do the reverse.
			if (CheckPayDict["КАРТКА"] + CheckPayDict["ГОТІВКА"] - totalSum < -0.001 || CheckPayDict["КАРТКА"] + CheckPayDict["ГОТІВКА"] - totalSum > 0.001)
			{
				visible = false;
			}

			warningLabel.IsVisible = !visible;
			PageForm.SetHeaderButtonVisible(visible);
		}

		public void Dispose()
		{
			// Zeroes the total because SetView adds to it, and unhooks both handlers so later text
			// changes leave the dictionary alone.
			totalSum = 0;
			if (cardField != null) cardField.TextChanged -= cardFieldTextChanged;
			if (cashField != null) cashField.TextChanged -= cashFieldTextChanged;
			this.Content = null;
		}
	}
}
