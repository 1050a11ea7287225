/*
 * Shows the cash registers of the chosen tax object as a list ordered by local number, with an
 * image button that opens the nomenclature list. Tapping a register locks the page, shows a mask
 * and asks the environment service for that register's status by its fiscal number. The callback
 * runs on the main thread and stores the next local number in the shared POSTerminalService. It
 * opens the register menu when the register is not in use, or when it is in use under the current
 * certificate's name. The IsDissabledForm flag keeps a second tap from starting another request
 * while one is pending.
 */
using Logic.POSTerminal;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using IxleTia.Model;
using IxleTia.Helpers;

namespace IxleTia.Forms
{
    public class CashRegisterForm : IxleTia.Views.BaseContentPage
    {
        /// <summary>
        /// Built in SetView; its selection is cleared in OnSelectedItem.
        /// </summary>
        ListView CashRegisterView;

        /// <summary>
        /// Supplies the registers listed and the page title.
        /// </summary>
        TaxObjectItem _TaxObjectItem;

        public CashRegisterForm(TaxObjectItem taxObjectItem)
        {
            _TaxObjectItem = taxObjectItem;

            // SetView builds the whole page, so the tax object must be set before this call.
            SetView();
        }

        public void SetView()
        {
            SetHeaderBackButton(true);

            var menuItems = new ObservableCollection<MyMenuItem>();
            // Registers are sorted ascending by NumLocal, so local numbers 3, 1, 2 are listed as
            // 1, 2, 3. Each register stays in MyMenuItem.Item, so OnSelectedItem can cast it back.
            foreach (CashRegisterItem item in _TaxObjectItem.CashRegisters.OrderBy(o => o.NumLocal))
            {
                menuItems.Add(new MyMenuItem()
                {
                    Id = item.NumLocal,
                    Title = Language.POSTerminal.Menu.Cashbox + " № " + item.NumLocal.ToString(),
                    Item = item,
                    Icon = ImageSource.FromResource("IxleTia.Images.POSTerminal.pos-terminal.png")
                });
            }

            CashRegisterView = new ListView
            {
                SeparatorVisibility = SeparatorVisibility.None,
                ItemTemplate = new DataTemplate(() =>
                {
                    var label = new Label { VerticalOptions = LayoutOptions.Center };
                    label.TextColor = Color.FromRgba(0, 0, 0, 250);
                    label.FontSize = 16;
                    label.SetBinding(Label.TextProperty, "Title");

                    // The detail.png source is only a default; the binding below replaces it with
                    // the row's Icon.
                    var image = new Image
                    {
                        Source = ImageSource.FromResource("IxleTia.Images.detail.png"),
                        HorizontalOptions = LayoutOptions.Start,
                        VerticalOptions = LayoutOptions.Center,
                        Aspect = Aspect.AspectFit,
                        HeightRequest = 34,
                        WidthRequest = 34,
                    };
                    image.SetBinding(Image.SourceProperty, "Icon");

                    // This image has no binding, so every row ends with detail.png.
                    var image2 = new Image
                    {
                        Source = ImageSource.FromResource("IxleTia.Images.detail.png"),
                        HorizontalOptions = LayoutOptions.End,
                        VerticalOptions = LayoutOptions.Center,
                        Aspect = Aspect.AspectFit,
                        HeightRequest = 17,
                    };

                    return MyHelpers.GetViewCell(new StackLayout
                    {
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        Padding = new Thickness(0),
                        Orientation = StackOrientation.Horizontal,
                        Children = {
                                     image,
                                     new StackLayout {
                                         VerticalOptions = LayoutOptions.Center,
                                         HorizontalOptions = LayoutOptions.StartAndExpand,
                                         Spacing = 0,
                                         Padding = new Thickness(10,0),
                                         Children ={label}
                                     },
                                     image2
                            }
                        }
                    );
                }),
                ItemsSource = menuItems,
                HasUnevenRows = true,
                VerticalOptions = LayoutOptions.Start
            };
            // Selection is the only way a register is opened from this list.
            CashRegisterView.ItemSelected += OnSelectedItem;
            CashRegisterView.BackgroundColor = Color.FromHex("#FFffffff");

            var menuListSP = new ContentView {
                Padding = new Thickness(0),
                Content = CashRegisterView
            };

            var imgButton = new Image
            {
                WidthRequest = 50,
                HeightRequest = 50,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Source = ImageSource.FromResource("IxleTia.Images.nomenclature.png"),
                GestureRecognizers =
                {
                    new TapGestureRecognizer{
                          // This tap does not check or set IsDissabledForm, unlike list selection.
                          Command = new Command<object>((o)=>
                         {
                              Navigation.PushAsync(new IxleTia.Forms.POSTerminal.NomenclatureListForm());
                         }),
                     }
                }
            };

            // The right and bottom padding of 25 keeps the button off the lower right corner.
            var btSP = new StackLayout
            {
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0, 0, 25, 25),
                Children = { imgButton }
            };

