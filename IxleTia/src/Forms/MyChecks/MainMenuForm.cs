/*
 * Two Xamarin.Forms pages for stored checks. The first is a menu whose two items open either a QR
 * scanning page or an archive page. While it is built, it runs a chain of nested callbacks:
 * configuration init, then login, then loading the user's checks, and only the last step removes
 * the busy mask. The scanning page rebuilds its whole content whenever its view mode is assigned.
 * A numeric scan result is sent as a check request, and a returned CHECK is saved and shown. Both
 * pages use IsDissabledForm to ignore taps or scans while work or navigation is under way.
 */
using System;
using System.Collections.ObjectModel;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Core;
using Core.DataIO;
using HttpList = System.Net;
using static Core.Events;

using Logic.POSTerminal;

using Language;

using IxleTia.Helpers;
using IxleTia.Model;
using IxleTia.Views;
using IxleTia.Views.POSTerminal;

namespace IxleTia.Forms.MyChecks
{
	/// <summary>
	/// Start page whose list items carry their own handler in Act, which OnSelectedItem calls on
	/// selection.
	/// </summary>
	public class MainMenuForm : BaseContentPage
	{
		private ListView MyChecksMenuList;
		public MainMenuForm()
		{
			SetView();
		}
		/// <summary>
		/// Called once from the constructor. It builds the list, the version label and the page
		/// content, then starts the loading chain.
		/// </summary>
		public  void SetView()
		{
			SetHeaderBackButton(false);

			var items = new ObservableCollection<MyMenuItem>
			{
				new MyMenuItem
				{
					Id = 1, Title = Language.POSTerminal.Menu.Addcheck,
					Icon = ImageSource.FromResource("IxleTia.Images.POSTerminal.locked.png"),
					Act = new EventHandler<SelectedItemChangedEventArgs>(ClickAddcheck)
				},
				new MyMenuItem
				{
					Id = 2, Title = Language.POSTerminal.Menu.Archive,
					Icon = ImageSource.FromResource("IxleTia.Images.POSTerminal.journal.png"),
					Act = new EventHandler<SelectedItemChangedEventArgs>(ClickArchive)
				}
			};

			// In each row, the image named I_right_arrow shows the item's bound Icon on the left,
			// and a fixed arrow image sits at the right edge.
			MyChecksMenuList = new ListView
			{
				VerticalOptions = LayoutOptions.Start, SeparatorVisibility = SeparatorVisibility.None, HasUnevenRows = true,
				ItemTemplate = new DataTemplate(() =>
				{
					var L_title = new Label {
						VerticalOptions = LayoutOptions.Center,
						TextColor = Color.FromRgba(0, 0, 0, 250),
						FontSize = 16
					};
					// Binds to MyMenuItem.Title; the Icon binding below replaces the Source set in
					// the initializer.
					L_title.SetBinding (Label.TextProperty, "Title");

					var I_right_arrow = new Image() {
						Aspect = Aspect.AspectFit,
						Source =ImageSource.FromResource("IxleTia.Images.detail.png"),
						HorizontalOptions = LayoutOptions.Start,
						VerticalOptions= LayoutOptions.Center		
					};
					I_right_arrow.HeightRequest = 34;
					I_right_arrow.WidthRequest = 34; 
					I_right_arrow.SetBinding (Image.SourceProperty, "Icon");

					var S_left = new StackLayout
					{
						VerticalOptions = LayoutOptions.Center,
						HorizontalOptions = LayoutOptions.StartAndExpand,
						Spacing = 0,
						Padding = new Thickness(10, 0),
						Children = { L_title }
					};

					var Sh_top = new StackLayout
					{
						Padding = new Thickness(0),
						Orientation = StackOrientation.Horizontal,
						VerticalOptions = LayoutOptions.CenterAndExpand,
						Children = { 
							I_right_arrow, 
							S_left,
							new Image() {
								Aspect = Aspect.AspectFit,
								Source =ImageSource.FromResource("IxleTia.Images.detail.png"),
								HorizontalOptions = LayoutOptions.End,
								VerticalOptions= LayoutOptions.Center,
								HeightRequest = 17
							}
						}
					};
					return MyHelpers.GetViewCell(Sh_top);
				})
			};

			MyChecksMenuList.ItemsSource = items;
			// Selection goes through OnSelectedItem, which dispatches to the item's Act.
			MyChecksMenuList.ItemSelected += OnSelectedItem;
			MyChecksMenuList.BackgroundColor = Color.FromHex("#FFffffff");

			var Cv = new ContentView 
			{
				Padding = new Thickness(0),
				Content = MyChecksMenuList
			};

			// Builds the text "v.<version>.b.<build>"; for example, version 1.2 and build 34 give
			// "v.1.2.b.34".
			var StringVersion = "v."+DependencyService.Get<IPlatformInfo>().GetVersion()+".b."+DependencyService.Get<IPlatformInfo>().GetBuild();
			var l_Version = new Label { Text = StringVersion, FontSize = 11, HorizontalOptions = LayoutOptions.Center, HorizontalTextAlignment= TextAlignment.Center, VerticalOptions = LayoutOptions.EndAndExpand};

			PageTitle = "Е-Чек";

			PageContent = new StackLayout
			{
				VerticalOptions = LayoutOptions.FillAndExpand, Padding = new Thickness(0, 0, 0, 25),
				Children = { Cv, l_Version }
			};

			IsDissabledForm = false;

			// The mask stays up until the innermost callback below hides it, which happens only if
			// every callback in the chain is invoked.
			ShowMask();

			// Each step starts from the previous step's callback. HideMask is dispatched to the
			// main thread because the callback thread is not fixed. The error arguments are not
			// inspected, so the mask is hidden whatever the login or load outcome.
			Config.init(DependencyService.Get<IPlatformInfo>(), DependencyService.Get<SQLiteConnection>(), delegate {
				
				Authentication.AuthLogin((string)Config.Values["DefaultUser"], (string)Config.Values["DefaultUser"], delegate(int error, object obj) {
					POSTerminalService.Instance().LoadMyChecks(delegate(bool errorLoadMyChecks, object dataLoadMyChecks) {
						Device.BeginInvokeOnMainThread(() => {
							HideMask();
						});
					});
				});
				
			});
		}
		/// <summary>
		/// Selection is cleared first so the same row can be tapped again. Clearing raises
		/// ItemSelected again with a null item, which the null check ignores.
		/// </summary>
		public void OnSelectedItem(object sender, SelectedItemChangedEventArgs e)
		{
			var listView = (ListView)sender;
			listView.SelectedItem = null;
			if (IsDissabledForm)
				return;
			var selectedItem = e.SelectedItem as MyMenuItem;
			if (selectedItem != null && selectedItem.Act != null)
				selectedItem.Act(sender, e);
		}

