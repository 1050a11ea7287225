/*
 * Shows a cash register menu page whose rows and title depend on whether the shift is open, and
 * runs the chosen row's action. The constructor stores the shift state, and SetView builds a
 * ListView whose rows bind Title and Icon of MyMenuItem entries produced by GetMenu. Selecting a
 * row calls that item's Act delegate, which either pushes another page or, for opening and closing
 * the shift, calls _EnvrService and then flips ShiftIsOpen and rebuilds the title and menu.
 * IsDissabledForm is shared by these paths to block further selections while a page is pushed or a
 * request is running, and OnAppearing clears it again.
 */
using System;
using System.Collections.ObjectModel;
using IxleTia.Forms.POSTerminal;
using IxleTia.Helpers;
using IxleTia.Model;
using IxleTia.Views;
using Xamarin.Forms;

namespace IxleTia.Forms
{
	public class CashRegisterMenuForm : BaseContentPage
	{
		/// <summary>
		/// Built once in SetView; SetMenu replaces only its ItemsSource, so SetView must run before
		/// SetMenu.
		/// </summary>
		ListView CashRegisterMenuView;

		/// <summary>
		/// Read by GetMenu and SetHeaderTitle, and changed only in the success callbacks of
		/// OpenShift and CloseShift.
		/// </summary>
		bool ShiftIsOpen;

		/// <summary>
		/// shiftIsOpen true selects the sales menu and the open-shift title text.
		/// </summary>
		public CashRegisterMenuForm(bool shiftIsOpen)
		{
			// Assigned before SetView because SetView reads it through SetMenu and SetHeaderTitle.
			ShiftIsOpen = shiftIsOpen;
			SetView();
		}

		public void SetView()
		{
			SetHeaderBackButton(true);

			//таблица
			CashRegisterMenuView = new ListView
			{
				SeparatorVisibility = SeparatorVisibility.None,
				VerticalOptions = LayoutOptions.Start,
				HasUnevenRows = true,
				ItemTemplate = new DataTemplate(() =>
				{
					Label nameLabel = new Label
					{
						VerticalOptions = LayoutOptions.Center,
						TextColor = Color.FromRgba(0, 0, 0, 250),
						FontSize = 16
					};
					nameLabel.SetBinding(Label.TextProperty, "Title");

					// The resource source set here is replaced for each row by the binding to the
					// item's Icon just below.
					Image imageIcon = new Image
					{
						Source = ImageSource.FromResource("IxleTia.Images.detail.png"),
						Aspect = Aspect.AspectFit,						
						HorizontalOptions = LayoutOptions.Start,
						VerticalOptions = LayoutOptions.Center,
						HeightRequest = 34,
						WidthRequest = 34
					};
					imageIcon.SetBinding(Image.SourceProperty, "Icon");

					// Row layout: the bound icon, then the title padded 10 units left and right
					// and taking the spare width, then a 17-high detail image at the end.
					StackLayout rowStackLayout = new StackLayout
					{
						VerticalOptions = LayoutOptions.CenterAndExpand,
						Padding = new Thickness(0),
						Orientation = StackOrientation.Horizontal,
						Children =
						{
							imageIcon,
							new StackLayout
							{
								VerticalOptions = LayoutOptions.Center,
								HorizontalOptions = LayoutOptions.StartAndExpand,
								Spacing = 0,
								Padding = new Thickness(10, 0),
								Children = 
								{
									nameLabel
								}
							},
							new Image
							{
								Source = ImageSource.FromResource("IxleTia.Images.detail.png"),
								Aspect = Aspect.AspectFit,
								HorizontalOptions = LayoutOptions.End,
								VerticalOptions = LayoutOptions.Center,
								HeightRequest = 17
							}												
						}
					};
					// GetViewCell wraps the row layout as the cell the template returns for each
					// item.
					return rowStackLayout.GetViewCell();
				})
			};

			// ItemsSource is set only after the ListView exists, and before the selection handler
			// is attached.
			SetMenu();

			CashRegisterMenuView.ItemSelected += OnSelectedItem;

			CashRegisterMenuView.BackgroundColor = Color.FromHex("#FFffffff"); 
			ContentView BodyPosition = new ContentView()
			{
				Padding = new Thickness(0),
				Content = CashRegisterMenuView
			};

			SetHeaderTitle();
			StackLayout ContetView = new StackLayout()
			{
				VerticalOptions = LayoutOptions.FillAndExpand,
				Children = { BodyPosition }
			};
			this.PageContent = ContetView;

			// Starts enabled so that the first selection is handled.
			this.IsDissabledForm = false;
		}		

