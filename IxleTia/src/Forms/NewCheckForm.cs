/*
 * Runs a fiscal or expense check on one page by swapping which child view fills PageContent
 * according to viewMode. Setting viewMode rebuilds the page through SetView, while
 * HeaderButtonClick and OnBackButtonPressed move between the scan, add or edit item, item list,
 * payment type and finished check states. Items collect in WaresList, and CurentWare holds the
 * item being added or edited. Each child view receives this page in its constructor. The payment
 * step sends WaresList and the payment dictionary to the terminal service, advances
 * POSTerminalService.NextLocalNum from the returned ticket, saves the check and can show it.
 */
using Logic;

using System;
using System.Collections.Generic;

using Core;
using Core.Common;
using static Core.Events;
using IxleTia.Views;
using IxleTia.Views.POSTerminal;
using Xamarin.Forms;
using Logic.POSTerminal;

namespace IxleTia.Forms
{
	/// <summary>
	/// Форма {Новый чек}
	/// </summary>
	public class NewCheckForm : BaseContentPage
	{		
		public ScannerView scanerView;
		WaresListView waresListView;
		EditWaresView editWaresView;
		CheckView checkView;
		PayTypeView payTypeView;

		/// <summary>
		/// The item being added or edited. It is cleared whenever a scan state is shown, and on the
		/// header button it is matched against WaresList by CODE.
		/// </summary>
		public ROW CurentWare;
		public List<ROW> WaresList;
		public CHECK Check;

		/// <summary>
		/// Set in the constructor. At payment it selects SendExpenseCheck instead of
		/// SendFiscalCheck.
		/// </summary>
		public bool IsExpense;
		public CHECKPAY[] CHECKPAY;

		/// <summary>
		/// SetView treats each ToList variant the same as its plain state. They differ only in back
		/// navigation: AddWaresToList returns to ScanStartToList, and ScanStartToList returns to
		/// List.
		/// </summary>
		public enum TypeView
		{
			/// <summary>
			/// Сканировать первый товар
			/// </summary>
			ScanStart,
			/// <summary>
			/// Сканировать товар в список
			/// </summary>
			ScanStartToList,
			/// <summary>
			/// Добавить товар
			/// </summary>
			AddWares,
			/// <summary>
			/// Добавить товар в список
			/// </summary>
			AddWaresToList,
			/// <summary>
			/// Список товаров
			/// </summary>
			List,
			/// <summary>
			/// Редактировать товар	
			/// </summary>
			EditWares,
			/// <summary>
			/// Тип оплаты
			/// </summary>
			TypePay,
			/// <summary>
			/// Показать чек
			/// </summary>
			CheckHTML
		}

		TypeView _viewMode;
		public TypeView viewMode
		{
			get
			{
				return _viewMode;
			}
			// Assigning any value, including the current one, calls SetView, so setting viewMode
			// to itself still rebuilds the page.
			set
			{
				if (_viewMode != value)
				{
					_viewMode = value;
					SetView();
				}
				else
				{
					SetView();
				}
			}
		}

		public NewCheckForm(bool isExpense = false)
		{
			IsExpense = isExpense;
			WaresList = new List<ROW>();
			scanerView = new ScannerView(this);
			waresListView = new WaresListView(this);
			editWaresView = new EditWaresView(this);
			payTypeView = new PayTypeView(this);
			checkView = new CheckView(this);
			// _viewMode starts at the enum default, ScanStart, so the page opens on the scanner.
			SetView();
		}

