/*
 * Builds the ware list for the new-check form and keeps it in sync with that form's state. A
 * ListView template holds two layouts in every cell: a ware row (name, "price грн. х amount",
 * cost, detail arrow, separator) and a total row (name and sum). Bindings to IsItem and IsTotal
 * decide which layout is visible. SetDataView rebuilds the items from PageForm.WaresList and adds
 * a total line at the end. Tapping a ware row, the trash icon or the add-product icon acts on the
 * form by setting its current ware or view mode, or by clearing and closing it. Dispose detaches
 * the selection handler attached in the constructor.
 */
using Core;
using static Core.Events;
using Logic.POSTerminal;
using IxleTia.Forms;
using IxleTia.Helpers;
using IxleTia.Model;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using Xamarin.Forms;

namespace IxleTia.Views.POSTerminal
{
    public class WaresListView : ContentView
    {
        /// <summary>
        /// Owning form; it supplies the wares, shows dialogs and switches views through its
        /// viewMode property.
        /// </summary>
        NewCheckForm PageForm;
        public ListView WaresList;
        /// <summary>
        /// Public and replaced by a new instance on every SetDataView call, so a reference taken
        /// from outside earlier stops following the list shown.
        /// </summary>
        public ObservableCollection<MyMenuItem> WaresListSource;
        public WaresListView(NewCheckForm page)
        {
            PageForm = page;
            // Starts empty so the ListView has a non-null source before the first SetDataView
            // call.
            WaresListSource = new ObservableCollection<MyMenuItem>();

            #region Detail pages
            WaresList = new ListView
                        {
                            SeparatorVisibility = Xamarin.Forms.SeparatorVisibility.None,
                            HasUnevenRows = true,
                            ItemTemplate = new DataTemplate(() =>
                                {
                                    // NameLabel and SumLabel belong to the total row;
                                    // FullNameLabel, ElementCountLabel and TSumLabel belong to the
                                    // ware row, so Title and Sum are each bound twice.
                                    Label NameLabel = new Label()
                                    {
                                        VerticalOptions = LayoutOptions.Center,
                                        HorizontalOptions = LayoutOptions.StartAndExpand,
                                        TextColor = Color.FromRgba(0, 0, 0, 250),
                                        FontAttributes = FontAttributes.Bold,
                                        FontSize = 20
                                    };
                                    NameLabel.SetBinding(Label.TextProperty, "Title");

                                    Label SumLabel = new Label()
                                    {
                                        VerticalOptions = LayoutOptions.Center,
                                        HorizontalOptions = LayoutOptions.End,
                                        TextColor = Color.FromRgba(0, 122, 255, 255),
                                        FontAttributes = FontAttributes.Bold,
                                        FontSize = 20
                                    };
                                    SumLabel.SetBinding(Label.TextProperty, "Sum");

                                    Label FullNameLabel = new Label()
                                    {
                                        VerticalOptions = LayoutOptions.Center,
                                        TextColor = Color.FromRgba(0, 0, 0, 250),
                                        FontSize = 15,
                                        LineBreakMode = LineBreakMode.TailTruncation
                                    };
                                    FullNameLabel.SetBinding(Label.TextProperty, "Title");

                                    Label ElementCountLabel = new Label()
                                    {
                                        VerticalOptions = LayoutOptions.Center,
                                        TextColor = Color.FromRgba(0, 122, 255, 255),
                                        FontSize = 13,
                                        LineBreakMode = LineBreakMode.TailTruncation
                                    };
                                    // Subtitle holds the "price грн. х amount" text built in
                                    // SetDataView, for example "10.5 грн. х 2".
                                    ElementCountLabel.SetBinding(Label.TextProperty, "Subtitle");

                                    Label TSumLabel = new Label()
                                    {
                                        VerticalOptions = LayoutOptions.Center,
                                        TextColor = Color.FromRgba(0, 122, 255, 255),
                                        FontSize = 14                                        
                                    };
                                    TSumLabel.SetBinding(Label.TextProperty, "Sum");

                                    var stackWares = new StackLayout
                                    {
                                        VerticalOptions = LayoutOptions.CenterAndExpand,
                                        Padding = new Thickness(0),
                                        Orientation = StackOrientation.Horizontal,
                                        Children = {new StackLayout{
                                                        VerticalOptions = LayoutOptions.Center,
                                                        HorizontalOptions = LayoutOptions.StartAndExpand,
                                                        Spacing = 0,
                                                        Padding = new Thickness ( 5, 0 ),
                                                        Children = {FullNameLabel, ElementCountLabel}
                                                    },
                                                    TSumLabel,                                    
                                                    new Image { 
                                                        Source = ImageSource.FromResource("IxleTia.Images.detail.png"),
                                                        Aspect = Aspect.AspectFit,
                                                        HorizontalOptions = LayoutOptions.End,
                                                        VerticalOptions = LayoutOptions.Center,
                                                        HeightRequest = 17
                                                    }
                                        }
                                    };
                                    // The ware layout shows only for items built with IsItem =
                                    // true, which SetDataView sets on each ware.
                                    stackWares.SetBinding(StackLayout.IsVisibleProperty, "IsItem");

                                    var stackTotal = new StackLayout
                                    {
                                        Padding = new Thickness(5, 10),
                                        Orientation = StackOrientation.Horizontal,
                                        HorizontalOptions = LayoutOptions.FillAndExpand,
                                        VerticalOptions = LayoutOptions.Start,
                                        Children = { NameLabel, SumLabel }
                                    };
                                    // The total item is built with IsTotal set and no IsItem, so
                                    // only this layout shows for it.
                                    stackTotal.SetBinding(StackLayout.IsVisibleProperty, "IsTotal");                                    
                                                                        
                                    // The separator line binds to IsItem as well, so it appears
                                    // under ware rows but not under the total row.
                                    var vLayout = MyHelpers.GetLine(1);
                                    vLayout.SetBinding(VisualElement.IsVisibleProperty, "IsItem");

                                    var mycell = new ViewCell { Height = 55 };
                                    mycell.View = new StackLayout
                                    {
                                        BackgroundColor = Color.FromHex("#FFffffff"),
                                        Spacing = 3,
                                        Padding = new Thickness(10, 0),                                        
                                        Orientation = StackOrientation.Vertical,
                                        Children = {stackWares, stackTotal, vLayout }
                                    };

                                    return mycell;
                         })
            };
            // SetDataView assigns ItemsSource again because it replaces the collection instead of
            // changing it.
            WaresList.ItemsSource = WaresListSource;
            // The handler attached here is detached in Dispose.
            WaresList.ItemSelected += OnSelectedItem;
            
            WaresList.BackgroundColor = Color.FromHex("#FFffffff");

            #endregion 

            #region Others pages
            var trashItem = new Image
            {
                WidthRequest = 50,
                HeightRequest = 50,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Source = ImageSource.FromResource("IxleTia.Images.totrash.png"),
                GestureRecognizers = {new TapGestureRecognizer 
                                        {
                                            Command = new Command((o) => {
                                                                        // Nothing happens unless the user answers Yes in the
                                                                        // confirmation dialog.
                                                                        PageForm.ShowMessageYesNo("Увага!", "Ви дійсно бажаєте видалити весь список товарів?", (resultDialog, value) => 
                                                                            {
                                                                                if(resultDialog == DialogResultType.Yes)
                                                                                {
                                                                                    // The form is marked disabled first, then its ware
                                                                                    // list is cleared and the form is disposed, and only
                                                                                    // after that is the page popped; PopAsync is not
                                                                                    // awaited.
                                                                                    PageForm.IsDissabledForm = true;
                                                                                    PageForm.WaresList.Clear();
                                                                                    PageForm.Dispose();
                                                                                    Navigation.PopAsync();
                                                                                }
                                                                            });
                                                        })}
                                        },
            };

            var scanItem = new Image
            {
                WidthRequest = 50,
                HeightRequest = 50,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Source = ImageSource.FromResource("IxleTia.Images.addproduct.png"),
                GestureRecognizers = {new TapGestureRecognizer 
                                        {
                                            // Only the form's view mode changes here; the switch
                                            // to scanning is left to the form's handling of that
                                            // value.
                                            Command = new Command((o) => {PageForm.viewMode = NewCheckForm.TypeView.ScanStartToList;})
                                        }
                                    }
            };

            var items = new StackLayout
            {
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0, 0, 0, 25),
                Children = {trashItem, scanItem}
            };
            #endregion

