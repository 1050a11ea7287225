/*
 * Provides a page for creating or editing one nomenclature item held in a ROW. Each Entry starts
 * with a value from that ROW, and its TextChanged handler writes the edit straight back into the
 * same object. After every keystroke, SetHeaderVisible checks whether code, name and a positive
 * price are present and shows or hides the header button to match. HeaderButtonClick saves through
 * _EnvrService, with AddWares for a new item after a duplicate-code check or UpdWares for an
 * existing one. The delete icon calls DelWares after a confirmation. After a successful call,
 * OnBackButtonPressed unsubscribes every handler and leaves the page.
 */
using IxleTia.Views;
using Xamarin.Forms;
using static Core.Events;
using Logic;
using Logic.POSTerminal;
using Language;
using Core;
using IxleTia.Helpers;

namespace IxleTia.Forms.POSTerminal
{
	public class NomenclatureEditForm : BaseContentPage
	{
		/// <summary>
		/// The item being edited. It is public and is changed in place by the field handlers, so a
		/// ROW passed in by the caller shows the edits even before any save call succeeds.
		/// </summary>
		public ROW Wares;
		/// <summary>
		/// Set once in the constructor. It decides whether saving adds or updates, whether the
		/// delete icon is shown, and which page title is used.
		/// </summary>
		bool IsNewWares;

		/// <summary>
		/// Public, unlike the other fields, so code holding a reference to this page can reach the
		/// code Entry directly.
		/// </summary>
		public Entry codeField;
        Entry codeUKTZField;
		Entry nameField;
		Entry codeUnitField;
		Entry nameUnitField;
		Entry costField;
        Entry ratePdvField;
        Entry letterPdvField;
        Entry letterCollectionField;
        Entry rateCollectionField;

        /// <summary>
        /// When no row is given, an empty ROW is created, so Wares is non-null from here on and
        /// every handler can assign to it without a null check.
        /// </summary>
        public NomenclatureEditForm(ROW wares = null)
		{
            Wares = wares;
            IsNewWares = (Wares == null);
			if (Wares == null)
				Wares = new ROW();
   
			// The view must be built after Wares is settled, because every Entry reads its
			// starting text from Wares.
			SetView();
		}