		/// <summary>
		/// Rebuilds the header and PageContent for the current viewMode. Each case wraps one of the
		/// child views created in the constructor in a new StackLayout.
		/// </summary>
		public void SetView()
		{
			SetHeaderBackButton(true);

			IsDissabledForm = false;

			switch (viewMode)
			{
				case TypeView.ScanStart:
				case TypeView.ScanStartToList:
					CurentWare = null;
					SetHeaderButtonText(Language.Buttons.Done);
					// Scanning has no header action, and the zxing scanner is told to start
					// analyzing.
					SetHeaderButtonVisible(false);
					scanerView.zxing.IsAnalyzing = true;
					
					PageTitle = "Пошук товара";
					PageContent = new StackLayout()
					{
						HorizontalOptions = LayoutOptions.FillAndExpand,
						VerticalOptions = LayoutOptions.FillAndExpand,
						Children =
						{
							scanerView
						}
					};

					break;

				case TypeView.AddWares:
				case TypeView.AddWaresToList:
					// Both AddWares states pass false, while EditWares passes true to the same
					// editWaresView.
					editWaresView.SetDataView(false);
					SetHeaderButtonText(Language.Buttons.Add);
					SetHeaderButtonVisible(true);

					PageTitle = "Товар";
					PageContent = new StackLayout()
					{
						HorizontalOptions = LayoutOptions.FillAndExpand,
						VerticalOptions = LayoutOptions.FillAndExpand,
						Children =
						{
							editWaresView
						}
					};

					break;

				case TypeView.EditWares:
					editWaresView.SetDataView(true);
					SetHeaderButtonText(Language.Buttons.Done);
					SetHeaderButtonVisible(true);

					PageTitle = "Товар";
					PageContent = new StackLayout()
					{
						HorizontalOptions = LayoutOptions.FillAndExpand,
						VerticalOptions = LayoutOptions.FillAndExpand,
						Children =
						{
							editWaresView
						}
					};

					break;

				case TypeView.List:
					waresListView.SetDataView();
					SetHeaderButtonText(Language.Buttons.Done);
					SetHeaderButtonVisible(true);

					PageTitle = "Список товарів";
					PageContent = new StackLayout()
					{
						HorizontalOptions = LayoutOptions.FillAndExpand,
						VerticalOptions = LayoutOptions.FillAndExpand,
						Children =
						{
							waresListView
						}
					};

					break;

				case TypeView.TypePay:
					// This case leaves header button visibility unchanged, so it keeps the visible
					// state set by List, the only state that leads here.
					payTypeView.SetView();
					SetHeaderButtonText(Language.Buttons.Fiscal);

					PageTitle = "Сплата по чеку";
					PageContent = new StackLayout()
					{
						HorizontalOptions = LayoutOptions.FillAndExpand,
						VerticalOptions = LayoutOptions.FillAndExpand,
						Children =
						{
							payTypeView
						}
					};
					break;

				case TypeView.CheckHTML:
					SetHeaderButtonText(Language.Buttons.Done);
					SetHeaderButtonVisible(true);
					
					PageTitle = "Чек";
					PageContent = new StackLayout()
					{
						HorizontalOptions = LayoutOptions.FillAndExpand,
						VerticalOptions = LayoutOptions.FillAndExpand,
						Children =
						{
							checkView
						}
					};
					break;
			}
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
		}

		/// <summary>
		/// Commits the current state's action and moves to the next state. The TypePay case is
		/// asynchronous and changes the view only from the service callback.
		/// </summary>
		protected override void HeaderButtonClick()
		{
			base.HeaderButtonClick();

			switch (viewMode)
			{
				case TypeView.AddWares:
				case TypeView.AddWaresToList:
					// Cost is recomputed from the entered amount, e.g. amount 2 at price 15 gives
					// cost 30.
					CurentWare._AMOUNT = editWaresView.NewValue;
					CurentWare._COST = CurentWare._AMOUNT * CurentWare._PRICE;
					if (WaresList != null)
					{
						bool is_find = false;
						// Rows are matched by CODE. A match gets the new amount added to its own
						// (3 + 2 = 5), and no second row is added.
						foreach (var i in WaresList)
						{
							if (i.CODE == CurentWare.CODE)
							{
								i._AMOUNT = i._AMOUNT + CurentWare._AMOUNT;
								is_find = true;
								break;
							}
						}

						if (is_find == false)
						{
							// Without a match, the list receives the object produced by a JSON
							// round trip of CurentWare, not CurentWare itself.
							ROW curentWareClone = JSON.Deserialize(JSON.Serialize(CurentWare), typeof(ROW)) as ROW;
							WaresList.Add(curentWareClone);
						}						
					}
					viewMode = TypeView.List;
					break;

				case TypeView.EditWares:
					// Editing replaces the matched row's amount instead of adding to it.
					CurentWare._AMOUNT = editWaresView.NewValue;
					CurentWare._COST = CurentWare._AMOUNT * CurentWare._PRICE;
					if (WaresList != null)
						foreach (var i in WaresList)
						{
							if (i.CODE == CurentWare.CODE)
							{
								i._AMOUNT = CurentWare._AMOUNT;
								break;
							}
						}
					viewMode = TypeView.List;
					break;

				case TypeView.List:
					viewMode = TypeView.TypePay;
					break;

				case TypeView.TypePay:
					// The mask stays up until the callback runs. Both branches pass the same local
					// number, item list and payment dictionary.
					ShowMask();
					if (IsExpense == false)
					_EnvrService.SendFiscalCheck((LoadDataDelegate)delegate (POSTerminalResponseObjects resFiscalCheck)
					{			
						// The result is handled on the main thread, where the UI calls that follow
						// must run.
						Device.BeginInvokeOnMainThread(() =>
						{
							if (resFiscalCheck.StatusCode == System.Net.HttpStatusCode.OK)
							{
								HideMask();
								TICKET ticket = resFiscalCheck.Response as TICKET;

								// The next local number follows the ticket's order number, e.g.
								// ORDERNUM 41 sets it to 42.
								POSTerminalService.NextLocalNum = Convert.ToInt64(ticket.ORDERNUM) + 1;

								CHECK completedCheck = resFiscalCheck.RequestDocument as CHECK;
								if (completedCheck != null)
								{
									// The ticket's tax number is written into the request check
									// before it is saved.
									completedCheck.CHECKHEAD.ORDERTAXNUM = ticket.ORDERTAXNUM;

									// A failed save shows a message; the confirmation is shown
									// without waiting for the save to finish.
									_EnvrService.SaveCheck(completedCheck,
									(bool error, object data) => ShowSaveError(error));
								}

								ShowMessage(null, Language.POSTerminal.Menu.FiscalizationconfirmedGFSU, (DialogResultDelegate)delegate (DialogResultType resultDialog, object value2)
								{
									if (resultDialog == DialogResultType.Yes)
									{
										// Check is assigned before checkView.SetDataView runs and
										// the page switches to the rendered check. Any other
										// dialog answer leaves the page on TypePay.
										Check = completedCheck;
										checkView.SetDataView();
										viewMode = TypeView.CheckHTML;
									}
								});				
							}
							else
							{
								HideMask();
								// On a non-OK status the page stays on TypePay, so the header
								// button can be pressed again.
								ShowMessage("Помилка!", resFiscalCheck.Message);
							}
						});
					}, POSTerminalService.NextLocalNum, WaresList, payTypeView.CheckPayDict);
					else
						_EnvrService.SendExpenseCheck((LoadDataDelegate)delegate (POSTerminalResponseObjects resFiscalCheck)
						{
							Device.BeginInvokeOnMainThread(() =>
							{
								if (resFiscalCheck.StatusCode == System.Net.HttpStatusCode.OK)
								{
									HideMask();
									TICKET ticket = resFiscalCheck.Response as TICKET;

									POSTerminalService.NextLocalNum = Convert.ToInt64(ticket.ORDERNUM) + 1;

									CHECK completedCheck = resFiscalCheck.RequestDocument as CHECK;
									if (completedCheck != null)
									{
										completedCheck.CHECKHEAD.ORDERTAXNUM = ticket.ORDERTAXNUM;

										_EnvrService.SaveCheck(completedCheck,
										(bool error, object data) => ShowSaveError(error));
									}

									ShowMessage(null, Language.POSTerminal.Menu.FiscalizationconfirmedGFSU, (DialogResultDelegate)delegate (DialogResultType resultDialog, object value2)
									{
										if (resultDialog == DialogResultType.Yes)
										{
											Check = completedCheck;
											checkView.SetDataView();
											viewMode = TypeView.CheckHTML;
										}
									});
								}
								else
								{
									HideMask();
									ShowMessage("Помилка!", resFiscalCheck.Message);
								}
							});
						}, POSTerminalService.NextLocalNum, WaresList, payTypeView.CheckPayDict);

					break;

				case TypeView.CheckHTML:
					// Done on the finished check releases the form's state and leaves through the
					// base back handling.
					Dispose();
					base.OnBackButtonPressed();
					break;
			}
		}

