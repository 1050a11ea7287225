/*
 * Lists the terminal's nomenclature wares by name and lets the user filter them, open one for
 * editing or add a new one. OnAppearing rebuilds NomenclatureSource from
 * POSTerminalService.NomenclatureWares each time the page shows, so the list reflects that
 * collection whenever the user returns. NameAutocompleteTextChanged rebuilds it from the same
 * source with a substring filter. Both assign a fresh collection to ItemsSource rather than
 * editing the old one. IsDissabledForm is set on selection so that a second tap cannot push
 * another edit page, and it is cleared when this page appears again.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using IxleTia.Helpers;
using IxleTia.Components;
using Logic.POSTerminal;
using IxleTia.Model;
using System.Collections.ObjectModel;
using static Core.Events;
using IxleTia.Views;
using Language.POSTerminal;
using Menu = Language.POSTerminal.Menu;

namespace IxleTia.Forms.POSTerminal
{
    public class NomenclatureListForm : BaseContentPage
    {
        /// <summary>
        /// Bound to NomenclatureSource. Each cell's template reads Title, Subtitle and Sum from a
        /// MyMenuItem.
        /// </summary>
        private ListView NomenclatureListView;

        /// <summary>
        /// Replaced with a new collection on every appearance and every filter change, never edited
        /// in place.
        /// </summary>
        ObservableCollection<MyMenuItem> NomenclatureSource;
        
        private Autocomplete NameAutocompleteField;

        public NomenclatureListForm()
        {
            SetView();
        }

        public void SetView()
        {
            SetHeaderBackButton(true);

            NameAutocompleteField = new Autocomplete
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                CountCharsStartAutocomplite = 1
            };

            NameAutocompleteField.TextChanged += NameAutocompleteTextChanged;
            NameAutocompleteField.Entry.Placeholder = "Введіть найменування";
           
            var autocompletes = new ContentView
            {
                Padding = new Thickness(10),
                Content = NameAutocompleteField
            };

            NomenclatureListView = new ListView
            {
                SeparatorVisibility = SeparatorVisibility.None,
                HasUnevenRows = true,
                VerticalOptions = LayoutOptions.Start,

                ItemTemplate = new DataTemplate(() =>
                {
                    // The template runs once per cell. It shows NAME as the title, CODE as the
                    // subtitle and PRICE on the right, followed by a detail image.
                    var title = new Label
                    {
                        VerticalOptions = LayoutOptions.Center,
                        LineBreakMode = LineBreakMode.TailTruncation,
                        TextColor = Color.FromRgba(0, 0, 0, 250),
                        FontSize = 15
                    };

                    title.SetBinding(Label.TextProperty, "Title");

                    var subtitle = new Label
                    {                        
                        VerticalOptions = LayoutOptions.Center,
                        TextColor = Color.FromRgba(0, 0, 0, 200),
                        FontSize = 12,
                        LineBreakMode = LineBreakMode.TailTruncation
                    };

                    subtitle.SetBinding(Label.TextProperty, "Subtitle");

                    var descriptionLayout = new StackLayout
                    {
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalOptions = LayoutOptions.Start,
                        Spacing = 0,
                        Padding = new Thickness(10, 0),
                        Children = {
                            title,
                            subtitle
                        },
                    };

                    var nomenclatureSum = new Label 
                    {
                        VerticalOptions = LayoutOptions.Center,
                        TextColor = Color.FromRgba(0, 122, 255, 255),
                        HorizontalOptions = LayoutOptions.EndAndExpand,                        
                        LineBreakMode = LineBreakMode.NoWrap,
                        FontSize = 14
                    };

                    nomenclatureSum.SetBinding(Label.TextProperty, "Sum");

                    var detailImage = new Image()
                    {
                        Source = ImageSource.FromResource("IxleTia.Images.detail.png"),
                        Aspect = Aspect.AspectFit,
                        HorizontalOptions = LayoutOptions.End,
                        VerticalOptions = LayoutOptions.Center,
                        HeightRequest = 17
                    };

                    var cellWrapper = new StackLayout()
                    {
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        Padding = new Thickness(0),
                        Orientation = StackOrientation.Horizontal,
                        Children =
                        {
                                descriptionLayout,
                                nomenclatureSum,
                                detailImage   
                        }
                    };
                    // The horizontal layout is wrapped by MyHelpers.GetViewCell, because a
                    // ListView item template has to produce a Cell rather than a plain view.
                    return MyHelpers.GetViewCell(cellWrapper);
                })
            };

            NomenclatureListView.ItemSelected += OnSelectedItem;
            NomenclatureListView.BackgroundColor = Color.FromHex("#FFffffff");

            var list = new ContentView()
            {
                Padding = new Thickness(0),
                Content = NomenclatureListView
            };

            var addItemImage = new Image()
            {
                WidthRequest = 50,
                HeightRequest = 50,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Source = ImageSource.FromResource("IxleTia.Images.addproduct.png"),
                GestureRecognizers =
                {
                    new TapGestureRecognizer
                    {
                        // Tapping the add image opens NomenclatureEditForm without a ROW.
                        // OnSelectedItem, by contrast, passes the chosen ware.
                        Command = new Command((o) =>
                        {
                            Navigation.PushAsync(new NomenclatureEditForm(), true);
                        })
                    }
                }                    
            };

            var addItemPanel = new StackLayout
            {
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0,0,25,25),
                Children =
                {
                    addItemImage
                }
            };                      

            PageTitle = Menu.Nomenclature;
          
            PageContent = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    autocompletes,
                    list,
                    addItemPanel
                }
            };
        }

        protected override void OnAppearing()
        {
            // Cleared here so the list accepts taps again after returning from an edit page opened
            // by OnSelectedItem.
            IsDissabledForm = false;

            NomenclatureSource = new ObservableCollection<MyMenuItem>();
            // Sorted by NAME with the default comparer, which puts null names first. Unlike the
            // filter below, this loop keeps rows whose NAME is null or empty.
            foreach (var row in POSTerminalService.NomenclatureWares.OrderBy(o=>o.NAME))
            {   
                NomenclatureSource.Add(new MyMenuItem()
                {
                    Title = row.NAME,
                    Sum = row.PRICE,
                    Subtitle = row.CODE,
                    Item = row
                });
            }

            NomenclatureListView.ItemsSource = NomenclatureSource;

            base.OnAppearing();
        }

        protected override bool OnBackButtonPressed()
        {
            return base.OnBackButtonPressed();
        }

        /// <summary>
        /// Clearing SelectedItem first removes the highlight so the same row can be chosen again.
        /// It also raises ItemSelected once more with a null item, which the null check below
        /// ignores.
        /// </summary>
        public  void OnSelectedItem(object sender, SelectedItemChangedEventArgs e)
        {
            (sender as ListView).SelectedItem = null;
            var item = e.SelectedItem as MyMenuItem;
            // IsDissabledForm blocks repeated taps while an edit page is being pushed. OnAppearing
            // resets it.
            if (!IsDissabledForm && item != null)
            {
                var wareItem = item.Item as ROW;
                if(wareItem != null)
                {
                    IsDissabledForm = true;
                    Navigation.PushAsync(new NomenclatureEditForm(wareItem), true);
                }
                else
                {
                    // When no ROW stands behind the item, nothing is opened, the form stays
                    // enabled and an alert is shown.
                    IsDissabledForm = false;
                    DisplayAlert("Помилка!","ROW null","OK");
                }   
            }
        }

        /// <summary>
        /// The sender is the search text itself, cast to string. Matching is a case-insensitive
        /// substring test, so typing "mil" keeps both "Milk" and "Family". Empty text matches every
        /// row with a name, because any string contains the empty string.
        /// </summary>
        private void NameAutocompleteTextChanged(object sender, TextChangedEventArgs e)
        {
            NomenclatureSource = new ObservableCollection<MyMenuItem>();
            foreach (var row in POSTerminalService.NomenclatureWares.OrderBy(o=>o.NAME))
            {
                // This check keeps null names away from ToLower. Empty names are dropped as well,
                // so such rows never appear once filtering has run, even with an empty filter.
                if (!string.IsNullOrEmpty(row.NAME))
                {
                    if (row.NAME.ToLower().Contains(((string)sender).ToLower()))
                    {
                        NomenclatureSource.Add(new MyMenuItem()
                        {
                            Title = row.NAME,
                            Sum = row.PRICE,
                            Subtitle = row.CODE,
                            Item = row
                        });
                    }
                }
            }
            // A new collection is assigned on every keystroke, so the list always shows the result
            // for the full current text and not a refinement of the previous one.
            NomenclatureListView.ItemsSource = NomenclatureSource;
            NameAutocompleteField.Animate = false;
        }
    }
}
