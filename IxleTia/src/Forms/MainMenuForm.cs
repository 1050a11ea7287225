/*
 * Shows a masked placeholder, then initialises the platform configuration on a background task.
 * The completion callback returns to the UI thread to remove the mask and build the real content.
 * SetView chooses between the login view and a list of available tax objects based on
 * App.IsAutorization, and runs again whenever the back button changes that flag. Choosing a list
 * entry stores it on POSTerminalService and pushes CashRegisterForm. IsDissabledForm blocks
 * repeated taps until the page appears again.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using IxleTia.Model;
using IxleTia.Helpers;
using IxleTia.Views;
using Language;
using static Core.Events;
using Core.DataIO;
using Logic.POSTerminal;

namespace IxleTia.Forms
{
	public class MainMenuForm : BaseContentPage
	{        
		/// <summary>
		/// Holds whichever view SetView chose last; each call wraps it in a new StackLayout that
		/// replaces PageContent.
		/// </summary>
		private ContentView _contentView;

		private ListView AvailableObjectsView;
		private ObservableCollection<MyMenuItem> AvailableObjectsList;

        public MainMenuForm()
		{
			SetHeaderBackButton(false);

			PageTitle = "Авторизація";

			// Читання сертифікатів

			StackLayout ContentStack = new StackLayout {
				VerticalOptions = LayoutOptions.FillAndExpand,
				Children = {
					new Label {
						Text = "Читання сертифікатів....".ToUpper(),
						HorizontalOptions = LayoutOptions.Center,
						VerticalOptions = LayoutOptions.CenterAndExpand,
						TextColor = Color.FromRgba(0, 0, 0, 200),
						FontSize = 14,
						LineBreakMode = LineBreakMode.TailTruncation							
					}
				}
			};

			PageContent = ContentStack;

			// The mask covers the page until the init callback hides it. Init runs on a pool
			// thread so the page stays responsive, and the callback's UI work goes through
			// BeginInvokeOnMainThread because Xamarin.Forms views must be changed on the main
			// thread.
			ShowMask();
			Task.Run(() => {
				Core.Config.init(DependencyService.Get<Core.IPlatformInfo>(), DependencyService.Get<Core.DataIO.SQLiteConnection>(), () => {
						Device.BeginInvokeOnMainThread(() => {
							HideMask();
							SetView();
						});
					});
				});
		}

		public void SetView()
		{
			var PageTitleText = "Авторизація";
			_contentView = new ContentView { };

			// Signed-out users get the login view with no back button. Signed-in users get the
			// tax-object list with back enabled, and the back handler uses that button to sign
			// them out.
			if (!App.IsAutorization)
			{
				PageTitleText = "Авторизація";
				SetHeaderBackButton(false);			

				_contentView = GetLoginView();
			}
			else {              
				PageTitleText = Language.POSTerminal.Menu.PointOfSale;
				SetHeaderBackButton(true);

				AvailableObjectsList = new ObservableCollection<MyMenuItem>();

				// Objects are listed alphabetically by Name. Each menu item keeps the whole
				// TaxObjectItem in Item so the selection handler can get it back, and uses Tin as
				// Id.
				foreach (TaxObjectItem item in POSTerminalService.AvailableObjects.TaxObjects.OrderBy(o => o.Name))
				{
					AvailableObjectsList.Add(new MyMenuItem
					    {
					        Id = item.Tin,
					        Title = item.Name,
					        Subtitle = item.Address,
					        Item = item,
					        Icon = ImageSource.FromResource("IxleTia.Images.POSTerminal.sklad_torgovlya.png")
					    });
				}

				AvailableObjectsView = new ListView
				{
					SeparatorVisibility = SeparatorVisibility.None,
					HasUnevenRows = true,
					VerticalOptions = LayoutOptions.StartAndExpand,
					HorizontalOptions = LayoutOptions.FillAndExpand,					
					ItemTemplate = new DataTemplate(() => {
						Image icon = new Image
						{
							Aspect = Aspect.AspectFit,
							HorizontalOptions = LayoutOptions.Start,
							VerticalOptions = LayoutOptions.Center,
							HeightRequest = 34,
							WidthRequest = 34
						};
						// These binding paths are property names of MyMenuItem, so renaming Icon,
						// Title or Subtitle there leaves these cells blank without any error.
						icon.SetBinding(Image.SourceProperty, "Icon");

						Label titleLabel = new Label
						{
							VerticalOptions = LayoutOptions.Center,
							TextColor = Color.FromRgba(0, 0, 0, 250),
							FontSize = 16
						};
						titleLabel.SetBinding(Label.TextProperty, "Title");

						Label subtitlelabel = new Label
						{
							VerticalOptions = LayoutOptions.Center,
							TextColor = Color.FromRgba(0, 0, 0, 200),
							FontSize = 12,
							LineBreakMode = LineBreakMode.TailTruncation
						};
						subtitlelabel.SetBinding(Label.TextProperty, "Subtitle");

						StackLayout stackLayout = new StackLayout
						{
							VerticalOptions = LayoutOptions.CenterAndExpand,
							Padding = new Thickness(0),
							Orientation = StackOrientation.Horizontal,
							Children =
							{
								icon,

								new StackLayout {
									VerticalOptions = LayoutOptions.Center,
									HorizontalOptions = LayoutOptions.StartAndExpand,
									Spacing = 0,
									Padding = new Thickness(10, 0),
									Children = {
											titleLabel,
											subtitlelabel
									}
								},

								new Image
								{									
									Source = ImageSource.FromResource("IxleTia.Images.detail.png"),
									Aspect = Aspect.AspectFit,
									HorizontalOptions = LayoutOptions.End,						
									VerticalOptions = LayoutOptions.Center,
									HeightRequest = 17
								}
							}
						};

						return MyHelpers.GetViewCell(stackLayout);							
					})
				};

				AvailableObjectsView.ItemsSource = AvailableObjectsList;
				AvailableObjectsView.ItemSelected += OnSelectedItem;
				AvailableObjectsView.BackgroundColor = Color.FromHex("#FFffffff");

				_contentView = new ContentView
				{
					Padding = new Thickness(0),
					Content = AvailableObjectsView
				};
			}

			PageTitle = PageTitleText;

			PageContent = new StackLayout
			{
				VerticalOptions = LayoutOptions.FillAndExpand,
				Children = { _contentView }
			};

			// Re-enables selection after every rebuild, including one caused by the back button.
			IsDissabledForm = false;
		}

		private ContentView GetLoginView()
		{
			return new LoginView(_EnvrService, this);
		}

		protected override void OnAppearing()
		{
			IsDissabledForm = false;
			base.OnAppearing();
		}

		// Обробка кнопки 'назад'
		protected override bool OnBackButtonPressed()
		{
			// Back signs the user out and redraws the login view. The default back handling runs
			// only when no user was signed in.
			bool wasAuthorised = App.IsAutorization;
			App.IsAutorization = false;
			SetView();

			return wasAuthorised;
		}

		// Обробка вибору торг. точки
		public void OnSelectedItem(object sender, SelectedItemChangedEventArgs e)
		{
			((ListView)sender).SelectedItem = null;

			// Clearing SelectedItem first lets the same row be chosen again later. Clearing it
			// raises ItemSelected once more with a null item, which the check below ignores.
			MyMenuItem menuItemSelected = e.SelectedItem as MyMenuItem;
			if (!IsDissabledForm && menuItemSelected != null)
			{
				TaxObjectItem item = menuItemSelected.Item as TaxObjectItem;
				if (item != null)
				{
					// Set before navigating so a second tap during the push does nothing;
					// OnAppearing clears it when this page shows again.
					IsDissabledForm = true;

					POSTerminalService.TaxObjectItem = item;

					Navigation.PushAsync(new CashRegisterForm(item), true);
				}
			}
		}

		/// <summary>
		/// Runs the same initialisation as the constructor, but directly on the calling thread
		/// instead of through Task.Run.
		/// </summary>
		private void db() 
		{
			Core.Config.init(DependencyService.Get<Core.IPlatformInfo>(), 
				DependencyService.Get<SQLiteConnection>(), new EmptyDelegate(() => {
					Device.BeginInvokeOnMainThread(() => {
						HideMask();
						SetView();
					});
				}));
		}
	}
}
