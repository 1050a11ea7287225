/*
 * Shows one amount field and, once a sum is typed, sends it through the header button as a service
 * issuance check with a single ROW that carries only COST. The whole response callback is
 * marshalled to the main thread. On success it advances POSTerminalService.NextLocalNum and shows
 * a confirmation. Only after the user closes that confirmation does it write the ticket's tax
 * number into the sent CHECK and save it. Every path that leaves the page goes through this
 * class's OnBackButtonPressed, which detaches the sumField handler.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using IxleTia.Helpers;
using Logic.POSTerminal;
using Core;
using static Core.Events;
using HTTP_status = System.Net.HttpStatusCode;
using Menu = Language.POSTerminal.Menu;
using IxleTia.Views;
using Language.POSTerminal;

namespace IxleTia.Forms.POSTerminal
{
    public class ServiceIssueForm : BaseContentPage
    {
        /// <summary>
        /// Holds the entered sum as raw text. It is sent unparsed as the row's COST.
        /// </summary>
        private Entry sumField;
        
        public ServiceIssueForm()
        {
            SetView();
        }

        public void SetView()
        {
            SetHeaderBackButton(true);

            var SumLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                TextColor = Color.FromRgba(0, 0, 0, 255),
                FontSize = 18,
                LineBreakMode = LineBreakMode.TailTruncation,
                Text = "Сума",
                HorizontalOptions = LayoutOptions.StartAndExpand                
            };

            sumField = new Entry
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                TextColor = Color.FromRgba(0, 122, 255, 255),
                HeightRequest = 40,
                HorizontalTextAlignment = TextAlignment.End,
                Placeholder = "0.00",
                WidthRequest = 100,
                Keyboard = Keyboard.Numeric
            };

            sumField.TextChanged += sumFieldTextChanged;

            var topPanel = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 15,
                Padding = new Thickness(15),
                Children =
                {
                    SumLabel,
                    sumField
                }
            };

            PageTitle = "Службова видача";

            PageContent = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions =  LayoutOptions.FillAndExpand,
                Children =
                {
                    topPanel
                }
            };

            // The header button starts hidden and appears only after sumFieldTextChanged sees
            // text.
            IsDissabledForm = false;            
            SetHeaderButtonVisible(false);
        }

        protected override void HeaderButtonClick()
        {
            base.HeaderButtonClick();
            ShowMask();

            // Everything in this callback runs on the main thread, so the mask and message calls
            // need no further marshalling until SaveCheck's own callback.
            LoadDataDelegate cb = delegate(POSTerminalResponseObjects resFiscalCheck)
            {
                Device.BeginInvokeOnMainThread(() =>
                {                    
                    if (resFiscalCheck.StatusCode == HTTP_status.OK)
                    {
                        HideMask();

                        var resTicket  = resFiscalCheck.Response as TICKET;
                        // The next number is one past the ticket's ORDERNUM. For example, "17"
                        // makes it 18. It is set before the confirmation is shown, so it advances
                        // even if saving later reports an error.
                        POSTerminalService.NextLocalNum = Convert.ToInt64(resTicket.ORDERNUM) + 1;

                        var checkTitle = Menu.FiscalizationconfirmedGFSU;

                        var serviceIssuanceById = resFiscalCheck.RequestDocument as CHECK;                         
                        // Saving waits until the user dismisses the confirmation. The mask is
                        // already hidden at this point.
                        ShowMessage(null, checkTitle, delegate(DialogResultType resultDialog, object value2)
                        {                   
                            if(serviceIssuanceById != null)
                            {
                                serviceIssuanceById.CHECKHEAD.ORDERTAXNUM = resTicket.ORDERTAXNUM;

                                // The thread that runs SaveCheck's callback is not fixed here, so
                                // only the error dialog is marshalled back to the main thread.
                                _EnvrService.SaveCheck(serviceIssuanceById,(error, data)=>
                                {
                                    HideMask();
                                    if (error)
                                    {
                                        Device.BeginInvokeOnMainThread(() =>
                                        {
                                            // After a save error the page still closes, but only
                                            // once the message is dismissed.
                                            ShowMessage("Помилка!", Language.Errors.ErrorSaving, delegate(DialogResultType saveResult, object saveValue)
                                            {
                                                OnBackButtonPressed();
                                            });
                                        });
                                        return;
                                    }
                                    // Calls this class's override, so Dispose runs before the base
                                    // navigation.
                                    OnBackButtonPressed();
                                });  
                            }
                            else
                            {
                                HideMask();
                                OnBackButtonPressed();
                            }   
                        });
                    }
                    else
                    {
                        // On a non-OK status the page stays open and keeps the sum for another
                        // attempt.
                        HideMask();
                        ShowMessage("Помилка!", resFiscalCheck.Message, null);
                    }
                });
            };

            // The current NextLocalNum is read at click time and sent as the order number. The
            // callback then advances it from the ticket.
            var orderNumber = POSTerminalService.NextLocalNum;
            var rowList = new List<ROW>();
            // Only COST is set, from the raw entered text. No amount or price is sent with this
            // row.
            rowList.Add(new ROW{
                COST = sumField.Text   
            });
            _EnvrService.SendServiceIssuanceCheck(cb,orderNumber,rowList);
        }

        protected override bool OnBackButtonPressed()
        {
            Dispose();

            return base.OnBackButtonPressed();
        }

        /// <summary>
        /// The header button is shown for any non-empty text, including text that is not a number.
        /// </summary>
        public void sumFieldTextChanged(object sender, TextChangedEventArgs e)
        {
            SetHeaderButtonVisible(!String.IsNullOrEmpty(sumField.Text));
        }

        /// <summary>
        /// Only detaches the TextChanged handler. A repeated call has no effect.
        /// </summary>
        public void Dispose()
        {
            sumField.TextChanged -= sumFieldTextChanged;
        }
    }
}
