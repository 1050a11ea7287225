/*
 * Shows one amount field for an expense check and, once a sum is typed, lets the header button
 * send it to the POS terminal service. The click builds one ROW from the entered text and passes
 * it, with a cash payment entry, to SendExpenseCheck. The callback advances
 * POSTerminalService.NextLocalNum from the returned ticket, copies the ticket's tax number into
 * the sent CHECK and saves it before leaving the page. Dispose runs before closing on the save
 * paths and on user back navigation, detaching the handler on sumField.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using IxleTia.Helpers;
using Logic.POSTerminal;
using static Core.Events;
using HTTP_status = System.Net.HttpStatusCode;
using IxleTia.Views;

namespace IxleTia.Forms.POSTerminal
{
    public class ExpenseCheck : BaseContentPage
    {
        /// <summary>
        /// Holds the entered sum as raw text. It is sent unparsed as both PRICE and COST, and
        /// whether it is empty decides if the header button is shown.
        /// </summary>
        private Entry sumField;
        
        public ExpenseCheck()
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

            PageTitle = "Повернення товару";

            PageContent = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions =  LayoutOptions.FillAndExpand,
                Children =
                {
                    topPanel
                }
            };

            // The header button starts hidden. Only sumFieldTextChanged shows it, once the field
            // has text, so an untouched or cleared field never leaves it visible.
            IsDissabledForm = false; 
            SetHeaderButtonVisible(false);
        }

        protected override void HeaderButtonClick()
        {
            base.HeaderButtonClick();
            ShowMask();
            
            // Unlike the service withdrawal, this callback runs its first steps off the main
            // thread and marshals only the UI work. The entered sum goes as one row and is paid
            // back in cash.
            var row = new ROW { AMOUNT = "1", PRICE = sumField.Text, COST = sumField.Text };
            // The trailing arguments are the current NextLocalNum as the order number, the single
            // row, and a payment map keyed "ГОТІВКА" holding row._COST.
            _EnvrService.SendExpenseCheck(delegate(POSTerminalResponseObjects resFiscalCheck)
            {
                if (resFiscalCheck.StatusCode == HTTP_status.OK)
                {
                    var resTicket = resFiscalCheck.Response as TICKET;
                    // The next local number is one past the ticket's ORDERNUM. For example,
                    // ORDERNUM "41" gives 42 for the following check. This is set before saving,
                    // so it advances even if the save later reports an error.
                    POSTerminalService.NextLocalNum = Convert.ToInt64(resTicket.ORDERNUM) + 1;

                    var expenseOrder = resFiscalCheck.RequestDocument as CHECK;
                    if(expenseOrder != null)
                    {
                        // The tax number from the ticket is written into the request document so
                        // that the saved check carries it.
                        expenseOrder.CHECKHEAD.ORDERTAXNUM = resTicket.ORDERTAXNUM;

                        _EnvrService.SaveCheck(expenseOrder,(error,Data)=>
                        {
                            Device.BeginInvokeOnMainThread(()=>
                            {
                                HideMask();
                                if (error)
                                {
                                    // On a save error the user must dismiss the message before the
                                    // page closes, so the page closes in both outcomes.
                                    ShowMessage("Помилка!", Language.Errors.ErrorSaving, (saveResult, saveValue) =>
                                    {
                                        Dispose();
                                        base.OnBackButtonPressed();
                                    });
                                    return;
                                }
                                // Dispose is called explicitly because base.OnBackButtonPressed
                                // bypasses this class's override, where the handler would
                                // otherwise be detached.
                                Dispose(); 
                                base.OnBackButtonPressed();
                            });                     
                        });
                    }
                    else
                    {
                        Device.BeginInvokeOnMainThread(()=>
                        {
                            HideMask();
                            base.OnBackButtonPressed();
                        });   
                    }
                }
                else
                {
                    // On a non-OK status the page stays open with the sum kept, so the header
                    // button can be pressed again.
                    Device.BeginInvokeOnMainThread(()=>
                    {
                        HideMask();
                        ShowMessage("Помилка!", resFiscalCheck.Message, null);
                    });
                }
            },POSTerminalService.NextLocalNum, new List<ROW> { row }, new Dictionary<string, double> { { "ГОТІВКА", row._COST } });
        }

        /// <summary>
        /// User back navigation passes through here and detaches the TextChanged handler first.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            Dispose();

            return base.OnBackButtonPressed();
        }

        public void sumFieldTextChanged(object sender, TextChangedEventArgs e)
        {
            SetHeaderButtonVisible(!String.IsNullOrEmpty(sumField.Text));
        }

        /// <summary>
        /// Only removes the TextChanged handler. A second call has no effect, because removing a
        /// delegate that is no longer subscribed does nothing.
        /// </summary>
        public void Dispose()
        {            
            sumField.TextChanged -= sumFieldTextChanged;
        }
    }
}
