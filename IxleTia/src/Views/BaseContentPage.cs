/*
 * Base page that replaces the platform navigation bar with its own header: a tappable back image,
 * a title and an optional action button. Subclasses assign PageContent, which rebuilds Content as
 * the header above their layout with a dimming activity overlay on top; ShowMask and HideMask
 * toggle that overlay through IsLoadingMask. IsDissabledForm guards back navigation so one tap
 * pops only once, and OnAppearing clears it again. ShowMessage, ShowMessageYesNo and ShowSaveError
 * wrap DisplayAlert and report the answer through a DialogResultDelegate.
 */
namespace IxleTia.Views
{
    using System;
    using Core;
    using static Core.Events;
    using Logic.POSTerminal;
    using Xamarin.Forms;

    public class BaseContentPage : ContentPage
    {                             
        #region Class variables
        /// <summary>
        /// Set when a back navigation starts and cleared in OnAppearing; while it is true, taps on
        /// the back image are ignored.
        /// </summary>
        private bool _IsDissabledForm;
        /// <summary>
        /// Obtained from POSTerminalService.Instance in the constructor.
        /// </summary>
        public POSTerminalService _EnvrService;
        private Label titleLabel;
        private Button headerButton;
        private ContentView headerView;
        private Image backButton;
        private ContentView contentBack;
        /// <summary>
        /// gridProgress and activity exist only after PageContent is first set to a non-null
        /// layout; until then they are null.
        /// </summary>
        private Grid gridProgress;
        private ActivityIndicator activity;
        #endregion

        #region Property
        public bool IsDissabledForm
        {
            get { return this._IsDissabledForm; }
            set { this._IsDissabledForm = value; }
        }
        #region MyLoadingMask
        private bool _IsLoadingMask;
        public bool IsLoadingMask
        {
            get { return _IsLoadingMask; }
            // Call order matters: setting this, or calling ShowMask or HideMask, before
            // PageContent has been assigned dereferences a null activity and throws.
            set
            {
                _IsLoadingMask = value;
                this.activity.IsRunning = _IsLoadingMask;
                this.gridProgress.IsVisible = _IsLoadingMask;
            }
        }
        #endregion
        #region TitleVariable
        private string _PageTitle;
        public string PageTitle
        {
            get { return _PageTitle; }
            set
            {
                _PageTitle = value;
                if (titleLabel != null)
                {
                    this.titleLabel.Text = _PageTitle;
                }
            }
        }
        #endregion
        #region PageContent
        private StackLayout _PageContent;
        public StackLayout PageContent
        {
            get
            {
                return _PageContent;
            }
            // Each non-null assignment builds a fresh layout tree and a fresh loading overlay and
            // makes them the page Content; assigning null only clears the field and leaves the
            // current Content on screen.
            set
            {
                _PageContent = value;
                if (_PageContent != null)
                {
                    StackLayout pageLayout = new StackLayout
                    {
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        Children =
                        {
                            this.headerView,
                            _PageContent
                        }
                    };

                    // pageLayout and gridProgress both go into the single cell of this Grid, so
                    // the overlay is drawn over the whole page, header included.
                    Grid grid = new Grid
                    {
                        Children =
                    {
                        pageLayout
                    }
                    };

                    // The #AARRGGBB colour is black with alpha 0x50, dimming what lies beneath;
                    // the star, auto, star rows centre the indicator vertically inside the 50-unit
                    // padding.
                    this.gridProgress = new Grid()
                    {
                        BackgroundColor = Color.FromHex("#50000000"),
                        Padding = new Thickness(50),
                        RowDefinitions =
                        {
                            new RowDefinition
                            {
                                Height = new GridLength(1, GridUnitType.Star)
                            },
                            new RowDefinition
                            {
                                Height = new GridLength(1, GridUnitType.Auto)
                            },
                            new RowDefinition
                            {
                                Height = new GridLength(1, GridUnitType.Star)
                            }
                        }

                    };
                    // Carries the current mask state over to the new overlay, so replacing content
                    // while masked keeps the page masked.
                    this.gridProgress.IsVisible = this.IsLoadingMask;

                    this.activity = new ActivityIndicator
                    {
                        IsEnabled = true,
                        IsVisible = true,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        IsRunning = true,
                        Color = Color.White
                    };


                    // Row 1 is the Auto row between the two star rows.
                    gridProgress.Children.Add(this.activity, 0, 1);
                    grid.Children.Add(gridProgress);
                    // Replaces the header-only layout set in the constructor; the same headerView
                    // is reused in the new tree.
                    base.Content = grid;
                }
            }
        }
        #endregion
        #endregion

