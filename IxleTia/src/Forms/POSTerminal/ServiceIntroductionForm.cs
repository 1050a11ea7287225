/*
 * Collects one amount and sends it to the terminal service as a service introduction check. The
 * header button shows only while the sum field has text. Pressing it sends a single ROW whose COST
 * is that text, along with POSTerminalService.NextLocalNum. On an OK response the local number
 * advances from the ticket and a confirmation is shown; after it closes, the check gets its tax
 * number, is saved, and the page goes back. A non-OK response shows the error and keeps the page
 * open.
 */
using Logic;
using Logic.POSTerminal;

using System;
using System.Collections.Generic;

using Core;
using static Core.Events;

using IxleTia.Views;

using Xamarin.Forms;

namespace IxleTia.Forms.POSTerminal
{
	/// <summary>
	/// Форма {Служебное внесение}
	/// </summary>
	public class ServiceIntroductionForm : BaseContentPage
	{
		Entry sumField;

		public ServiceIntroductionForm()
		{
			SetView();
		}

		public void SetView()
		{
			SetHeaderBackButton(true);

			sumField = new Entry()
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.Center,
				TextColor = Color.FromRgba(0, 122, 255, 255),
				HeightRequest = 40,
				HorizontalTextAlignment = TextAlignment.End,
				Placeholder = "0.00",
				WidthRequest = 100,
				Keyboard = Keyboard.Numeric,
			};
			sumField.TextChanged += sumFieldTextChanged;

			var sumLayout = new StackLayout()
			{
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Spacing = 15,
				Padding = new Thickness(15),
				Children =
				{
					new Label()
					{
						VerticalOptions = LayoutOptions.Center,
						TextColor = Color.FromRgba(0, 0, 0, 255),
						FontSize = 18,
						LineBreakMode = LineBreakMode.TailTruncation,
						Text = "Сума",
						HorizontalOptions = LayoutOptions.StartAndExpand
					},
					sumField
				}
			};

			PageTitle = "Службове внесення";
			PageContent = new StackLayout()
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Children =
				{				
					sumLayout
				}
			};

			IsDissabledForm = false;

			SetHeaderButtonVisible(false);
		}

		protected override void HeaderButtonClick()
		{
			base.HeaderButtonClick();

			ShowMask();
			// The sum is sent as the raw entry text in COST and is not parsed here.
			_EnvrService.SendServiceIntroductionCheck((LoadDataDelegate)delegate (POSTerminalResponseObjects resFiscalCheck)
			{
				Device.BeginInvokeOnMainThread(() =>
				{
					if (resFiscalCheck.StatusCode == System.Net.HttpStatusCode.OK)
					{
						HideMask();
						TICKET ticket = resFiscalCheck.Response as TICKET;

						POSTerminalService.NextLocalNum = Convert.ToInt64(ticket.ORDERNUM) + 1;

						CHECK completedCheck = resFiscalCheck.RequestDocument as CHECK;

						// Unlike the sales form, saving runs after the dialog closes, whatever the
						// dialog result, and the page goes back only once saving reports.
						ShowMessage(null, Language.POSTerminal.Menu.FiscalizationconfirmedGFSU, (DialogResultDelegate)delegate (DialogResultType resultDialog, object value2)
						{
							if (completedCheck != null)
							{
								completedCheck.CHECKHEAD.ORDERTAXNUM = ticket.ORDERTAXNUM;

								_EnvrService.SaveCheck(completedCheck,
								(bool error, object data) =>
								{
									HideMask();
									if (error)
									{
										// On a save failure the page still goes back, but only
										// after the error message is dismissed.
										ShowMessage("Помилка!", Language.Errors.ErrorSaving, (saveResult, saveValue) => base.OnBackButtonPressed());
										return;
									}
									base.OnBackButtonPressed();
								});
							}
							else
							{
								// With no request check there is nothing to save, so the page just
								// goes back.
								HideMask();
								base.OnBackButtonPressed();
							}							
						});
					}
					else
					{
						HideMask();
						ShowMessage("Помилка!", resFiscalCheck.Message);
					}
				});
			}, POSTerminalService.NextLocalNum, new List<ROW> { new ROW { COST = sumField.Text } });
		}

		protected override bool OnBackButtonPressed()
		{
			Dispose();
			return base.OnBackButtonPressed();
		}

		public void sumFieldTextChanged(object sender, TextChangedEventArgs e)
		{
			// Any non-empty text, including text that is not a number, shows the button.
			SetHeaderButtonVisible(!String.IsNullOrEmpty(sumField.Text));
		}

		/// <summary>
		/// Detaches the text handler. OnBackButtonPressed calls this before the base back handling.
		/// </summary>
		public void Dispose()
		{
			sumField.TextChanged -= sumFieldTextChanged;
		}
	}
}