		/// <summary>
		/// Builds ten label-and-Entry rows and subscribes one handler per Entry. It then arranges
		/// the rows, adds the scan and delete icons, sets the title and ends with a first
		/// SetHeaderVisible call. The rows appear on screen in a different order from the one they
		/// are created in: code, name, price, then UKTZED, unit, VAT and excise.
		/// </summary>
		public void SetView()
		{
			SetHeaderBackButton(true);
			Label label1 = new Label
			{
				VerticalOptions = LayoutOptions.Center,
				TextColor = Color.FromRgba(0, 0, 0, 255),
				FontSize = 14,
				LineBreakMode = LineBreakMode.WordWrap,
				Text = "Код",
				WidthRequest = 120,
				HorizontalOptions = LayoutOptions.StartAndExpand,
			};
			codeField = new Entry
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                TextColor = Color.FromRgba(0, 122, 255, 255),
                HeightRequest = 40,
                HorizontalTextAlignment = TextAlignment.End,
                Placeholder = "0",
                WidthRequest = 150,
				Text = Wares.CODE,
				Keyboard = Keyboard.Numeric,
            };
			// Each TextChanged subscription made in SetView has a matching removal in Dispose, so
			// any new field needs both.
			codeField.TextChanged += codeFieldTextChanged;
			StackLayout stackLayout1 = new StackLayout()
			{
				Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
				Spacing = 15,
				Padding = new Thickness(0,5),
                Children = {
					label1,
					codeField,
				}
			};
			Label label2 = new Label
			{
                VerticalOptions = LayoutOptions.Center,
				TextColor = Color.FromRgba(0, 0, 0, 255),
				FontSize = 14,
				LineBreakMode = LineBreakMode.WordWrap,
				Text = "Код по УКТЗЕД",
                WidthRequest = 120,
				HorizontalOptions = LayoutOptions.StartAndExpand,
			};
			codeUKTZField = new Entry
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.Center,
				TextColor = Color.FromRgba(0, 122, 255, 255),
				HeightRequest = 40,
				HorizontalTextAlignment = TextAlignment.End,
                Placeholder = "код по УКТЗЕД",
				WidthRequest = 150,
				Text = Wares !=null? Wares.UKTZED:"",
                Keyboard = Keyboard.Numeric,
			};
			codeUKTZField.TextChanged += codeUKTZFieldTextChanged;
			StackLayout stackLayout2 = new StackLayout()
			{
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Spacing = 15,
                Padding = new Thickness(0, 5),
				Children = {
					label2,
                    codeUKTZField,
				}
			};
			Label label3 = new Label
			{
                VerticalOptions = LayoutOptions.Center,
				TextColor = Color.FromRgba(0, 0, 0, 255),
				FontSize = 14,
				LineBreakMode = LineBreakMode.WordWrap,
				Text = "Найменування",
                WidthRequest = 120,
				HorizontalOptions = LayoutOptions.StartAndExpand,
			};
			nameField = new Entry
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.Center,
				TextColor = Color.FromRgba(0, 122, 255, 255),
				HeightRequest = 40,
				HorizontalTextAlignment = TextAlignment.End,
                Placeholder = "найменування",
                WidthRequest = 150,
				Text = Wares != null ? Wares.NAME : "",
			};
			nameField.TextChanged += nameFieldTextChanged;
			StackLayout stackLayout3 = new StackLayout()
			{
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Spacing = 15,
				Padding = new Thickness(0, 5),
                Children = {
					label3,
					nameField,
				}
			};
			// This row and the next one are labelled "Код" and "Найменування" like the item rows.
			// They are told apart only by the bold "Одиниця виміру" heading placed above them in
			// the layout.
			Label label4 = new Label
			{
                VerticalOptions = LayoutOptions.Center,
				TextColor = Color.FromRgba(0, 0, 0, 255),
				FontSize = 14,
				LineBreakMode = LineBreakMode.WordWrap,
				Text = "Код",
                WidthRequest = 120,
				HorizontalOptions = LayoutOptions.StartAndExpand,
			};
			codeUnitField = new Entry
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.Center,
				TextColor = Color.FromRgba(0, 122, 255, 255),
				HeightRequest = 40,
                HorizontalTextAlignment = TextAlignment.End,
				Placeholder = "",
                WidthRequest = 150,
				Text = Wares.UNITCODE,
			};
			codeUnitField.TextChanged += codeUnitFieldTextChanged;
			StackLayout stackLayout4 = new StackLayout()
			{
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Spacing = 15,
				Padding = new Thickness(0, 5),
				Children = {
					label4,
					codeUnitField,
				}
			};
			Label label5 = new Label
			{
                VerticalOptions = LayoutOptions.Center,
				TextColor = Color.FromRgba(0, 0, 0, 255),
				FontSize = 14,
				LineBreakMode = LineBreakMode.WordWrap,
				Text = "Найменування",
                WidthRequest = 120,
				HorizontalOptions = LayoutOptions.StartAndExpand,
			};
			nameUnitField = new Entry
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.Center,
				TextColor = Color.FromRgba(0, 122, 255, 255),
				HeightRequest = 40,
                HorizontalTextAlignment = TextAlignment.End,
                Placeholder = "найменування",
                WidthRequest = 150,
				Text = Wares != null ? Wares.UNITNAME : "",
			};
			nameUnitField.TextChanged += nameUnitFieldTextChanged;
			StackLayout stackLayout5 = new StackLayout()
			{
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Spacing = 15,
				Padding = new Thickness(0, 5),
				Children = {
					label5,
					nameUnitField,
				}
			};
			Label label6 = new Label
			{
                VerticalOptions = LayoutOptions.Center,
				TextColor = Color.FromRgba(0, 0, 0, 255),
				FontSize = 14,
				LineBreakMode = LineBreakMode.WordWrap,
				Text = "Ціна (грн.)",
                WidthRequest = 120,
				HorizontalOptions = LayoutOptions.StartAndExpand,
			};
			// The price shows as empty when _PRICE is 0 or below, so the "0.00" placeholder
			// appears instead of a literal zero.
			costField = new Entry
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                TextColor = Color.FromRgba(0, 122, 255, 255),
                HeightRequest = 40,
                HorizontalTextAlignment = TextAlignment.End,
				Placeholder = "0.00",
                Keyboard = Keyboard.Numeric,
                WidthRequest = 150,
				Text = Wares != null && Wares._PRICE > 0 ? Wares._PRICE.ToString() : "",
            };
			costField.TextChanged += costFieldTextChanged;
			StackLayout stackLayout6 = new StackLayout()
			{
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Spacing = 15,
				Padding = new Thickness(0, 5),
				Children = {
					label6,
					costField,
				}
			};
            Label label7 = new Label
			{
                VerticalOptions = LayoutOptions.Center,
				TextColor = Color.FromRgba(0, 0, 0, 255),
				FontSize = 14,
				LineBreakMode = LineBreakMode.WordWrap,
				Text = "Літера",
                WidthRequest = 120,
				HorizontalOptions = LayoutOptions.StartAndExpand,
			};
			// MaxLength 1 limits the VAT letter to a single character. The excise letter field
			// below uses the same limit.
			letterPdvField = new Entry
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.Center,
				TextColor = Color.FromRgba(0, 122, 255, 255),
				HeightRequest = 40,
                HorizontalTextAlignment = TextAlignment.End,
				Placeholder = "літера",
                WidthRequest = 150,
				Text = Wares != null ? Wares.LETTER : "",
                MaxLength = 1,
			};
			letterPdvField.TextChanged += letterPdvFieldTextChanged;
			StackLayout stackLayout7 = new StackLayout()
			{
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Spacing = 15,
				Padding = new Thickness(0, 5),
				Children = {
					label7,
					letterPdvField,
				}
			};
			Label label8 = new Label
			{
                VerticalOptions = LayoutOptions.Center,
				TextColor = Color.FromRgba(0, 0, 0, 255),
				FontSize = 14,
				LineBreakMode = LineBreakMode.WordWrap,
				Text = "Ставка (%)",
                WidthRequest = 120,
				HorizontalOptions = LayoutOptions.StartAndExpand,
			};
			// Like the price, a rate of 0 or below starts as empty text. Clearing the field later
			// also stores 0, so a zero rate and an empty field mean the same.
			ratePdvField = new Entry
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.Center,
				TextColor = Color.FromRgba(0, 122, 255, 255),
				HeightRequest = 40,
                HorizontalTextAlignment = TextAlignment.End,
                Placeholder = "0",
                WidthRequest = 150,
				Text = Wares != null && Wares.LETTER_PRC > 0 ? Wares.LETTER_PRC.ToString() : "",
      			Keyboard = Keyboard.Numeric,
			};
			ratePdvField.TextChanged += ratePdvFieldTextChanged;
			StackLayout stackLayout8 = new StackLayout()
			{
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Spacing = 15,
				Padding = new Thickness(0, 5),
				Children = {
					label8,
					ratePdvField,
				}
			};
			Label label9 = new Label
			{
                VerticalOptions = LayoutOptions.Center,
				TextColor = Color.FromRgba(0, 0, 0, 255),
				FontSize = 14,
				LineBreakMode = LineBreakMode.WordWrap,
				Text = "Літера",
                WidthRequest = 120,
				HorizontalOptions = LayoutOptions.StartAndExpand,
			};
			letterCollectionField = new Entry
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.Center,
				TextColor = Color.FromRgba(0, 122, 255, 255),
				HeightRequest = 40,
				HorizontalTextAlignment = TextAlignment.End,
				Placeholder = "літера",
                WidthRequest = 150,
				Text = Wares != null ? Wares.LETTEREXCISE : "",
				MaxLength = 1,
			};
			letterCollectionField.TextChanged += letterCollectionFieldTextChanged;
			StackLayout stackLayout9 = new StackLayout()
			{
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Spacing = 15,
				Padding = new Thickness(0, 5),
				Children = {
					label9,
					letterCollectionField,
				}
			};
			Label label10 = new Label
			{
                VerticalOptions = LayoutOptions.Center,
				TextColor = Color.FromRgba(0, 0, 0, 255),
				FontSize = 14,
				LineBreakMode = LineBreakMode.WordWrap,
				Text = "Ставка (%)",
                WidthRequest = 120,
				HorizontalOptions = LayoutOptions.StartAndExpand,
			};
			rateCollectionField = new Entry
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.Center,
				TextColor = Color.FromRgba(0, 122, 255, 255),
				HeightRequest = 40,
                HorizontalTextAlignment = TextAlignment.End,
                Placeholder = "0",
                WidthRequest = 150,
				Text = Wares != null && Wares.LETTEREXCISE_PRC > 0 ? Wares.LETTEREXCISE_PRC.ToString() : "",
       			Keyboard = Keyboard.Numeric,
			};
			rateCollectionField.TextChanged += rateCollectionFieldTextChanged;
			StackLayout stackLayout10 = new StackLayout()
			{
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Spacing = 15,
				Padding = new Thickness(0, 5),
				Children = {
					label10,
					rateCollectionField,
				}
			};
			Image scanItem = new Image
			{
				WidthRequest = 50,
				HeightRequest = 50,
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions = LayoutOptions.EndAndExpand,
                Source = ImageSource.FromResource("IxleTia.Images.scan.png"),
			};
            // Opens the scan page and passes this page to it, so the scan page receives a
            // reference to this form and its public members.
            scanItem.GestureRecognizers.Add(new TapGestureRecognizer()
			{
                Command = new Command(o => Navigation.PushAsync(new NomenclatureScanForm(this)))
			});
			// Shown only for an existing item, because a new one has nothing stored to delete yet.
			Image deleteItem = new Image
			{
				WidthRequest = 50,
				HeightRequest = 50,
				HorizontalOptions = LayoutOptions.EndAndExpand,
				VerticalOptions = LayoutOptions.EndAndExpand,
                Source = ImageSource.FromResource("IxleTia.Images.totrash.png"),
                IsVisible = !IsNewWares,
			};
			deleteItem.GestureRecognizers.Add(new TapGestureRecognizer()
			{
				Command = new Command(o =>
				{
					// Nothing is deleted unless the user answers Yes. Any other result of the
					// dialog closes it and leaves the item untouched.
					ShowMessageYesNo("Увага!", "Ви дійсно бажаєте видалити товар?", (resultDialog, value) =>
					{   
						if (resultDialog == DialogResultType.Yes)
						{    
							// The mask is shown before the call and hidden first in the callback,
							// so it comes off on both the error path and the success path.
							ShowMask();
                            // On an error from DelWares the user stays on the screen and sees the
                            // message; otherwise the screen closes.
                            _EnvrService.DelWares(Wares, (error, obj) =>
							{
								HideMask();
								if (error)
								{
									ShowMessage("Увага!", Language.Errors.FailedDelete, null);
									return;
								}
								// Leaving through OnBackButtonPressed also runs Dispose, so the
								// handlers are unsubscribed before the page goes away.
								OnBackButtonPressed();
							});
						}
					});
				})
			});
			StackLayout stackLayoutBtns = new StackLayout
			{
				VerticalOptions = LayoutOptions.EndAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
				Orientation = StackOrientation.Horizontal,
				Padding = new Thickness(15,0,15,15),
				Children = {
					scanItem,
					deleteItem,
				}
			};
            // Only the field rows scroll. The scan and delete icons sit below the ScrollView in
            // PageContent, so they stay in view however long the form grows.
            ScrollView scrollView = new ScrollView { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
			StackLayout slayout = new StackLayout
			{
				VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
				Padding = new Thickness(10),
                Children = {
					stackLayout1,
					stackLayout3,
					stackLayout6,
                    MyHelpers.GetLine(1),
					stackLayout2,
                    MyHelpers.GetLine(1),
					new Label
					{
						VerticalOptions = LayoutOptions.Center,
						TextColor = Color.FromRgba(0, 0, 0, 255),
						FontSize = 14,
						FontAttributes = FontAttributes.Bold,
						LineBreakMode = LineBreakMode.WordWrap,
						Text = "Одиниця виміру",
						HorizontalOptions = LayoutOptions.StartAndExpand,
					},
                    stackLayout4,
					stackLayout5,
                    MyHelpers.GetLine(1),
					new Label
					{
						VerticalOptions = LayoutOptions.Center,
						TextColor = Color.FromRgba(0, 0, 0, 255),
						FontSize = 14,
						FontAttributes = FontAttributes.Bold,
						LineBreakMode = LineBreakMode.WordWrap,
						Text = "ПДВ",
						HorizontalOptions = LayoutOptions.StartAndExpand,
					},
                    stackLayout7,
					stackLayout8,
                    MyHelpers.GetLine(1),
					new Label
					{
						VerticalOptions = LayoutOptions.Center,
						TextColor = Color.FromRgba(0, 0, 0, 255),
						FontSize = 14,
						FontAttributes = FontAttributes.Bold,
						LineBreakMode = LineBreakMode.WordWrap,
						Text = "Акцизний збір",
						HorizontalOptions = LayoutOptions.StartAndExpand,
					},
                    stackLayout9,
					stackLayout10,
				}
			};
			scrollView.Content = slayout;
			// The title depends on IsNewWares: adding an item for a new row, item information for
			// an existing one.
			PageTitle = IsNewWares? Language.POSTerminal.Menu.AddItem: Language.POSTerminal.Menu.WaresInfo;
			PageContent = new StackLayout
			{
                VerticalOptions = LayoutOptions.FillAndExpand,
				Padding = new Thickness(0,0,0,0),
				Children = {
					scrollView,
					stackLayoutBtns,
				}
			};
			// Called once after the build so the header button starts out matching the loaded
			// data. An existing item with code, name and a positive price gets the button at once,
			// while a new empty row starts without it.
			SetHeaderVisible();
		}

		protected override void OnAppearing()
		{
			// The flag is cleared before the base OnAppearing runs, so the form is enabled again
			// each time the page comes back into view, including the return from the scan page.
			IsDissabledForm = false;
			base.OnAppearing();
		}

        protected override bool OnBackButtonPressed()
        {
            // Handlers are removed before the base navigation runs. This path is used both for a
            // hardware back press and after a successful save or delete.
            Dispose();
            return base.OnBackButtonPressed();
        }

		/// <summary>
		/// Removes every TextChanged handler that SetView added. Removing a handler that is no
		/// longer attached has no effect, so running this twice is harmless. It relies on SetView
		/// having already created all ten Entry fields.
		/// </summary>
		public void Dispose()
        {
            codeField.TextChanged -= codeFieldTextChanged;
            codeUKTZField.TextChanged -= codeUKTZFieldTextChanged;
            nameField.TextChanged -= nameFieldTextChanged;
            codeUnitField.TextChanged -= codeUnitFieldTextChanged;
            nameUnitField.TextChanged -= nameUnitFieldTextChanged;
            costField.TextChanged -= costFieldTextChanged;
            letterPdvField.TextChanged -= letterPdvFieldTextChanged;
            ratePdvField.TextChanged -= ratePdvFieldTextChanged;
            letterCollectionField.TextChanged -= letterCollectionFieldTextChanged;
            rateCollectionField.TextChanged -= rateCollectionFieldTextChanged;
        }

        /// <summary>
        /// Copies the raw text into Wares.CODE with no trimming or checking, then rechecks the
        /// header button, because the code is one of the three required values.
        /// </summary>
        void codeFieldTextChanged(object sender, TextChangedEventArgs e)
        {
			Wares.CODE = e.NewTextValue;
			SetHeaderVisible();
        }
        /// <summary>
        /// The text fields below work the same way: the new text is stored as it is, and the header
        /// button is rechecked even when the field is not one of the required three.
        /// </summary>
        void codeUKTZFieldTextChanged(object sender, TextChangedEventArgs e)
        {
			Wares.UKTZED = e.NewTextValue;
			SetHeaderVisible();
        }
		void nameFieldTextChanged(object sender, TextChangedEventArgs e)
		{
			Wares.NAME = e.NewTextValue;
			SetHeaderVisible();
		}
		void codeUnitFieldTextChanged(object sender, TextChangedEventArgs e)
		{
			Wares.UNITCODE = e.NewTextValue;
			SetHeaderVisible();
		}
		void nameUnitFieldTextChanged(object sender, TextChangedEventArgs e)
		{
			Wares.UNITNAME = e.NewTextValue;
			SetHeaderVisible();
		}
		/// <summary>
		/// Empty text and text that cannot be parsed both store 0. With a culture that uses a dot,
		/// "12.50" becomes 12.5, while "abc" or "" becomes 0, which hides the header button.
		/// double.TryParse here uses the current culture, so the expected decimal separator depends
		/// on the device settings.
		/// </summary>
		void costFieldTextChanged(object sender, TextChangedEventArgs e)
		{
			if (!string.IsNullOrEmpty(e.NewTextValue))
			{
				double value;
				Wares._PRICE = double.TryParse(e.NewTextValue, out value) ? value : 0;
			}
			else {
				Wares._PRICE = 0;
			}
			SetHeaderVisible();
		}
        void letterPdvFieldTextChanged(object sender, TextChangedEventArgs e)
        {
            Wares.LETTER = e.NewTextValue;
            SetHeaderVisible();
        }
        /// <summary>
        /// Parses the VAT rate the same way as the price, with failures and empty text giving 0.
        /// Unlike the price, a rate of 0 does not hide the header button.
        /// </summary>
        void ratePdvFieldTextChanged(object sender, TextChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(e.NewTextValue))
            {
                double value;
                Wares.LETTER_PRC = double.TryParse(e.NewTextValue, out value) ? value : 0;
            }
            else {
                Wares.LETTER_PRC = 0;
            }
            SetHeaderVisible();
        }
        void letterCollectionFieldTextChanged(object sender, TextChangedEventArgs e)
        {
            Wares.LETTEREXCISE = e.NewTextValue;
            SetHeaderVisible();
        }
        /// <summary>
        /// The excise rate follows the same parse-or-zero rule as the VAT rate.
        /// </summary>
        void rateCollectionFieldTextChanged(object sender, TextChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(e.NewTextValue))
            {
                double value;
                Wares.LETTEREXCISE_PRC = double.TryParse(e.NewTextValue, out value) ? value : 0;
            }
            else {
                Wares.LETTEREXCISE_PRC = 0;
            }
            SetHeaderVisible();
        }

        /// <summary>
        /// The base handler runs first. For a new item the code is checked against the loaded
        /// nomenclature before AddWares is called. An existing item goes straight to UpdWares, with
        /// no duplicate check.
        /// </summary>
        protected override void HeaderButtonClick()
        {
            base.HeaderButtonClick();
			if (IsNewWares)
			{
				// The mask goes on before the duplicate scan, so both branches below must hide it.
				// The duplicate branch does so itself, and the add branch does so in its callback.
				ShowMask();
                
				bool IsCorrectAddWares = true;
				// When the loaded list is null, the scan is skipped and the item counts as unique.
				if(POSTerminalService.NomenclatureWares!=null)
				foreach (var item in POSTerminalService.NomenclatureWares) {
					// This is plain string equality with no trimming, so "101" matches an existing
					// "101" and blocks the add, while "0101" or "101 " is treated as a different
					// code and passes.
					if(item.CODE == Wares.CODE)
					{
						IsCorrectAddWares = false;
						break;
					}
                    
				}

				if(IsCorrectAddWares)
				{
					// The callback always hides the mask. On an error the user stays on the form
					// and sees the message; otherwise the screen is left.
					_EnvrService.AddWares(Wares, (error, obj) =>
					  {
						  HideMask();
						  if (error)
						  {
							  ShowMessage("Увага!", Language.Errors.ErrorSaving, null);
							  return;
						  }
						  // On success the page closes, and Dispose runs along the way.
						  OnBackButtonPressed();
					  });
				}
				else {
                    HideMask();
					ShowMessage("Увага!", Language.POSTerminal.Menu.TheGoodsAreAlreadyOnTheListOfItems, null);
				}
			}
			else
			{
				ShowMask();
                // The changes are already in Wares through the handlers, so the whole row is sent
                // as it is.
                _EnvrService.UpdWares(Wares, (error, obj) =>
				 {
					 HideMask();
					 if (error)
					 {
						 ShowMessage("Увага!", Language.Errors.ErrorSaving, null);
						 return;
					 }
					 OnBackButtonPressed();
				 });
			}
        }

		/// <summary>
		/// The header button is visible only when code and name are non-empty and the price is
		/// above 0. For example, code "5", name "Milk" and price "0.00" hide it; changing the price
		/// to "3.5" shows it.
		/// </summary>
		public void SetHeaderVisible()
        {
			bool b = true;
			if (string.IsNullOrEmpty(Wares.CODE)) b = false;
			if (string.IsNullOrEmpty(Wares.NAME)) b = false;
			if (Wares._PRICE <= 0) b = false;
			SetHeaderButtonVisible(b);
        }
	}
}
