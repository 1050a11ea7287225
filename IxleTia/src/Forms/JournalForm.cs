/*
 * Builds a cash-register journal page from the stored checks and Z-reports whose CASHREGISTERNUM
 * matches the current register's fiscal number. Each document becomes a display row; the rows are
 * then re-sorted newest first and split into shift blocks, each with a header row and a total row.
 * One ListView template holds three alternative layouts, and each row shows one of them according
 * to its IsItem, IsTitle or IsTotal flag. Selecting a row opens a Z-report form or a check form,
 * gated by IsDissabledForm, which OnAppearing resets. If no check matches, the page shows only an
 * empty-journal label, even when Z-reports exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using ZXing.Net.Mobile.Forms;
using System.Globalization;
using System.Collections.ObjectModel;
using IxleTia.Views;
using IxleTia.Model;
using Logic.POSTerminal;
using IxleTia.Forms.POSTerminal;
using Logic;
using IxleTia.Helpers;

namespace IxleTia.Forms
{
    /// <summary>
    /// The journal page for the current cash register. All content is built once in the
    /// constructor, so documents created later appear only on a newly created page.
    /// </summary>
    public class JournalForm : BaseContentPage
    {
        /// <summary>
        /// Stays null when there are no matching checks, because the list is created only in the
        /// non-empty branch; ChangeSelectedItem relies on this null check.
        /// </summary>
        ListView JournalListView;

        /// <summary>
        /// The data is read from POSTerminalService once, here; OnAppearing only clears the
        /// selection and does not reload the journal.
        /// </summary>
        public JournalForm()
        {
            SetView();        
        }
        //Установка визуального интерфейса
        public void SetView()
        {
            //Определение кнопки назад
            SetHeaderBackButton(true);
            //Загрузка чеков
            List<CHECK> chacks = POSTerminalService.HistoryChecks.FindAll(obj => obj.CHECKHEAD != null && obj.CHECKHEAD.CASHREGISTERNUM == POSTerminalService.CashRegisterItem.NumFiscal.ToString());
            //Загрузка Z-отчётов
            List<ZFORM> zforms = POSTerminalService.HistoryZFORM.FindAll(obj => obj.ZFORMHEAD != null && obj.ZFORMHEAD.CASHREGISTERNUM == POSTerminalService.CashRegisterItem.NumFiscal.ToString());

            // Only checks decide whether the journal is built. Z-reports are added inside this
            // branch, so a register with Z-reports but no checks falls through to the
            // empty-journal label.
            if (chacks != null && chacks.Count > 0)
            {
                //Инициализация журнала
                ObservableCollection<MyJournaltem> Journal = new ObservableCollection<MyJournaltem>();

                //Загрузка чеков в журнал
                foreach (var check in chacks.OrderByDescending(o => o.CHECKHEAD.ORDERDATE))
                {
                    // The row title is the document's tax number, and the Id below converts the
                    // same value to a long.
                    string title = "№ " + check.CHECKHEAD.ORDERTAXNUM;
                    string subtitle = "";

                    // DOCTYPE is tested before DOCSUBTYPE, so shift-opening and shift-closing
                    // documents get their shift subtitle whatever their subtype. The remaining
                    // subtypes map to return, service pay-in and service pay-out, and anything
                    // else is labelled as a sale.
                    if (check.CHECKHEAD.DOCTYPE == 1)
                    {
                        subtitle = Language.POSTerminal.Menu.OpeningShift;
                    }
                    else if (check.CHECKHEAD.DOCTYPE == 2)
                    {
                        subtitle = Language.POSTerminal.Menu.ClosingShift;
                    }
                    else if (check.CHECKHEAD.DOCSUBTYPE == 1)
                    {
                        subtitle = "Повернення товару";
                    }
                    else if (check.CHECKHEAD.DOCSUBTYPE == 2)
                    {
                        subtitle = "Службове внесення";
                    }
                    else if (check.CHECKHEAD.DOCSUBTYPE == 3)
                    {
                        subtitle = "Службова видача";
                    }
                    else
                    {
                        subtitle = "Продаж товару";
                    }

                    // Summa is display text here: it falls back to "0.00" when the check has no
                    // totals block. IsDetail is true only for ORDERCHECK documents, which shows
                    // the amount label and the detail icon. Saturday and Sunday dates get the
                    // reddish colour, and other days get blue.
                    Journal.Add(new MyJournaltem()
                    {
                        Id = Convert.ToInt64(check.CHECKHEAD.ORDERTAXNUM),
                        Title = title,
                        Subtitle = subtitle,
                        Summa = check.CHECKTOTAL != null ? check.CHECKTOTAL.TOTALSUM : "0.00",
                        Date = check.CHECKHEAD.dtCreate,
                        IsDetail = check.CHECKHEAD.DOCTYPE == (long) DocTypeOrder.ORDERCHECK,
                        DayMonth = check.CHECKHEAD.dtCreate.ToString("dd"),
                        DayWeek = Language.DateTimes.DateDayOfWeek(check.CHECKHEAD.dtCreate),
                        DayTime = check.CHECKHEAD.dtCreate.ToString("HH:mm"),
                        DayOfWeekColor = check.CHECKHEAD.dtCreate.DayOfWeek == DayOfWeek.Saturday || check.CHECKHEAD.dtCreate.DayOfWeek == DayOfWeek.Sunday ? Color.FromRgba(185, 81, 102, 255) : Color.FromRgba(0, 122, 255, 255),
                        Item = check,
                        IsItem = true
                    });
                }
                //Загрузка Z-отчётов в журнал
                if (zforms != null && zforms.Count > 0)
                {
                    // Z-reports are appended after all the checks. That order does not matter for
                    // display, because the whole collection is re-sorted by Date before the shift
                    // grouping.
                    foreach (var zform in zforms.OrderByDescending(o => o.ZFORMHEAD.ORDERDATE))
                    {
                        string title = "№ " + zform.ZFORMHEAD.ORDERTAXNUM;
                        string subtitle = Language.POSTerminal.Menu.Z_report;


                        Journal.Add(new MyJournaltem()
                        {
                            Id = Convert.ToInt64(zform.ZFORMHEAD.ORDERTAXNUM),
                            Title = title,
                            Subtitle = subtitle,
                            Summa = (zform.ZFORMSUMREAL._TOTALSUMREAL - zform.ZFORMSUMRETUNRN._TOTALSUMRET).ToString("F2", CultureInfo.InvariantCulture),
                            Date = zform.ZFORMHEAD.dtCreate,
                            IsDetail = true,
                            DayMonth = zform.ZFORMHEAD.dtCreate.ToString("dd"),
                            DayWeek = Language.DateTimes.DateDayOfWeek(zform.ZFORMHEAD.dtCreate),
                            DayTime = zform.ZFORMHEAD.dtCreate.ToString("HH:mm"),
                            DayOfWeekColor = zform.ZFORMHEAD.dtCreate.DayOfWeek == DayOfWeek.Saturday || zform.ZFORMHEAD.dtCreate.DayOfWeek == DayOfWeek.Sunday ? Color.FromRgba(185, 81, 102, 255) : Color.FromRgba(0, 122, 255, 255),
                            Item = zform,
                            IsItem = true
                        });
                    }
                }

                //Заполнение журнала с разделением по сменам
                ObservableCollection<MyJournaltem> NewJournal = new ObservableCollection<MyJournaltem>();

                // && binds tighter than ||, so the test reads: the newest entry is a check other
                // than a shift close, or the newest entry is not a check at all. In that case the
                // newest shift is still open, and no close-shift document will emit its header, so
                // the header "Зміна" plus that entry's date in dd.MM.yyyy format is added up
                // front. First() cannot fail here because at least one check exists.
                if (Journal.OrderByDescending(o => o.Date).First().Item is CHECK && ((CHECK)Journal.OrderByDescending(o => o.Date).First().Item).CHECKHEAD.DOCTYPE != (long)DocTypeOrder.ORDERCLOSESHIFT || !(Journal.OrderByDescending(o => o.Date).First().Item is CHECK))
                {
                    //Заголовок на первую смена первый как обработан и это не закрытие смены
                    NewJournal.Add(new MyJournaltem() { Title = "Зміна " + Journal.OrderByDescending(o => o.Date).First().Date.ToString("dd.MM.yyyy"), IsTitle = true });
                }

                // A running total for the shift currently being walked. Because the walk goes from
                // newest to oldest, it accumulates from a shift's close back to its open.
                double summa = 0;

                //Цикл по всей упорядоченной коллекции журнала
                foreach (var jorunalItem in Journal.OrderByDescending(o => o.Date))
                {
                    if (jorunalItem.Item is CHECK)
                    {
                        CHECK check = jorunalItem.Item as CHECK;

                        //Новая смена
                        if (check != null && check.CHECKHEAD.DOCTYPE == (long)DocTypeOrder.ORDERCLOSESHIFT)
                        {
                            // The header goes in before the close-shift row itself, so it sits
                            // above the newest document of that shift.
                            NewJournal.Add(new MyJournaltem() { Title = "Зміна " + jorunalItem.Date.ToString("dd.MM.yyyy"), IsTitle = true });
                        }

                        // Only ORDERCHECK documents move the total; shift documents leave it
                        // unchanged. Sales and pay-ins add, and pay-outs and returns subtract. For
                        // example, a sale of 100, a pay-in of 50 and a return of 30 give 120. The
                        // numeric _TOTALSUM is used here, not the TOTALSUM text shown on the row.
                        if (check != null && check.CHECKHEAD.DOCTYPE == (long)DocTypeOrder.ORDERCHECK)
                        {
                            //Продажа и внесения
                            if (check.CHECKHEAD.DOCSUBTYPE == (long)DocSubTypeOrder.ORDERSELL || check.CHECKHEAD.DOCSUBTYPE == (long)DocSubTypeOrder.ORDERPAYINROUTINE)
                            {
                                summa += check.CHECKTOTAL._TOTALSUM;
                            }
                            //Выдача и возврат товара
                            else if (check.CHECKHEAD.DOCSUBTYPE == (long)DocSubTypeOrder.ORDERPAYOUTROUTINE || check.CHECKHEAD.DOCSUBTYPE == (long)DocSubTypeOrder.ORDERRTTURN)
                            {
                                summa -= check.CHECKTOTAL._TOTALSUM;
                            }
                        }

                        // The row itself is added after its amount has been counted, so a shift's
                        // header, rows and total stay in walk order.
                        NewJournal.Add(jorunalItem);

                        // The open-shift document is the oldest entry of its shift in this
                        // descending walk. A total row right after it closes the block, and
                        // resetting summa makes the next, older shift start from zero.
                        if (check != null && check.CHECKHEAD.DOCTYPE == (long)DocTypeOrder.ORDEROPENSHIFT)
                        {
                            // Total rows set only Title, Summa and IsTotal and leave Item unset,
                            // so selecting one does nothing.
                            NewJournal.Add(new MyJournaltem()
                            {
                                Title = "Сума",
                                Summa = summa.ToString("F2", CultureInfo.InvariantCulture),
                                IsTotal = true,
                            });

                            summa = 0;
                        }
                    }
                    else
                    {
                        // Z-reports are listed in date position but do not affect the running
                        // total and do not start a shift header.
                        NewJournal.Add(jorunalItem);
                    }
                }

                //Поскольку заголовок суммы добавляется после закрытия смены то в самом конце, когда сумма есть но не разделена на смены добавляется сама сумма
                if (!NewJournal.Last().IsTotal)
                {
                    NewJournal.Add(new MyJournaltem()
                    {
                        Title = "Сума",
                        Summa = summa.ToString("F2", CultureInfo.InvariantCulture),
                        IsTotal = true,
                    });
                }

                summa = 0;

                //Список ресурсов журнала
                Journal = NewJournal;

                //Настройка журнал
                JournalListView = new ListView()
                {
                    SeparatorVisibility = SeparatorVisibility.None,
                    VerticalOptions = LayoutOptions.Start,
                    HasUnevenRows = true,
                    ItemTemplate = new DataTemplate(() =>
                    {
                        // This template builds all three layouts for every cell. _Title and _Summa
                        // belong to the total row layout, and the bold blue amount is shown at the
                        // right end.
                        Label _Title= new Label() { VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.StartAndExpand, TextColor = Color.FromRgba(0, 0, 0, 250), FontAttributes = FontAttributes.Bold, FontSize = 14 };
                        _Title.SetBinding(Label.TextProperty, "Title");

                        Label _Summa = new Label() { VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.End, TextColor = Color.FromRgba(0, 122, 255, 255), FontAttributes = FontAttributes.Bold, FontSize = 14 };
                        _Summa.SetBinding(Label.TextProperty, "Summa");

                        // Centred title for the shift header layout, bound to the same Title
                        // property as the other two layouts.
                        Label _Title2 = new Label() { VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.CenterAndExpand, TextColor = Color.FromRgba(0, 0, 0, 250), FontSize = 15 };
                        _Title2.SetBinding(Label.TextProperty, "Title");

                        // Day of month, weekday and time are stacked in a narrow date column. The
                        // day and weekday take the weekend or weekday colour through
                        // DayOfWeekColor, which overrides the fixed TextColor.
                        Label _DayMonth = new Label() { VerticalOptions = LayoutOptions.End, HorizontalOptions = LayoutOptions.Center, TextColor = Color.FromRgba(0, 0, 0, 250), FontAttributes = FontAttributes.Bold, FontSize = 14 };
                        _DayMonth.SetBinding(Label.TextProperty, "DayMonth");
                        _DayMonth.SetBinding(Label.TextColorProperty, "DayOfWeekColor");

                        Label _DayWeek = new Label() { VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Center, TextColor = Color.FromRgba(0, 0, 0, 200), FontSize = 10 };
                        _DayWeek.SetBinding(Label.TextProperty, "DayWeek");
                        _DayWeek.SetBinding(Label.TextColorProperty, "DayOfWeekColor");

                        Label _DayTime = new Label() { VerticalOptions = LayoutOptions.Start, HorizontalOptions = LayoutOptions.Center, TextColor = Color.FromRgba(0, 0, 0, 200), FontSize = 10 };
                        _DayTime.SetBinding(Label.TextProperty, "DayTime");

                        //Детальный вывод данных
                        StackLayout stackDate = new StackLayout()
                        {
                            VerticalOptions = LayoutOptions.Center,
                            Orientation = StackOrientation.Vertical,
                            Spacing = 0,
                            Padding = new Thickness(0, 0, 0, 0),
                            Children =
                            {
                                _DayMonth,
                                _DayWeek,
                                _DayTime
                            }
                        };

                        //Небольшой вывод данных
                        Label _Title3 = new Label() { VerticalOptions = LayoutOptions.Center, TextColor = Color.FromRgba(0, 0, 0, 250), FontAttributes = FontAttributes.Bold, FontSize = 14 };
                        // Document number and type, shown beside the date column in the item
                        // layout; the subtitle is truncated at its tail if it is too long.
                        _Title3.SetBinding(Label.TextProperty, "Title");
                        Label _Subtitle3 = new Label() { VerticalOptions = LayoutOptions.Center, TextColor = Color.FromRgba(0, 0, 0, 200), FontSize = 12, LineBreakMode = LineBreakMode.TailTruncation };
                        _Subtitle3.SetBinding(Label.TextProperty, "Subtitle");
                        // The amount label is hidden for shift documents, whose IsDetail is false.
                        Label _Summa3 = new Label() { VerticalOptions = LayoutOptions.Center, TextColor = Color.FromRgba(0, 122, 255, 255), FontSize = 12, LineBreakMode = LineBreakMode.TailTruncation };
                        _Summa3.SetBinding(Label.TextProperty, "Summa");
                        _Summa3.SetBinding(Label.IsVisibleProperty, "IsDetail");

                        //Иконка детального отображения
                        Image detail = new Image() { Source = ImageSource.FromResource("IxleTia.Images.detail.png"), Aspect = Aspect.AspectFit, HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.Center, HeightRequest = 17 };
                        // The detail icon follows the same IsDetail flag as the amount. It marks
                        // Z-reports and ORDERCHECK documents, which are the rows that can open a
                        // form on selection.
                        detail.SetBinding(Image.IsVisibleProperty, "IsDetail");

                        StackLayout stackDescriptionAnDetail = new StackLayout()
                        {
                            Padding = new Thickness(0, 0, 0, 0),
                            Orientation = StackOrientation.Horizontal,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            Children =
                            {
                                stackDate,
                                new StackLayout()
                                {
                                    VerticalOptions = LayoutOptions.Center,
                                    HorizontalOptions = LayoutOptions.StartAndExpand,
                                    Spacing = 0,
                                    Padding = new Thickness(10, 0, 10, 0),
                                    Children =
                                    {
                                       _Title3,
                                       _Subtitle3
                                    }
                                },
                                _Summa3,
                                detail
                            }
                        };

                        // Shown only for document rows. Header and total rows do not set IsItem,
                        // so this layout collapses for them.
                        stackDescriptionAnDetail.SetBinding(StackLayout.IsVisibleProperty, "IsItem");

                        StackLayout stackTitle3 = new StackLayout()
                        {
                            Padding = new Thickness(10, 13, 10, 13),
                            Orientation = StackOrientation.Horizontal,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            BackgroundColor = Color.FromRgba(204, 204, 204, 50),
                            Children =
                            {
                                _Title2
                            }
                        };

                        // The grey band is visible only on shift header rows created with IsTitle.
                        stackTitle3.SetBinding(StackLayout.IsVisibleProperty, "IsTitle");

                        StackLayout stackSummaItem = new StackLayout()
                        {
                            Padding = new Thickness(5, 10, 5, 10),
                            Orientation = StackOrientation.Horizontal,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            VerticalOptions = LayoutOptions.Start,
                            Children =
                            {
                                _Title,
                                _Summa
                            }
                        };

                        // Visible only on the total rows that the grouping loop and the final
                        // check append.
                        stackSummaItem.SetBinding(StackLayout.IsVisibleProperty, "IsTotal");

                        // The separator line is drawn only under document rows, so headers and
                        // totals have no divider.
                        ContentView _line = MyHelpers.GetLine(1);
                        _line.SetBinding(ContentView.IsVisibleProperty, "IsItem");
                        
                        // The three layouts and the line are stacked vertically in one white cell.
                        // Because their visibility flags are set by row kind, each row shows one
                        // layout.
                        return new ViewCell { Height = 55, View = new StackLayout

                             {
                                    BackgroundColor = Color.FromHex("#FFffffff"),
                                    Spacing = 3,
                                    Padding = new Thickness(10, 0, 10, 0),
                                    Orientation = StackOrientation.Vertical,
                                    Children = {
                                        stackDescriptionAnDetail, 
                                        stackTitle3,
                                        stackSummaItem,
                                        _line
                                    }
                                }
                            };}
                        )
                };

                //Загрузка ресурсов в обект отображения
                JournalListView.ItemsSource = Journal;
                
                //Событие выбора
                JournalListView.ItemSelected += OnSelectedItem;
                // A white background matches the cell backgrounds. The list is then wrapped in a
                // ContentView and a StackLayout before it is handed to the base page through
                // PageContent.
                JournalListView.BackgroundColor = Color.FromHex("#FFffffff");
                ContentView _content = new ContentView() { Padding = new Thickness(0, 0), Content = JournalListView };

                PageContent = new StackLayout() { VerticalOptions = LayoutOptions.FillAndExpand, Children = { _content } };

                

            }
            else
            {
                // The empty state is a single centred label, "Журнал каси порожній!" in upper
                // case. No list is created, so JournalListView stays null.
                PageContent = new StackLayout() { VerticalOptions = LayoutOptions.FillAndExpand, Children = { 
                    new Label() { Text = "Журнал каси порожній!".ToUpper(), HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.CenterAndExpand,  TextColor = Color.FromRgba(0, 0, 0, 200), FontSize = 16, LineBreakMode = LineBreakMode.TailTruncation }      
                } };
            }

            //Заголовок страницы
            PageTitle = Language.POSTerminal.Menu.Journal + ", " + Language.POSTerminal.Menu.Cashbox +
                    " № " + POSTerminalService.CashRegisterItem.NumLocal;

            // Selections are enabled once the page is built. OnSelectedItem ignores taps while
            // this flag is true.
            IsDissabledForm = false;
        }

        /// <summary>
        /// Runs on first display and again when returning from a pushed report or check form.
        /// </summary>
        protected override void OnAppearing()
        {
            // Re-enables selection in case the last tap disabled it, and clears the highlighted
            // row before the page shows again.
            IsDissabledForm = false;
            ChangeSelectedItem();
            base.OnAppearing();
        }
        //Снятие выбранного объекта
        public void ChangeSelectedItem()
        {
            // Guards the empty-journal case, where the list was never created.
            if (JournalListView != null && JournalListView.SelectedItem != null)
            {
                JournalListView.SelectedItem = null;
            }
        }
        //Событие кнопки назад
        protected override bool OnBackButtonPressed()
        {
            // Back navigation is left entirely to the base page.
            return base.OnBackButtonPressed();
        }

        //Событие выбора объекта
        public void OnSelectedItem(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection removes the highlight at once, so the same row can be tapped
            // again. Setting it to null raises ItemSelected again with a null item, and the jItem
            // null check below ignores that call.
            ListView list = (ListView)sender;
            list.SelectedItem = null;
            MyJournaltem jItem = e.SelectedItem as MyJournaltem;

            // Header and total rows carry no Item, so they pass this check but match none of the
            // branches below.
            if (!IsDissabledForm && jItem != null)
            {
                //Открыть форму отчёта
                if (jItem.Item is ZFORM)
                {
                    // The Z-report form receives the ZFORM stored on the row. PushAsync is not
                    // awaited, so the handler returns while navigation is still running.
                    Navigation.PushAsync(new ZReportForm(jItem.Item as ZFORM));
                }
                //Чек для печати
                else if (jItem.Item is CHECK)
                {
                    CHECK check = jItem.Item as CHECK;

                    // Shift open and close documents match no navigation branch, so tapping them
                    // only clears the selection.
                    if (check != null && check.CHECKHEAD.DOCTYPE == (long)DocTypeOrder.ORDERCHECK)
                    {
                        if (check.CHECKHEAD.DOCSUBTYPE == (long)DocSubTypeOrder.ORDERSELL ||
                            check.CHECKHEAD.DOCSUBTYPE == (long)DocSubTypeOrder.ORDERPAYINROUTINE ||
                            check.CHECKHEAD.DOCSUBTYPE == (long)DocSubTypeOrder.ORDERPAYOUTROUTINE ||
                            check.CHECKHEAD.DOCSUBTYPE == (long)DocSubTypeOrder.ORDERRTTURN)
                        {

                            // Opens the check form only for the four subtypes that the grouping
                            // loop counts into shift totals.
                            Navigation.PushAsync(new IxleTia.Forms.POSTerminal.CheckForm(check));
                        }
                    }
                }

                //Смена
                if(jItem.Item is CashRegisterItem)
                {
                    // Once set, further taps are ignored until OnAppearing resets the flag.
                    IsDissabledForm = true;
                }
                else
                {
                    // Any other item leaves the page responsive to the next selection.
                    IsDissabledForm = false;
                }
            }
        }
    }
}