		void SetHeaderTitle()
		{
			// The title shows the register's local number plus the shift state that matches
			// ShiftIsOpen. It is recomputed whenever the shift state changes.
			PageTitle = Language.POSTerminal.Menu.Cashbox + " № " + Logic.POSTerminal.POSTerminalService.CashRegisterItem.NumLocal + ", " + (!ShiftIsOpen ? Language.POSTerminal.Menu.CloseShift : Language.POSTerminal.Menu.OpenShift);
		}

		protected override void OnAppearing()
		{
			// Returning from a pushed page lands here and re-enables selection that the navigation
			// handlers turned off.
			IsDissabledForm = false;
			base.OnAppearing();
		}

		protected override bool OnBackButtonPressed()
		{
			return base.OnBackButtonPressed();
		}

		#region EventsHandlers

		/// <summary>
		/// Clearing SelectedItem first lets the same row be chosen again; that assignment raises
		/// ItemSelected a second time with a null item, which the null check drops. The tapped item
		/// is still read from this call's own args.
		/// </summary>
		public void OnSelectedItem(object sender, SelectedItemChangedEventArgs e)
		{
			((ListView)sender).SelectedItem = null;
			var _menu = e.SelectedItem as MyMenuItem;
			// While disabled, taps are ignored, so a second page or request cannot start before
			// the first one has finished.
			if (!IsDissabledForm)
			{
				if (_menu != null)
				{
					if (_menu.Act != null)
					{
						// Handlers get the same sender and args, which is why they can cast sender
						// to ListView.
						_menu.Act(sender, e);
					}
				}
			}
		}
		#endregion

		#region Functions

		/// <summary>
		/// Builds a new collection on each call. Ids restart at 1 in each branch, so an Id marks a
		/// position, not an action; the Act delegate carries the behaviour. The journal row is
		/// present in both states.
		/// </summary>
		public ObservableCollection<MyMenuItem> GetMenu()
		{
			ObservableCollection<MyMenuItem> Items = new ObservableCollection<MyMenuItem>();
			if (ShiftIsOpen)
			{
				Items.Add(new MyMenuItem()
				{
					Id = 1,
					Title = Language.POSTerminal.Menu.Newcheck,
					Icon = ImageSource.FromResource("IxleTia.Images.POSTerminal.zp.png"),
					Act = ClickNewcheck
				});
				Items.Add(new MyMenuItem()
				{
					Id = 2,
					Title = "Повернення товару",
					Icon = ImageSource.FromResource("IxleTia.Images.POSTerminal.taxpay.png"),
					Act = ClicExpenseCheck
				});
				Items.Add(new MyMenuItem()
				{
					Id = 3,
					Title = "Службове внесення",
					Icon = ImageSource.FromResource("IxleTia.Images.POSTerminal.plat_to.png"),
					Act = ClicServiceIntroduction
				});
				Items.Add(new MyMenuItem()
				{
					Id = 4,
					Title = "Службова видача",
					Icon = ImageSource.FromResource("IxleTia.Images.POSTerminal.plat_from.png"),
					Act = ClicServiceIssue
				});
				Items.Add(new MyMenuItem()
				{
					Id = 5,
					Title = Language.POSTerminal.Menu.CloseTheShift,
					Icon = ImageSource.FromResource("IxleTia.Images.POSTerminal.unlocked.png"),
					Act = CloseShift
				});
				Items.Add(new MyMenuItem()
				{
					Id = 6,
					Title = Language.POSTerminal.Menu.Journal,
					Icon = ImageSource.FromResource("IxleTia.Images.POSTerminal.journal.png"),
					Act = ClickSaleshistory
				});

			}
			else
			{
				Items.Add(new MyMenuItem()
				{
					Id = 1,
					Title = Language.POSTerminal.Menu.OpenTheShift,
					Icon = ImageSource.FromResource("IxleTia.Images.POSTerminal.locked.png"),
					Act = OpenShift
				});
				Items.Add(new MyMenuItem()
				{
					Id = 2,
					Title = Language.POSTerminal.Menu.Journal,
					Icon = ImageSource.FromResource("IxleTia.Images.POSTerminal.journal.png"),
					Act = ClickSaleshistory
				});
			}

			return Items;
		}

