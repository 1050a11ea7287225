/*
 * Builds the archive page that lists the terminal's stored receipts, newest first, grouped under
 * month headings with running totals. SetView reads the checks from POSTerminalService, wraps each
 * one in a MyJournaltem, and then interleaves heading rows and total rows into a second collection
 * that becomes the list's source. A single cell template holds a layout for every row kind, and
 * bindings to IsItem, IsTitle and IsTotal show only the layout that fits the row. Tapping a row
 * goes to OnSelectedItem, which opens a detail page for a Z report or for a check whose DOCTYPE is
 * 0, but only once SetView has cleared IsDissabledForm.
 */
using Language;
using Logic.POSTerminal;
using IxleTia.Helpers;
using IxleTia.Model;
using IxleTia.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace IxleTia.Forms.MyChecks
{
    /// <summary>
    /// Page that lists archived checks; it builds its whole content once, in the constructor,
    /// through SetView.
    /// </summary>
    public class JournalMyChecksForm : BaseContentPage
    {

        // UI
        private ListView JournalListView;
        /// <summary>
        /// The page has no content until SetView runs, so the constructor calls it directly.
        /// </summary>
        public JournalMyChecksForm()
        {
            SetView();
        }
        /// <summary>
        /// Fills PageContent with either the grouped list or an empty-archive label, then sets the
        /// title and enables taps. Each call builds a new ListView and subscribes OnSelectedItem to
        /// it.
        /// </summary>
        public void SetView()
        {
            SetHeaderBackButton(true);

            // The check history comes from the terminal service; null and an empty list both lead
            // to the empty-archive branch.
            List<CHECK> list = POSTerminalService.HistoryMyChecks;

            if (list != null && list.Count > 0)
            {
                // First pass, which turns each check into one item row and adds no headings or
                // totals yet.
                ObservableCollection<MyJournaltem> source = new ObservableCollection<MyJournaltem>();

                // This sort uses ORDERDATE, but the second pass sorts again by dtCreate. Because
                // OrderByDescending is stable, ORDERDATE only decides the order of checks that
                // share the same dtCreate.
                foreach (var s in list.OrderByDescending(o => o.CHECKHEAD.ORDERDATE))
                {

                    var title = "№ " + s.CHECKHEAD.ORDERTAXNUM;
                    var subtitle = "Придбання товару";
                    // Summa shows the check's own text total, or "0.00" when it has no CHECKTOTAL.
                    // IsDetail is true only for DOCTYPE 0, which later controls the amount label,
                    // the detail arrow and whether a tap opens the check. Weekday dates are
                    // colored blue, and Saturday and Sunday a red tone.
                    source.Add(new MyJournaltem
                    {
                        Id = Convert.ToInt64(s.CHECKHEAD.ORDERTAXNUM),
                        Title = title,
                        Subtitle = subtitle,
                        Summa = s.CHECKTOTAL != null ? s.CHECKTOTAL.TOTALSUM : "0.00",
                        Date = s.CHECKHEAD.dtCreate,
                        IsDetail = s.CHECKHEAD.DOCTYPE == 0,
                        // date time
                        DayMonth = s.CHECKHEAD.dtCreate.ToString("dd"),
                        DayWeek = DateTimes.DateDayOfWeek(s.CHECKHEAD.dtCreate),
                        DayTime = s.CHECKHEAD.dtCreate.ToString("HH:mm"),
                        DayOfWeekColor = s.CHECKHEAD.dtCreate.DayOfWeek != DayOfWeek.Saturday && s.CHECKHEAD.dtCreate.DayOfWeek != DayOfWeek.Sunday ?
                           Color.FromRgba(0, 122, 255, 255) : Color.FromRgba(185, 81, 102, 255),
                        Item = s,
                        IsItem = true
                    });
                }
                // Second pass, which copies the item rows into retval and inserts a month heading
                // before each new month and a total row ("Сума") after each run.
                ObservableCollection<MyJournaltem> retval = new ObservableCollection<MyJournaltem>();
                // MinValue is year 1, month 1, so the first real check almost surely differs from
                // it and opens the first heading.
                var buf = DateTime.MinValue;
                // Running total of the numeric _TOTALSUM of the checks since the last total row,
                // kept as a double and printed with two decimals in the invariant culture.
                double sum = 0.00;
                foreach (var s in source.OrderByDescending(o => o.Date))
                {
                    // Only CHECK items take part in headings and sums; any other item is copied as
                    // it is.
                    if (s.Item is CHECK)
                    {
                        var check = s.Item as CHECK;

                        // Both month and year are compared, so January of one year and January of
                        // the next never merge under one heading. A run still open gets its total
                        // before the heading, and the sum restarts, so a total never spans two months.
                        if (check != null && ((check.CHECKHEAD.dtCreate.Month != buf.Month) || (check.CHECKHEAD.dtCreate.Year != buf.Year)))
                        {
                            // This avoids a second total when the previous run was already closed
                            // by a DOCTYPE 1 check.
                            if (retval.Count > 0 && !retval.Last().IsTotal)
                            {
                                retval.Add(new MyJournaltem
                                {
                                    Title = "Сума",
                                    Summa = sum.ToString("F2", CultureInfo.InvariantCulture),
                                    IsTotal = true,
                                });
                            }
                            // buf keeps the month and year of the heading now open; only those two
                            // parts are compared.
                            buf = check.CHECKHEAD.dtCreate;
                            retval.Add(new MyJournaltem { Title = DateTimes.MonthDateToString(s.Date), IsTitle = true });
                            sum = 0.00;
                        }
                        // A check without CHECKTOTAL still appears as a row but adds nothing to
                        // the sum.
                        if (check != null && check.CHECKTOTAL != null)
                            sum += check.CHECKTOTAL._TOTALSUM;
                        retval.Add(s);

                        // A DOCTYPE 1 check closes the current run right after its own row and
                        // restarts the sum. For example, in March rows 10 (type 0), 5 (type 1) and
                        // 3 (type 0) followed by February 7 (type 0), the output is: heading, 10,
                        // 5, total 15.00, 3, total 3.00, heading, 7, total 7.00.
                        if (check != null && check.CHECKHEAD.DOCTYPE == 1)
                        {
                            retval.Add(new MyJournaltem
                            {
                                Title = "Сума",
                                Summa = sum.ToString("F2", CultureInfo.InvariantCulture),
                                IsTotal = true,
                            });
                            sum = 0.00;
                        }
                    }
                    else
                    {
                        retval.Add(s);
                    }

                }
                // Closes the last run. retval cannot be empty here, because the list had at least
                // one check and every check adds at least its own row.
                if (!retval.Last().IsTotal)
                {
                    retval.Add(new MyJournaltem
                    {
                        Title = "Сума",
                        Summa = sum.ToString("F2", CultureInfo.InvariantCulture),
                        IsTotal = true,
                    });
                }
                sum = 0.00;
                // From here the list shows the grouped rows, not the first-pass items.
                source = retval;
                // Rows are not the same height: headings and totals show a different layout from
                // item rows.
                JournalListView = new ListView
                {
                    SeparatorVisibility = SeparatorVisibility.None,
                    HasUnevenRows = true,
                    VerticalOptions = LayoutOptions.Start,
                    ItemTemplate = new DataTemplate(() =>
                    {
                        // Left label of the total row, showing that row's Title.
                        var dayMonth = new Label
                        {
                            VerticalOptions = LayoutOptions.Center,
                            HorizontalOptions = LayoutOptions.StartAndExpand,
                            TextColor = Color.FromRgba(0, 0, 0, 250),
                            FontAttributes = FontAttributes.Bold,
                            FontSize = 14,
                        };
                        dayMonth.SetBinding(Label.TextProperty, "Title");
                        var summa = new Label
                        {
                            VerticalOptions = LayoutOptions.Center,
                            HorizontalOptions = LayoutOptions.End,
                            TextColor = Color.FromRgba(0, 122, 255, 255),
                            FontAttributes = FontAttributes.Bold,
                            FontSize = 14,
                        };
                        summa.SetBinding(Label.TextProperty, "Summa");

                        var title = new Label
                        {
                            VerticalOptions = LayoutOptions.Center,
                            HorizontalOptions = LayoutOptions.CenterAndExpand,
                            TextColor = Color.FromRgba(0, 0, 0, 250),
                            FontSize = 15,
                        };
                        title.SetBinding(Label.TextProperty, "Title");
                        // The label named dayWeek shows the day number (DayMonth), and the label
                        // named date shows the weekday text; both take the weekday or weekend
                        // color.
                        var dayWeek = new Label
                        {
                            VerticalOptions = LayoutOptions.End,
                            HorizontalOptions = LayoutOptions.Center,
                            TextColor = Color.FromRgba(0, 0, 0, 250),
                            FontAttributes = FontAttributes.Bold,
                            FontSize = 14,
                        };
                        dayWeek.SetBinding(Label.TextProperty, "DayMonth");
                        dayWeek.SetBinding(Label.TextColorProperty, "DayOfWeekColor");
                        var date = new Label
                        {
                            VerticalOptions = LayoutOptions.Center,
                            HorizontalOptions = LayoutOptions.Center,
                            TextColor = Color.FromRgba(0, 0, 0, 200),
                            FontSize = 10,
                        };
                        date.SetBinding(Label.TextProperty, "DayWeek");
                        date.SetBinding(Label.TextColorProperty, "DayOfWeekColor");
                        var time = new Label
                        {
                            VerticalOptions = LayoutOptions.Start,
                            HorizontalOptions = LayoutOptions.Center,
                            TextColor = Color.FromRgba(0, 0, 0, 200),
                            FontSize = 10,

                        };
                        time.SetBinding(Label.TextProperty, "DayTime");
                        // Date column on the left of an item row, holding the day, the weekday and
                        // the time stacked vertically.
                        var dateTimeSection = new StackLayout
                        {
                            VerticalOptions = LayoutOptions.Center,
                            Orientation = StackOrientation.Vertical,
                            Spacing = 0,
                            Padding = new Thickness(0),
                            Children = { dayWeek, date, time }
                        };
                        var itemTitle = new Label
                        {
                            VerticalOptions = LayoutOptions.Center,
                            TextColor = Color.FromRgba(0, 0, 0, 250),
                            FontAttributes = FontAttributes.Bold,
                            FontSize = 14,
                        };
                        itemTitle.SetBinding(Label.TextProperty, "Title");
                        var itemSubtitle = new Label
                        {
                            VerticalOptions = LayoutOptions.Center,
                            TextColor = Color.FromRgba(0, 0, 0, 200),
                            FontSize = 12,
                            LineBreakMode = LineBreakMode.TailTruncation,
                        };
                        itemSubtitle.SetBinding(Label.TextProperty, "Subtitle");
                        var itemSumma = new Label
                        {
                            VerticalOptions = LayoutOptions.Center,
                            TextColor = Color.FromRgba(0, 122, 255, 255),
                            FontSize = 12,
                            LineBreakMode = LineBreakMode.TailTruncation,
                        };
                        itemSumma.SetBinding(Label.TextProperty, "Summa");
                        // Only DOCTYPE 0 rows show their amount and the detail arrow, the same
                        // rows that OnSelectedItem opens.
                        itemSumma.SetBinding(VisualElement.IsVisibleProperty, "IsDetail");
                        var detailImage = new Image
                        {
                            Source =  ImageSource.FromResource("IxleTia.Images.detail.png"),
                            Aspect = Aspect.AspectFit,
                            HorizontalOptions = LayoutOptions.End,
                            VerticalOptions = LayoutOptions.Center,
                            HeightRequest = 17,
                        };
                        detailImage.SetBinding(VisualElement.IsVisibleProperty, "IsDetail");
                        // Item row layout, with the date column, then title and subtitle, then the
                        // amount and the arrow at the right end.
                        var titleTime = new StackLayout
                        {
                            Padding = new Thickness(0),
                            Orientation = StackOrientation.Horizontal,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            Children =
                            {
                                dateTimeSection,
                                new StackLayout
                                {
                                    VerticalOptions = LayoutOptions.Center,
                                    HorizontalOptions = LayoutOptions.StartAndExpand,
                                    Spacing = 0,
                                    Padding = new Thickness(10,0),
                                    Children =
                                    {
                                        itemTitle,
                                        itemSubtitle
                                    }
                                },
                                itemSumma,
                                detailImage
                            }
                        };
                        // Month heading layout, shown with a light grey background.
                        var monthSection = new StackLayout
                        {
                            Padding = new Thickness(10, 13),
                            Orientation = StackOrientation.Horizontal,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            BackgroundColor = Color.FromRgba(204,204,204,50),
                            Children = { title },
                        };
                        // Total row layout, with the title on the left and the summed amount on
                        // the right.
                        var itemSection = new StackLayout
                        {
                            Padding = new Thickness(5, 10),
                            Orientation = StackOrientation.Horizontal,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            VerticalOptions = LayoutOptions.Start,
                            Children = { dayMonth, summa },
                        };
                        // Separator drawn under item rows only.
                        var line = MyHelpers.GetLine(1);

                        line.SetBinding(VisualElement.IsVisibleProperty, "IsItem");

                        // Every cell holds all three layouts. These bindings hide the two that do
                        // not match the row's flag. Heading and total rows never set IsItem, so
                        // for them the item layout and the line stay hidden.
                        titleTime.SetBinding(VisualElement.IsVisibleProperty, "IsItem");
                        monthSection.SetBinding(VisualElement.IsVisibleProperty, "IsTitle");
                        itemSection.SetBinding(VisualElement.IsVisibleProperty, "IsTotal");

                        // The outer stack holds all four parts in order; hidden parts take no
                        // space.
                        return new ViewCell
                        {
                            Height = 55,
                            View = new StackLayout
                            {
                                BackgroundColor = Color.FromHex("#FFffffff"),
                                Spacing = 3,
                                Padding = new Thickness(10,0),
                                Orientation = StackOrientation.Vertical,
                                Children = { titleTime, monthSection, itemSection, line }
                            }
                        };
                    }),

                };
                JournalListView.ItemsSource = source;
                // Taps are handled in OnSelectedItem, which also clears the selection.
                JournalListView.ItemSelected += OnSelectedItem;
                JournalListView.BackgroundColor = Color.FromHex("#FFffffff");

                var _listSection = new ContentView
                {
                    Padding = new Thickness(0),
                    Content = JournalListView
                };
                PageContent = new StackLayout
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Children = { _listSection}
                };
            }
            else
            {
                // Shown when there is no history at all, so the page never holds an empty list.
                PageContent = new StackLayout
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Children = 
                    {
                        new Label
                        {
                            Text = "Архів порожній!".ToUpper(),
                            HorizontalOptions = LayoutOptions.Center,
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            TextColor = Color.FromRgba(0, 0, 0, 200),
                            FontSize = 16,
                            LineBreakMode = LineBreakMode.TailTruncation,
                        }
                    }
                };
            }
            // Taps stay blocked by IsDissabledForm until the content has been built.
            PageTitle = Language.POSTerminal.Menu.Archive;
            IsDissabledForm = false;
        }
        /// <summary>
        /// Opens the detail page for the tapped row when the page is enabled; heading and total
        /// rows have no Item and open nothing.
        /// </summary>
        public void OnSelectedItem(object sender, SelectedItemChangedEventArgs e)
        {
            var list = (ListView)sender;

            // Clearing the selection lets the same row be tapped again. It also raises
            // ItemSelected again with a null item, which the null check below ignores.
            list.SelectedItem = null;

            var item = e.SelectedItem as MyJournaltem;

            if (!IsDissabledForm && item != null)
            {
                // A ZFORM item opens the Z report page. The push is not awaited, so the handler
                // returns right away.
                if (item.Item is ZFORM)
                {
                    Navigation.PushAsync(new ZReportForm(item.Item as ZFORM), true);
                }
                else if (item.Item is CHECK)
                {
                    var check = item.Item as CHECK;
                    // Only DOCTYPE 0 checks have a detail page; a tap on a DOCTYPE 1 row does
                    // nothing.
                    if (check != null && (check.CHECKHEAD.DOCTYPE == 0))
                    {
                        Navigation.PushAsync(new IxleTia.Forms.POSTerminal.CheckForm(check), true);
                    }
                    
                }
            }
         }
    }
}