            PageTitle = _TaxObjectItem.Name;
            PageContent = new StackLayout {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children = { menuListSP, btSP }
            };

            // The page starts unlocked so the first tap is accepted.
            IsDissabledForm = false;
        }

        protected override void OnAppearing()
        {
            // The lock is cleared on return, because opening a register that is not in use leaves
            // IsDissabledForm true after the push.
            IsDissabledForm = false;
            base.OnAppearing();
        }

        protected override bool OnBackButtonPressed()
        {
            // Going back clears the shared tax object.
            POSTerminalService.TaxObjectItem = null;
            return base.OnBackButtonPressed();
        }

        public void OnSelectedItem(object sender, SelectedItemChangedEventArgs e)
        {
            ((ListView)sender).SelectedItem = null;
            var mItem = e.SelectedItem as MyMenuItem;

            if (!IsDissabledForm && mItem != null)
            {
                var itemObject = mItem.Item as CashRegisterItem;

                if (itemObject != null)
                {
                    IsDissabledForm = true;
                    ShowMask();
                    // The mask and lock stay until this callback runs; the register's fiscal
                    // number is passed as the last argument.
                    _EnvrService.GetRequestStatusPPO((POSTerminalResponseObjects res2) =>
                    {
                        // All UI work in the response, including navigation and alerts, is done on
                        // the main thread.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            HideMask();
                            // Any code other than 200 unlocks the page and shows the service's own
                            // message.
                            if ((int)res2.StatusCode == 200)
                            {
                                // The response is serialized and read back, so the code below
                                // works on the deserialized RequestStatusPPO.
                                var xmlItem = _EnvrService.SerializeXML<RequestStatusPPO>(res2.Response as RequestStatusPPO);
                                // If the result is not a RequestStatusPPO, the generic error alert
                                // is shown instead.
                                if (_EnvrService.DeserializeXML<RequestStatusPPO>(xmlItem) is RequestStatusPPO itemRequestStatusPPO)
                                {
                                    // The next local number is stored before the state check, so
                                    // it is kept even when the alert path is taken.
                                    POSTerminalService.NextLocalNum = itemRequestStatusPPO.NextLocalNum;
                                    // A false State means no one holds the register, so it opens
                                    // without a name check and the page stays locked until
                                    // OnAppearing.
                                    if (!itemRequestStatusPPO.State)
                                    {
                                        POSTerminalService.CashRegisterItem = itemObject;
                                        Navigation.PushAsync(new CashRegisterMenuForm(itemRequestStatusPPO.State));
                                    }
                                    else
                                    {
                                        // When the register is in use, it opens only if the
                                        // holder's name equals the current certificate name;
                                        // otherwise the holder's name is shown.
                                        if (itemRequestStatusPPO.Name == Core.Crypto.Cert.Name)
                                        {
                                            POSTerminalService.CashRegisterItem = itemObject;
                                            Navigation.PushAsync(new CashRegisterMenuForm(itemRequestStatusPPO.State));
                                            IsDissabledForm = false;
                                        }
                                        else
                                        {
                                            IsDissabledForm = false;
                                            DisplayAlert("Увага!", Language.POSTerminal.Menu.ForTheCashierAlreadyWorking + itemRequestStatusPPO.Name, "OK");
                                        }
                                    }
                                }
                                else
                                {
                                    IsDissabledForm = false;
                                    DisplayAlert("Помилка!", Language.Errors.Err, "OK");
                                }
                            }
                            else
                            {
                                IsDissabledForm = false;
                                DisplayAlert("Помилка!", res2.Message, "OK");
                            }
                        });
                    }, itemObject.NumFiscal);
                }
                else
                {
                    IsDissabledForm = false;
                    // Reached when the tapped row's Item is not a CashRegisterItem.
                    DisplayAlert("Помилка!", "CashRegisterItem null", "OK");
                }
            }
        }
    }
}