		/// <summary>
		/// Replacing ItemsSource rebuilds the list. Call it after changing ShiftIsOpen.
		/// </summary>
		public void SetMenu()
		{
			ObservableCollection<MyMenuItem> ItemMenu = GetMenu();
			CashRegisterMenuView.ItemsSource = ItemMenu;
		}

		void ClickNewcheck(object sender, SelectedItemChangedEventArgs e)
		{
			((ListView)sender).SelectedItem = null;
			// PushAsync is not awaited; the form is disabled at once and stays so until
			// OnAppearing runs on return. This differs from ClicExpenseCheck only in the false
			// argument to NewCheckForm.
			Navigation.PushAsync(new NewCheckForm(false), true);
			IsDissabledForm = true;
		}

		void ClicExpenseCheck(object sender, SelectedItemChangedEventArgs e)
		{
			((ListView)sender).SelectedItem = null;
			Navigation.PushAsync(new NewCheckForm(true), true);
			IsDissabledForm = true;
		}

		void ClicServiceIntroduction(object sender, SelectedItemChangedEventArgs e)
		{
			((ListView)sender).SelectedItem = null;
			Navigation.PushAsync(new ServiceIntroductionForm(), true);
			IsDissabledForm = true;
		}

		void ClicServiceIssue(object sender, SelectedItemChangedEventArgs e)
		{
			((ListView)sender).SelectedItem = null;
			Navigation.PushAsync(new ServiceIssueForm(), true);
			IsDissabledForm = true;
		}

		/// <summary>
		/// The form is disabled before the confirmation dialog; a No answer only re-enables it. On
		/// Yes, two requests run in sequence, RegisterZFORM and then CloseShift, each given the
		/// current NextLocalNum.
		/// </summary>
		void CloseShift(object sender, SelectedItemChangedEventArgs e)
		{
			((ListView)sender).SelectedItem = null;
			IsDissabledForm = true;
			ShowMessageYesNo("Увага!", Language.POSTerminal.Menu.FormZReportAndCloseTheShift, (result, value) =>
			{
				if (result == Core.DialogResultType.Yes)
				{
					ShowMask();
					// Each failure branch below hides the mask, re-enables the form and shows a
					// message.
					_EnvrService.RegisterZFORM((resRegisterZFORM) =>
					{
						if (resRegisterZFORM.StatusCode == System.Net.HttpStatusCode.OK)
						{
							Logic.POSTerminal.TICKET getTICKET = resRegisterZFORM.Response as Logic.POSTerminal.TICKET;
							if (getTICKET != null)
							{
								Logic.POSTerminal.ZFORM sendZForm = resRegisterZFORM.RequestDocument as Logic.POSTerminal.ZFORM;
								if (sendZForm != null)
								{
									// The stored Z report carries the tax number from the ticket
									// returned for it. SaveZForm is only called when the request
									// document is a ZFORM; a failed save shows a message.
									sendZForm.ZFORMHEAD.ORDERTAXNUM = getTICKET.ORDERTAXNUM;
									_EnvrService.SaveZForm(sendZForm, (error, data) => ShowSaveError(error));
								}

								// The next local number follows the Z report's order number:
								// ORDERNUM 41 gives 42. CloseShift reads NextLocalNum only when
								// the queued action runs, so it receives 42.
								Logic.POSTerminal.POSTerminalService.NextLocalNum = Convert.ToInt64(getTICKET.ORDERNUM) + 1;

								Device.BeginInvokeOnMainThread(() => {
									_EnvrService.CloseShift((resClose) =>
									{
										Device.BeginInvokeOnMainThread(() => {
											if (resClose.StatusCode == System.Net.HttpStatusCode.OK)
											{
												Logic.POSTerminal.TICKET resultClose = resClose.Response as Logic.POSTerminal.TICKET;
												// Advances again past the close ticket: if it came
												// back as 42, the next number is 43.
												Logic.POSTerminal.POSTerminalService.NextLocalNum = Convert.ToInt64(resultClose.ORDERNUM) + 1;
												ShowMessage(null, Language.POSTerminal.Menu.FiscalizationconfirmedGFSU + " " + Language.POSTerminal.Menu.TheShiftClosed, (result2, value2) =>
												{
													// The page switches to the closed-shift state only
													// when the message callback reports Yes.
													if (result2 == Core.DialogResultType.Yes)
													{
														HideMask();
														// ShiftIsOpen false selects the two-item menu (open
														// shift, journal) and the CloseShift header text.
														ShiftIsOpen = false;
														SetHeaderTitle();
														SetMenu();
														IsDissabledForm = false;

														// The closing CHECK is saved with its tax number
														// after the page is already back in the closed-shift
														// state. A failed save shows a message.
														Logic.POSTerminal.CHECK sendCHECK = resClose.RequestDocument as Logic.POSTerminal.CHECK;
														if (sendCHECK != null)
														{
															sendCHECK.CHECKHEAD.ORDERTAXNUM = resultClose.ORDERTAXNUM;
															_EnvrService.SaveCheck(sendCHECK, (error, data) => ShowSaveError(error));
														}
													}
												});
											}
											else
											{
												HideMask();

												IsDissabledForm = false;
												ShowMessage("Увага!", resClose.Message);
											}
										});
									}, Logic.POSTerminal.POSTerminalService.NextLocalNum);
								});
							}
							else
							{
								HideMask();

								IsDissabledForm = false;
								// Reached when the Z report request returned OK but its Response
								// is not a TICKET.
								ShowMessage("Помилка!", "Сталася помилка. Спробуйте ще!");
							}
						}
						else
						{
							HideMask();

							IsDissabledForm = false;
							ShowMessage("Помилка!", resRegisterZFORM.Message);
						}
					}, Logic.POSTerminal.POSTerminalService.NextLocalNum);
				}
				else
				{
					IsDissabledForm = false;
				}
			});
		}