		/// <summary>
		/// After pushing the page, IsDissabledForm is set to true, so later taps on the menu are
		/// ignored; nothing shown here sets it back.
		/// </summary>
		private void ClickAddcheck (object sender, SelectedItemChangedEventArgs e)
		{
			var listView = (ListView)sender;
			listView.SelectedItem = null;

			Navigation.PushAsync (new AddCheckForm (), true);

			IsDissabledForm = true;
		}
		private void ClickArchive (object sender, SelectedItemChangedEventArgs e)
		{
			var listView = (ListView)sender;
			listView.SelectedItem = null;

			Navigation.PushAsync (new JournalMyChecksForm (), true);

			IsDissabledForm = true;
		}
	}
	public class AddCheckForm : BaseContentPage
	{
		public ZXing.Net.Mobile.Forms.ZXingScannerView zxing;
		public ZXing.Net.Mobile.Forms.ZXingDefaultOverlay overlay;
		/// <summary>
		/// Starts empty, is replaced by the CHECK returned for a scan, and is handed to CheckView.
		/// </summary>
		CHECK Check;
		private enum TypeView
		{
			ScanStart,
			CheckHTML
		}
		TypeView _viewMode;
		/// <summary>
		/// Every assignment calls SetView, even when the value is unchanged. The initial mode is
		/// ScanStart, the enum's default value.
		/// </summary>
		TypeView viewMode 
		{
			get { return _viewMode; }
			set 
			{
				if (_viewMode != value)
				{
					_viewMode = value;
					SetView();
				}
				else
				{
					SetView();
				}
			}
		}

		public AddCheckForm()
		{
			Check = new CHECK ();
			SetView ();
		}

		/// <summary>
		/// Creates a new scanner and overlay on every call, then places them or a CheckView
		/// depending on viewMode.
		/// </summary>
		public void SetView()
		{
			
			SetHeaderBackButton(true);
			zxing = new ZXing.Net.Mobile.Forms.ZXingScannerView
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
			};
			zxing.OnScanResult += OnScan;

			overlay = new ZXing.Net.Mobile.Forms.ZXingDefaultOverlay
			{
				TopText = "Тримайте телефон над QR-кодом чеку",
				BottomText = "Сканування відбудеться автоматично",
				ShowFlashButton = true
			};
			overlay.BindingContext = overlay;
			overlay.FlashButtonClicked += FlashClick;

			var zxingGrid = new Grid
			{
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Children =
				{
					zxing,
					overlay
				}
			};


			// The scanner grid is built in both modes but placed on the page only in ScanStart.
			if (viewMode == TypeView.ScanStart)
			{
				PageTitle = Language.POSTerminal.Menu.ScanQR_codecheck;

				PageContent = new StackLayout { 
					VerticalOptions =	LayoutOptions.FillAndExpand,
					Padding = new Thickness(0),
					Children = 
					{
						zxingGrid
					}
				};
				zxing.IsScanning = true;
			}
			else if (viewMode == TypeView.CheckHTML)
			{
				PageTitle = Language.POSTerminal.Menu.Check;

				// ChechView
				PageContent = new StackLayout { 
					VerticalOptions =	LayoutOptions.FillAndExpand,
					Padding = new Thickness(0),
					Children = 
					{
						new CheckView(this, Check)
					}
				};

				// Makes the header button visible only in the check view; HeaderButtonClick
				// handles the click.
				SetHeaderButtonVisible (true);
			}
		}