            Content = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                Children = {WaresList, items }
            };
        }

        public void OnSelectedItem(object sender, SelectedItemChangedEventArgs e)
        {
            ((ListView)sender).SelectedItem = null;
            var item = e.SelectedItem as MyMenuItem;
            if (item == null)
                return;

            // Only rows whose Item is a ROW open the editor; the total row has no Item, so tapping
            // it does nothing.
            if (item.Item is ROW)
            {
                PageForm.CurentWare = item.Item as ROW;
                PageForm.viewMode = NewCheckForm.TypeView.EditWares;
            }
        }

        public void SetDataView()
        {
            // The total is summed from _AMOUNT * _PRICE of each ware, not from the COST text shown
            // on each row. For example, 2 × 10.5 and 1 × 3 give 24, displayed as "24.00".
            double sSum = 0;
            WaresListSource = new ObservableCollection<MyMenuItem>();
            // When the form has no list, the new empty collection is created but never bound, so
            // the ListView keeps showing its current items.
            if (PageForm.WaresList != null)
            {
                foreach (var ware in PageForm.WaresList)
                {
                    // Item keeps a reference to the ware itself, which OnSelectedItem later passes
                    // to the form as the current ware.
                    WaresListSource.Add(new MyMenuItem
                    {
                        Title = ware.NAME,
                        Subtitle = ware._PRICE + " грн. х " + ware.AMOUNT,
                        Sum = ware.COST,
                        Item = ware,
                        IsItem = true
                    });
                    sSum += ware._AMOUNT * ware._PRICE;
                }

                // The total line is added only when there is at least one ware, so an empty list
                // shows no "СУМА" row.
                if (((ObservableCollection<MyMenuItem>)WaresListSource).Count > 0)
                {
                    ((ObservableCollection<MyMenuItem>)WaresListSource).Add(new MyMenuItem
                    {
                        Id = 0,
                        Title = "Сума".ToUpper(),
                        Sum = sSum.ToString("F2",CultureInfo.InvariantCulture),
                        IsTotal = true
                    });
                }

                // The collection was rebuilt above, so it must be bound again for the new rows to
                // appear.
                WaresList.ItemsSource = WaresListSource;
            }
        }
        public void Dispose()
        {
            // Detaching the handler stops selections from reaching PageForm after the view is
            // disposed.
            WaresList.ItemSelected -= OnSelectedItem;
        }
    }
}