        public BaseContentPage()
        {
            _EnvrService = POSTerminalService.Instance();
            base.BackgroundColor = Color.FromHex("#FFffffff");
            // The platform bar and its back button are hidden because the header built below takes
            // their place.
            NavigationPage.SetHasBackButton(this, false);
            NavigationPage.SetHasNavigationBar(this, false);
            this.contentBack = new ContentView
            {
                HeightRequest = 50,
                WidthRequest = 30,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            this.backButton = new Image
            {
                Source = ImageSource.FromResource("IxleTia.Images.back.png"),
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 30,
                WidthRequest = 30
            };
            this.contentBack.Content = this.backButton;
            TapGestureRecognizer tapRB = new TapGestureRecognizer();
            tapRB.Tapped += (s, e) =>
            {
                // Checking and setting the flag before calling OnBackButtonPressed turns rapid
                // repeated taps into a single pop.
                if (!this.IsDissabledForm)
                {
                    this.IsDissabledForm = true;
                    this.OnBackButtonPressed();
                }
            };
            this.contentBack.GestureRecognizers.Add(tapRB);

            this.titleLabel = new Label
            {
                TextColor = Color.FromRgba(255, 255, 255, 255),
                FontSize = 20,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center
            };

            // Hidden until a subclass calls SetHeaderButtonVisible; its text can be replaced
            // through SetHeaderButtonText.
            this.headerButton = new Button
            {
                Text = "Готово",
                FontAttributes = FontAttributes.Bold,
                FontSize = 14,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = Color.FromRgba(0, 122, 255, 235),
                TextColor = Color.FromRgba(255, 255, 255, 255),
                BorderWidth = 1,
                BorderColor = Color.FromRgba(0, 122, 255, 135),
                IsVisible = false            ,
                WidthRequest  = 90
            };

            this.headerButton.Clicked += (object sender, EventArgs e) =>
            {
                // Dims the button to 0.5 as click feedback until HeaderButtonClick restores it.
                this.headerButton.Opacity = 0.5;
                this.HeaderButtonClick();
            };

            this.headerView = new ContentView
            {
                Padding = new Thickness(10, 0, 5, 0),
                HeightRequest = 50,
                MinimumHeightRequest = 50,
                BackgroundColor = Color.FromRgba(0, 78, 152, 255),
                VerticalOptions = LayoutOptions.Start,
                Content = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 10,
                    VerticalOptions = LayoutOptions.Center,
                    Children =
                    {
                        this.contentBack,
                        this.titleLabel,
                        this.headerButton
                    }
                }
            };

            // iOS gets a 60-unit header with 10 units of top padding; every other platform uses 50
            // units and no top padding. Each case overrides the Thickness(10, 0, 5, 0) set above,
            // making the left padding 15.
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    this.headerView.HeightRequest = 60;
                    this.headerView.Padding = new Thickness(15, 10, 5, 0);
                    break;
                case Device.Android:
                    this.headerView.HeightRequest = 50;
                    this.headerView.Padding = new Thickness(15, 0, 5, 0);
                    break;
                case Device.WPF:
                    this.headerView.HeightRequest = 50;
                    this.headerView.Padding = new Thickness(15, 0, 5, 0);
                    break;
                default:
                    this.headerView.HeightRequest = 50;
                    this.headerView.Padding = new Thickness(15, 0, 5, 0);
                    break;
            }

            StackLayout baseLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    this.headerView
                }
            };
            // Until PageContent is assigned, the page shows only the header.
            base.Content = baseLayout;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Re-enables the back tap each time the page becomes visible, including on return from
            // a page pushed on top of it.
            this.IsDissabledForm = false;
        }

        protected override bool OnBackButtonPressed()
        {
            // The page pops itself, and true is returned so the platform back-key handling does
            // not pop again. A root page leaves it to the platform.
            if (Navigation.NavigationStack.Count < 2)
                return base.OnBackButtonPressed();
            // PopAsync is not awaited; the flag stays set until this page appears again.
            this.IsDissabledForm = true;
            Navigation.PopAsync();
            return true;
        }

        /// <summary>
        /// Subclasses override this to act on the header button; an override that does not call
        /// base leaves the button at half opacity.
        /// </summary>
        protected virtual void HeaderButtonClick()
        {
            this.headerButton.Opacity = 1;
        }

        public void SetHeaderButtonText(String title)
        {
            if (this.headerButton != null)
            {
                this.headerButton.Text = title;
            }
        }

        public void SetHeaderButtonVisible(bool isVisible)
        {
            if (this.headerButton != null)
            {
                this.headerButton.IsVisible = isVisible;
            }
        }

        public void SetHeaderBackButton(bool isVisible)
        {
            if (this.contentBack != null)
            {
                this.contentBack.IsVisible = isVisible;
            }
        }

        #region LoadingMask
        public void ShowMask()
        {
            this.IsLoadingMask = true;
        }

        public void HideMask()
        {
            this.IsLoadingMask = false;
        }
        #endregion
        #region Message

        /// <summary>
        /// Because the method is async void, callers cannot await the answer, so the callback,
        /// which may be null, is the only way to receive it. Pressing ТАК yields D_YES and pressing
        /// НІ yields D_NO.
        /// </summary>
        public async void ShowMessageYesNo(string title, string descr, DialogResultDelegate callback)
        {
            if (await this.DisplayAlert(title, descr, "ТАК", "НІ"))
            {
                if (callback != null)
                    callback(DialogResultType.D_YES, null);
            }
            else
            {
                if (callback != null)
                    callback(DialogResultType.D_NO, null);
            }
        }

        public async void ShowMessage(string title, string descr, DialogResultDelegate callback = null)
        {
            // With accept set to null and cancel set to "OK", DisplayAlert returns false when OK
            // is pressed. The negated result therefore fires the callback with D_YES once the
            // alert is dismissed.
            if (!await this.DisplayAlert(title, descr, null,"OK"))
            {
                if (callback != null)
                    callback(DialogResultType.D_YES, null);
            }
        }

        /// <summary>
        /// For a store callback whose result is not waited for: a failed save shows a message.
        /// </summary>
        public void ShowSaveError(bool error)
        {
            // The message is posted to the main thread because a store callback may arrive on
            // another thread; when error is false, nothing is shown.
            if (error)
                Device.BeginInvokeOnMainThread(() => ShowMessage("Помилка!", Language.Errors.ErrorSaving));
        }
        #endregion
    }
}