		/// <summary>
		/// Returning true keeps the page open and only changes state. The base call is used when
		/// the page itself should close.
		/// </summary>
		protected override bool OnBackButtonPressed()
		{
			switch (viewMode)
			{
				case TypeView.ScanStart:
					// While the scanner is autocompleting, back leaves the page as it is.
					// Otherwise the form is released and closed.
					if (scanerView.IsAutocomplite == false)
					{
						Dispose();
						return base.OnBackButtonPressed();
					}
					else
					{				
						IsDissabledForm = false;
						return true;
					}					

				case TypeView.AddWares:
					viewMode = TypeView.ScanStart;
					IsDissabledForm = false;
					return true;

				case TypeView.ScanStartToList:
				case TypeView.EditWares:
					// The return to the list happens only when the scanner is not autocompleting,
					// after the scanner view is rebuilt.
					if (scanerView.IsAutocomplite == false)
					{
						scanerView.BuildView();
						viewMode = TypeView.List;
					}

					IsDissabledForm = false;

					return true;

				case TypeView.AddWaresToList:
					viewMode = TypeView.ScanStartToList;
					IsDissabledForm = false;
					return true;

				case TypeView.List:
					viewMode = TypeView.ScanStart;
					IsDissabledForm = false;
					return true;

				case TypeView.TypePay:
					viewMode = TypeView.List;
					// Leaving payment disposes payTypeView. Its SetView is called again the next
					// time TypePay is shown.
					payTypeView.Dispose();
					IsDissabledForm = false;
					return true;

				case TypeView.CheckHTML:
					Dispose();
					return base.OnBackButtonPressed();

				default:
					Dispose();
					return base.OnBackButtonPressed();
			}
		}

		/// <summary>
		/// Clears the item, list and check references and disposes the child views. Afterwards
		/// WaresList is null, which the add and edit cases check before iterating.
		/// </summary>
		public void Dispose()
		{
			CurentWare = null;
			WaresList = null;
			Check = null;

			scanerView?.Dispose();
			editWaresView?.Dispose();
			waresListView?.Dispose();
			payTypeView.Dispose();
		}
	}
}
