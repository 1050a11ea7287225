/*
 * A point-of-sale screen part that lets the user pick a product either by scanning a barcode with
 * the camera or by typing part of its name or code. The constructor builds the camera grid once.
 * BuildView builds the two search fields and the result list around that grid, and it runs again
 * after each list selection. A scan match and a list selection end the same way: the product goes
 * to the owning NewCheckForm with amount 1, and the form's view mode is switched.
 * PageForm.IsDissabledForm is the shared flag that makes OnScan ignore results; the search
 * handlers set it while a field is in use and clear it when focus leaves.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Logic.POSTerminal;
using IxleTia.Helpers;
using IxleTia.Components;
using System.Collections.ObjectModel;
using ZXing.Net.Mobile.Forms;
using IxleTia.Model;
using IxleTia.Forms;
using Core;

namespace IxleTia.Views.POSTerminal
{
	public class ScannerView : ContentView
	{
		/// <summary>
		/// Set true for one second after either search field loses focus, then reset by a timer;
		/// this class only writes it.
		/// </summary>
		public bool IsAutocomplite = false;

		public Autocomplete NameAutocompleteField;
		public Autocomplete CodeAutocompleteField;
		public ZXingScannerView zxing;
		public ZXingDefaultOverlay overlay;

		public ListView SearchResultList;
		/// <summary>
		/// Replaced with a new collection on every search or rebuild rather than cleared, so it
		/// must be reassigned to SearchResultList.ItemsSource each time.
		/// </summary>
		ObservableCollection<MyMenuItem> SearchResultSource;

		public Grid grid;

		/// <summary>
		/// Owning page that receives the chosen product, its view mode and the scan-blocking flag.
		/// </summary>
		NewCheckForm PageForm;

		public ScannerView(NewCheckForm page)
		{
			PageForm = page;

			HorizontalOptions = LayoutOptions.FillAndExpand;
			VerticalOptions = LayoutOptions.FillAndExpand;

			zxing = new ZXingScannerView 
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand
			};
			zxing.OnScanResult += OnScan;

			overlay = new ZXingDefaultOverlay 
			{
				TopText = "Тримайте телефон над кодом товару",
				BottomText = "Сканування відбудеться автоматично",
				ShowFlashButton = true
			};
			// Lets the overlay's own bindings for its texts and flash button find their values on
			// the overlay itself.
			overlay.BindingContext = overlay;
			overlay.FlashButtonClicked += FlashClick;

			grid = new Grid { VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand };
			grid.Children.Add (zxing);
			grid.Children.Add (overlay);

			// Must follow the grid setup, because BuildView places the existing grid in its
			// layout.
			BuildView ();

			zxing.IsScanning = true;
			zxing.IsAnalyzing = true;
		}

		/// <summary>
		/// Detaches handlers from the previous fields and list before replacing them, so a rebuild
		/// leaves no old control still calling into this view. The camera grid is reused, not
		/// recreated.
		/// </summary>
		public void BuildView()
		{
			if (NameAutocompleteField != null) {
				NameAutocompleteField.TextChanged -= NameAutocompleteTextChanged;
				NameAutocompleteField.OnFocus -= NameAutocompleteFocused;
				NameAutocompleteField.Dispose ();
				NameAutocompleteField = null;
			}

			if (CodeAutocompleteField != null) {
				CodeAutocompleteField.TextChanged -= CodeAutocompleteTextChanged;
				CodeAutocompleteField.OnFocus -= CodeAutocompleteFocused;
				CodeAutocompleteField.Dispose ();
				CodeAutocompleteField = null;
			}
				
			if (SearchResultList != null) {
				SearchResultList.ItemSelected -= OnSelectedItem;
				SearchResultList = null;
			}

			SearchResultSource = new ObservableCollection<MyMenuItem> ();

			SearchResultList = new ListView {
				SeparatorVisibility = SeparatorVisibility.None,
				HasUnevenRows = true,
				IsVisible = false,
				ItemTemplate = new DataTemplate (() => {
					var Icon = new Image {
						Aspect = Aspect.AspectFit,
						HorizontalOptions = LayoutOptions.Start,
						VerticalOptions = LayoutOptions.Center,
						HeightRequest = 15,
						WidthRequest = 15
					};
					Icon.SetBinding (Image.SourceProperty, "Icon");


					var Name = new Label {
						VerticalOptions = LayoutOptions.Center,
						TextColor = Color.FromRgba (0, 0, 0, 250),
						FontSize = 16
					};
					Name.SetBinding (Label.TextProperty, "Title");

					var Code = new Label {
						VerticalOptions = LayoutOptions.Center,
						TextColor = Color.FromRgba (0, 0, 0, 200),
						FontSize = 12,
						LineBreakMode = LineBreakMode.TailTruncation,
					};
					Code.SetBinding (Label.TextProperty, "Subtitle");

					var Price = new Label {
						VerticalOptions = LayoutOptions.Center,
						TextColor = Color.FromRgba (0, 122, 255, 255),
						FontSize = 14
					};
					Price.SetBinding (Label.TextProperty, "Sum");

					// Each row shows an icon, then the name above the code, then the price on the
					// right.
					return MyHelpers.GetViewCell (new StackLayout {
						VerticalOptions = LayoutOptions.CenterAndExpand,
						Padding = new Thickness (0),
						Orientation = StackOrientation.Horizontal,
						Children = {
							Icon,
							new StackLayout {
								VerticalOptions = LayoutOptions.Center,
								HorizontalOptions = LayoutOptions.StartAndExpand,
								Spacing = 0,
								Padding = new Thickness (10, 0),
								Children = {
									Name,
									Code
								}
							},
							Price
						}
					});
				})
			};
			SearchResultList.ItemsSource = SearchResultSource;
			SearchResultList.ItemSelected += OnSelectedItem;
			SearchResultList.BackgroundColor = Color.FromHex ("#FFffffff");

			NameAutocompleteField = new Autocomplete {
				HorizontalOptions = LayoutOptions.FillAndExpand,
				CountCharsStartAutocomplite = 1
			};
			NameAutocompleteField.TextChanged += NameAutocompleteTextChanged;
			NameAutocompleteField.Entry.Placeholder = "Введіть найменування";
			NameAutocompleteField.OnFocus += NameAutocompleteFocused;

			CodeAutocompleteField = new Autocomplete {
				HorizontalOptions = LayoutOptions.FillAndExpand,
				CountCharsStartAutocomplite = 1
			};
			CodeAutocompleteField.TextChanged += CodeAutocompleteTextChanged;
			CodeAutocompleteField.OnFocus += CodeAutocompleteFocused;
			CodeAutocompleteField.InfoImage.Source = ImageSource.FromResource ("IxleTia.Images.Components.barcode.png");
			CodeAutocompleteField.Entry.Placeholder = "Введіть штрих-код";
			CodeAutocompleteField.Entry.Keyboard = Keyboard.Numeric;

			StackLayout stackAutocommplite = new StackLayout {
				HorizontalOptions = LayoutOptions.FillAndExpand,	
				Padding = new Thickness (10),
				Spacing = 10,
				Children = {
					NameAutocompleteField,
					CodeAutocompleteField
				}
			};

			// Top to bottom: search fields, the result list (hidden until a search finds
			// something), then the camera.
			StackLayout autocomplite = new StackLayout{
				HorizontalOptions = LayoutOptions.FillAndExpand,		
				VerticalOptions = LayoutOptions.FillAndExpand,
				Children = {
					stackAutocommplite,
					SearchResultList,
					grid
				}
			};




			Content = autocomplite;
		}

		void FlashClick (Button sender, EventArgs e)
		{
			zxing.IsTorchOn = !zxing.IsTorchOn;
		}
			
		/// <summary>
		/// The work is moved onto the UI thread. Because analysis stops and the flag is set before
		/// the lookup, further results for the same barcode are dropped until the dialog or
		/// selection releases the flag.
		/// </summary>
		void OnScan (ZXing.Result result)
		{
			Device.BeginInvokeOnMainThread (() => {
				if (!PageForm.IsDissabledForm) {
					PageForm.ShowMask ();
					zxing.IsAnalyzing = false;
					PageForm.IsDissabledForm = true;
					string code = result.Text;

					// An unreadable code shows a message, and scanning resumes only once the user
					// dismisses it.
					if (string.IsNullOrEmpty (code)) {
						Device.BeginInvokeOnMainThread (() => {
							PageForm.HideMask ();

							PageForm.ShowMessage ("Увага!", "Неможливо розпізнати штрих код, спробуйте ще.",(resultDialog2, value2)=>
								{
									zxing.IsAnalyzing = true;
									PageForm.IsDissabledForm = false;
								});
						});
						return;
					}

					// A null catalogue leaves ware null and is reported as not found.
					ROW ware = null;
					if (POSTerminalService.NomenclatureWares != null) {
						foreach (ROW w in POSTerminalService.NomenclatureWares) {
							// A product matches when its CODE equals the scanned text, letters in
							// either case. The first match in catalogue order wins, and products
							// with an empty CODE are skipped.
							if (!string.IsNullOrEmpty (w.CODE) && w.CODE.ToUpper () == code.ToUpper ()) {
								ware = w;
								break;
							}
						}
					}

					// The dialog callback restores analysis and clears the flag, so the user can
					// try again.
					if (ware == null) {
						PageForm.HideMask ();
						PageForm.ShowMessage ("Увага!", "Товар не знайдено, спробуйте ще.",(resultDialog2, value2)=>
							{
								zxing.IsAnalyzing = true;
								PageForm.IsDissabledForm = false;
							});
						return;
					}
						
					// Analysis stays off after a match; only the flag is cleared. Example: scanned
					// text "abc12" matches a product whose CODE is "ABC12".
					Device.BeginInvokeOnMainThread (() => {
						zxing.IsAnalyzing = false;
						PageForm.HideMask();
						PageForm.IsDissabledForm = false;
						PageForm.CurentWare = ware;
						PageForm.CurentWare._AMOUNT = 1;
						// ScanStart means the receipt has no goods yet, so the first product opens
						// AddWares. Any later product uses AddWaresToList.
						if (PageForm.viewMode == NewCheckForm.TypeView.ScanStart) {
							PageForm.viewMode = NewCheckForm.TypeView.AddWares;
						} else {
							PageForm.viewMode = NewCheckForm.TypeView.AddWaresToList;
						}
					});

				}
			});


		}

		#region Name

		/// <summary>
		/// e is true when the field gains focus. The camera and the code field are hidden, and
		/// scanning is blocked while the user types. When focus is lost, the camera and the other
		/// field come back and the list is hidden.
		/// </summary>
		void NameAutocompleteFocused (object sender, bool e)
		{
			if (e) {
				grid.IsVisible = false;

				CodeAutocompleteField.IsVisible = false;

				if (NameAutocompleteField != null) {
					// The list is shown at once only if text is already there, and it is refilled
					// from that text.
					SearchResultList.IsVisible = !string.IsNullOrEmpty (NameAutocompleteField.Text);
				}


				PageForm.IsDissabledForm = true;

				if (NameAutocompleteField != null && !string.IsNullOrEmpty (NameAutocompleteField.Text)) {
					SetNameSearchList (NameAutocompleteField.Text);
				}
			} else {
				IsAutocomplite = true;
				Device.StartTimer (TimeSpan.FromSeconds (1), () => {
					IsAutocomplite = false;
					return false;
				});

				grid.IsVisible = true;

				if (CodeAutocompleteField != null) {
					CodeAutocompleteField.IsVisible = true;
				}

				SearchResultList.IsVisible = false;
				PageForm.IsDissabledForm = false;
			}
		}

		/// <summary>
		/// The handler takes the current text from sender and uses it as a string. Clearing the
		/// code field keeps only one search active at a time.
		/// </summary>
		void NameAutocompleteTextChanged (object sender, TextChangedEventArgs e)
		{
			CodeAutocompleteField.Text = null;

			// Empty text swaps in an empty source and hides the list instead of searching.
			if (string.IsNullOrEmpty ((string)sender)) {
				SearchResultSource = new ObservableCollection<MyMenuItem> ();
				SearchResultList.ItemsSource = SearchResultSource;
				SearchResultList.IsVisible = false;
			} else {
				SearchResultSource = new ObservableCollection<MyMenuItem> ();
				SearchResultList.IsVisible = true;

				SetNameSearchList ((string)sender);
				PageForm.IsDissabledForm = true;
			}

			// Reset after every text change.
			NameAutocompleteField.Animate = false;
		}

		/// <summary>
		/// Matches products whose NAME contains the text, ignoring case, in name order. For
		/// example, "mil" finds both "Milk" and "Family pack". NomenclatureWares must not be null
		/// here, unlike in OnScan.
		/// </summary>
		public void SetNameSearchList (string searchStr)
		{
			SearchResultSource = new ObservableCollection<MyMenuItem> ();
			foreach (var ware in POSTerminalService.NomenclatureWares.OrderBy (o => o.NAME)) {
				if (!string.IsNullOrEmpty (ware.NAME) && ware.NAME.ToLower ().Contains (searchStr.ToLower ())) {
					// Id is the 1-based position in this result set; OnSelectedItem uses it to
					// find the chosen row.
					SearchResultSource.Add(new MyMenuItem {
						Id = SearchResultSource.Count+1,
						Title = ware.NAME,
						Sum = ware.PRICE,
						Subtitle = ware.CODE,
						Item = ware,
						Icon = ImageSource.FromResource ("IxleTia.Images.Components.radio-button-noactive.png")
					});
				}
			}
			SearchResultList.ItemsSource = SearchResultSource;
			// An empty result hides the list, even though the text handler made it visible.
			SearchResultList.IsVisible = SearchResultSource.Count > 0;
		}

		#endregion

		#region CODE

		/// <summary>
		/// Mirrors the name focus handler with the roles of the two fields swapped.
		/// </summary>
		void CodeAutocompleteFocused (object sender, bool e)
		{
			if (e) {
				grid.IsVisible = false;

				NameAutocompleteField.IsVisible = false;

				SearchResultList.IsVisible = !string.IsNullOrEmpty (CodeAutocompleteField.Text);


				PageForm.IsDissabledForm = true;

				if (!string.IsNullOrEmpty (CodeAutocompleteField.Text)) {
					SetCodeSearchList (CodeAutocompleteField.Text);
				}
			} else {
				IsAutocomplite = true;
				Device.StartTimer (TimeSpan.FromSeconds (1), () => {
					IsAutocomplite = false;
					return false;
				});

				grid.IsVisible = true;

				if (NameAutocompleteField != null) {
					NameAutocompleteField.IsVisible = true;
				}

				SearchResultList.IsVisible = false;
				PageForm.IsDissabledForm = false;
			}
		}

		/// <summary>
		/// Same flow as the name handler but for codes. Clearing the name field keeps only one
		/// search active.
		/// </summary>
		void CodeAutocompleteTextChanged (object sender, TextChangedEventArgs e)
		{
			NameAutocompleteField.Text = null;

			if (string.IsNullOrEmpty ((string)sender)) {
				SearchResultSource = new ObservableCollection<MyMenuItem> ();
				SearchResultList.ItemsSource = SearchResultSource;
				SearchResultList.IsVisible = false;
			} else {
				SearchResultList.IsVisible = true;
				SetCodeSearchList ((string)sender);
				PageForm.IsDissabledForm = true;
			}

			CodeAutocompleteField.Animate = false;
		}
			
		/// <summary>
		/// Matches products whose CODE starts with the text, ignoring case, and sorts them by NAME.
		/// For example, "48" matches "48201" but not "14820".
		/// </summary>
		public void SetCodeSearchList (string searchStr)
		{
			SearchResultSource = new ObservableCollection<MyMenuItem> ();
			foreach (var ware in POSTerminalService.NomenclatureWares.OrderBy (o => o.NAME)) {
				if (!string.IsNullOrEmpty (ware.CODE) && ware.CODE.StartsWith (searchStr.ToLower (), StringComparison.CurrentCultureIgnoreCase)) {
					SearchResultSource.Add(new MyMenuItem {
						Id = SearchResultSource.Count+1,
						Title = ware.NAME,
						Sum = ware.PRICE,
						Subtitle = ware.CODE,
						Item = ware,
						Icon = ImageSource.FromResource ("IxleTia.Images.Components.radio-button-noactive.png")
					});
				}
			}
			SearchResultList.ItemsSource = SearchResultSource;
			SearchResultList.IsVisible = SearchResultSource.Count > 0;
		}
		#endregion

		#region Selected

		/// <summary>
		/// Clearing SelectedItem lets the same row be tapped again. That reset raises ItemSelected
		/// again with a null item, which the null check ignores.
		/// </summary>
		public void OnSelectedItem (object sender, SelectedItemChangedEventArgs e)
		{
			((ListView)sender).SelectedItem = null;

			MyMenuItem item = e.SelectedItem as MyMenuItem;
			if (item != null && SearchResultSource != null) {
				// Marks the chosen row with the active radio icon and every other row with the
				// inactive one. This relies on Ids being unique within the current results.
				foreach (MyMenuItem mi in SearchResultList.ItemsSource) {
					if (mi.Id != item.Id) {
						mi.Icon = ImageSource.FromResource ("IxleTia.Images.Components.radio-button-noactive.png");				
					} else {
						mi.Icon = ImageSource.FromResource ("IxleTia.Images.Components.radio-button-active.png");	
					}
					mi.OnPropertyChanged ();
				}

				// Same hand-off as a successful scan: amount 1 and view mode ScanStart go to
				// AddWares, and any other mode goes to AddWaresToList.
				PageForm.CurentWare = item.Item as ROW;
				zxing.IsAnalyzing = false;
				PageForm.IsDissabledForm = false;
				PageForm.CurentWare._AMOUNT = 1;
				if (PageForm.viewMode == NewCheckForm.TypeView.ScanStart) {
					PageForm.viewMode = NewCheckForm.TypeView.AddWares;
				} else {
					PageForm.viewMode = NewCheckForm.TypeView.AddWaresToList;
				}

				// The rebuild replaces both fields and the list, which clears the search text and
				// results after a pick.
				BuildView ();
			}		
		}

		#endregion

		/// <summary>
		/// Returns to the scanning layout with empty fields. It does not turn analysis back on or
		/// change the form's flag.
		/// </summary>
		public void ClearDataView()
		{
			grid.IsVisible = true;

			CodeAutocompleteField.IsVisible = true;
			NameAutocompleteField.IsVisible = true;

			SearchResultList.IsVisible = false;
			NameAutocompleteField.Text = "";
			CodeAutocompleteField.Text = "";

			NameAutocompleteField.Unfocus ();
			CodeAutocompleteField.Unfocus ();
		}

		/// <summary>
		/// Plain method, not tied to any framework cleanup, so the owner must call it. It detaches
		/// every handler this view attached, and it disposes the current search fields.
		/// </summary>
		public void Dispose()
		{
			zxing.OnScanResult -= OnScan;
			overlay.FlashButtonClicked -= FlashClick;
			NameAutocompleteField.Dispose ();
			NameAutocompleteField.TextChanged -= NameAutocompleteTextChanged;
			NameAutocompleteField.OnFocus -= NameAutocompleteFocused;
			CodeAutocompleteField.Dispose ();
			CodeAutocompleteField.TextChanged -= CodeAutocompleteTextChanged;
			CodeAutocompleteField.OnFocus -= CodeAutocompleteFocused;
			SearchResultList.ItemSelected -= OnSelectedItem;
		}
	}
}