		/// <summary>
		/// Toggles the camera torch from the overlay's flash button.
		/// </summary>
		void FlashClick(Xamarin.Forms.Button sender, EventArgs e)
		{
			zxing.IsTorchOn = !zxing.IsTorchOn;
		}

		protected override bool OnBackButtonPressed()
		{
			return base.OnBackButtonPressed(); 
		}

		/// <summary>
		/// Runs the back-button logic and then the base header action.
		/// </summary>
		protected override void HeaderButtonClick()
		{
			OnBackButtonPressed();
			base.HeaderButtonClick();
		}

		/// <summary>
		/// All work runs on the main thread. Setting IsAnalyzing to false and IsDissabledForm to
		/// true stops further scans from being handled. Each error dialog's OK delegate sets both
		/// back so scanning can resume.
		/// </summary>
		void OnScan(ZXing.Result result)
		{
			Device.BeginInvokeOnMainThread(() =>
				{
					if (!IsDissabledForm)
					{
						this.zxing.IsAnalyzing = false;
						IsDissabledForm = true;

						var scanText = result.Text;
						if (string.IsNullOrEmpty(scanText))
						{
							DialogResultDelegate delegateOK = delegate(DialogResultType resultDialog2, object value2)
							{
								this.zxing.IsAnalyzing = true;
								IsDissabledForm = false;
							};

							Device.BeginInvokeOnMainThread(()=>{ 
								HideMask();
								ShowMessage("Увага!", "Неможливо розпізнати QR-код, спробуйте ще.", delegateOK);});
							return;
						}

						// Strips every non-digit before converting; for example, "1,234" passes
						// IsNumeric and becomes 1234. Non-numeric text gives 0, but that branch
						// does not send a request.
						var test = IsNumeric(scanText) ? Convert.ToInt64(System.Text.RegularExpressions.Regex.Replace(scanText.ToString(), @"[^\d]+", "")) : 0;

						if (IsNumeric(scanText))
						{
							ShowMask();

							// The numeric value is passed as the last argument, after the response
							// callback.
							_EnvrService.GetCheckRequest(delegate(POSTerminalResponseObjects res)
								{
									if (res.StatusCode == HttpList.HttpStatusCode.OK)
									{
										// A response that is not a CHECK becomes null and leads to
										// the generic error dialog.
										var check = res.Response as CHECK;

										if (check != null)
										{
											Device.BeginInvokeOnMainThread(()=> 
												{ 
													HideMask();

													// The response's CertList is copied onto the check
													// before the check is stored and displayed.
													check.CertList = res.CertList;
													this.Check = check;

													// The save result is ignored, and the view switches
													// without waiting for the save to finish.
													_EnvrService.SaveMyCheck(Check, delegate(bool errorSaveCheck, object dataSaveCheck) 
													{});

													viewMode = TypeView.CheckHTML;
												});
										}
										else	
										{
											DialogResultDelegate delegateOK = delegate(DialogResultType resultErr, object value)
											{
												this.zxing.IsAnalyzing = true;
												IsDissabledForm = false;
											};

											Device.BeginInvokeOnMainThread(()=> 
												{ 
													HideMask();
													ShowMessage(null, Language.Errors.Err, delegateOK);
												});
										}
									}
									else
									{
										// Any status other than OK shows the message returned in
										// the response.
										DialogResultDelegate delegateOK = delegate(DialogResultType resultMessage, object value)
										{
											this.zxing.IsAnalyzing = true;
											IsDissabledForm = false;
										};

										Device.BeginInvokeOnMainThread(()=> {
											HideMask();
											ShowMessage(null, res.Message, delegateOK);
										});
									}
								}, Convert.ToInt64(test));
							
						}
						else
						{
							DialogResultDelegate delegateOK = delegate(DialogResultType resultCanNotParseCode, object value)
							{
								this.zxing.IsAnalyzing = true;
								IsDissabledForm = false;
							};
							// No mask was shown on this path, so only the dialog is needed.
							ShowMessage(null, Language.POSTerminal.Menu.CanNotParseCode, delegateOK);
						}
					}
				});
		}
		/// <summary>
		/// Returns false for null. Otherwise it formats the value with the invariant culture and
		/// tries to parse it as an Int64 with NumberStyles.Any, which accepts signs, surrounding
		/// whitespace and thousands separators. Values outside the long range return false.
		/// </summary>
		public static bool IsNumeric(object expression)
		{
			// http://msdn.microsoft.com/en-us/library/ms144200(VS.80).aspx
			// Returns true if expression can be evaluated as a 
			// number, otherwise false. Accepts any type of argument,
			// unlike the intrinsic function of the same name. 
			if (expression == null)
				return false;
			long retNum;
			return Int64.TryParse(Convert.ToString(expression, System.Globalization.CultureInfo.InvariantCulture), 
				System.Globalization.NumberStyles.Any, 
				System.Globalization.NumberFormatInfo.InvariantInfo, 
				out retNum);
		}
	}
}