		/// <summary>
		/// Unlike the other push handlers, this one does not clear the selection itself;
		/// OnSelectedItem has already done it.
		/// </summary>
		void ClickSaleshistory(object sender, SelectedItemChangedEventArgs e)
		{
			Navigation.PushAsync(new JournalForm(), true);
			IsDissabledForm = true;
		}

		void OpenShift(object sender, SelectedItemChangedEventArgs e)
		{
			// Both the flag and the mask are set before the confirmation dialog, so the No branch
			// has to undo both.
			IsDissabledForm = true;
			ShowMask();
			ShowMessageYesNo("Увага!", Language.POSTerminal.Menu.OpenTheShiftDialog, (result, value) =>
			{
				if (result == Core.DialogResultType.Yes)
				{
					_EnvrService.OpenShift((resultOpenShift) => {

						// The result is handled on the main thread because it changes page state,
						// the list and dialogs.
						Device.BeginInvokeOnMainThread(() => {
							if (resultOpenShift.StatusCode == System.Net.HttpStatusCode.OK)
							{
								HideMask();

								Logic.POSTerminal.TICKET resultClose = resultOpenShift.Response as Logic.POSTerminal.TICKET;
                                // Same numbering rule as in CloseShift: ORDERNUM 10 makes the next
                                // local number 11.
                                Logic.POSTerminal.POSTerminalService.NextLocalNum = Convert.ToInt64(resultClose.ORDERNUM) + 1;
								// ShiftIsOpen true selects the six-item menu for an open shift.
								ShiftIsOpen = true;
								SetHeaderTitle();
								SetMenu();
								IsDissabledForm = false;

								// The opening CHECK is saved after the page has already switched
								// to the open state, so a failed save only passes its error to
								// ShowSaveError and leaves the menu as it is.
								Logic.POSTerminal.CHECK sendCHECK = resultOpenShift.RequestDocument as Logic.POSTerminal.CHECK;
                                if (sendCHECK != null)
                                {
                                    sendCHECK.CHECKHEAD.ORDERTAXNUM = resultClose.ORDERTAXNUM;
                                    _EnvrService.SaveCheck(sendCHECK, (error, data) => ShowSaveError(error));
                                }
                            }
                            else
                            {
                                HideMask();
                                IsDissabledForm = false;
                                ShowMessage("Помилка!", resultOpenShift.Message);
                            }
						});
					}, Logic.POSTerminal.POSTerminalService.NextLocalNum);
				}
				else
				{
					HideMask();
					IsDissabledForm = false;
				}
			});
		}
		#endregion
	}
}
