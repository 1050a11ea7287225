/*
 * Shows one item of a check being built in a point-of-sale screen, with its name, barcode,
 * quantity, price and line total, and lets the user change only the quantity or delete the item.
 * The constructor builds the layout and fills it from the form's current item, and SetDataView
 * later refills the same controls when another item becomes current. Moving the quantity counter
 * recomputes the displayed total through AmountChange. The delete icon removes the current item
 * from the form's list and switches the form's view mode. Dispose detaches the counter handler.
 */
using System;
using System.Globalization;
using Core;
using static Core.Events;
using IxleTia.Components;
using IxleTia.Forms;
using IxleTia.Helpers;
using Xamarin.Forms;

namespace IxleTia.Views.POSTerminal
{
    public class EditWaresView : ContentView
    {
	    /// <summary>
	    /// Owning form; its CurentWare and WaresList are read and changed directly, so this view
	    /// and the form share that state.
	    /// </summary>
	    private NewCheckForm PageForm;
	    private Entry nameField;
	    private Label summaTotalLabel;
	    private Entry codeField;
	    private UpDown amountCounter;
	    private Entry costField;
	    /// <summary>
	    /// Set by SetDataView; it only decides whether the delete button row is visible.
	    /// </summary>
	    private bool IsEdit;
	    private StackLayout stackButton;
	    /// <summary>
	    /// Last quantity picked on the counter; it is written only while an item is current and is
	    /// not copied back into the item here.
	    /// </summary>
	    public double NewValue;
	    public EditWaresView(NewCheckForm page)
	    {
	        PageForm = page;
	        HorizontalOptions = LayoutOptions.FillAndExpand;
	        VerticalOptions = LayoutOptions.FillAndExpand;
			
			
			var icEnam = new Image
	        {
	            Source = ImageSource.FromResource("IxleTia.Images.POSTerminal.new_ecp.png"),
	            Aspect = Aspect.AspectFit,
	            HorizontalOptions = LayoutOptions.Start,
	            VerticalOptions = LayoutOptions.Center,
	            HeightRequest = 35,
	            Opacity = 0.9
	        };
	        var labelenam = new Label
	        {
	            VerticalOptions = LayoutOptions.Center,
	            TextColor = Color.FromRgba(0, 0, 0, 255),
	            FontSize = 18,
	            LineBreakMode = LineBreakMode.TailTruncation,
	            Text = "Найменування"
	        };

	        // Name, barcode and price entries are created disabled, so on this screen only the
	        // quantity can be changed by the user.
	        nameField = new Entry
	        {
		        HorizontalOptions = LayoutOptions.FillAndExpand,
		        VerticalOptions = LayoutOptions.Center,
		        TextColor = Color.FromRgba(0, 122, 255, 255),
		        HeightRequest = 40,
		        HorizontalTextAlignment = TextAlignment.Start,
		        Placeholder = "Введіть найменування",
		        Text = (PageForm.CurentWare != null ? PageForm.CurentWare.NAME : ""),
		        IsEnabled = false
	        };


			var stackNam = new StackLayout
	        {
				Orientation = StackOrientation.Vertical,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Children =
		        {
					labelenam,nameField
		        }
	        };


	        var stackEnam = new StackLayout
	        {
		        Orientation = StackOrientation.Horizontal,
		        HorizontalOptions = LayoutOptions.FillAndExpand,
		        Spacing = 15,
		        Children =
		        {
					icEnam,stackNam
		        }
	        };
			
			
			var iccode = new Image
	        {
		        Source = ImageSource.FromResource("IxleTia.Images.POSTerminal.barcode.png"),
		        Aspect = Aspect.AspectFit,
		        HorizontalOptions = LayoutOptions.Start,
		        VerticalOptions = LayoutOptions.Center,
		        HeightRequest = 35,
		        Opacity = 0.9
	        };
	        var labelcode = new Label
	        {
		        VerticalOptions = LayoutOptions.Center,
		        TextColor = Color.FromRgba(0, 0, 0, 255),
		        FontSize = 18,
		        LineBreakMode = LineBreakMode.TailTruncation,
		        Text = "Штрих-код"
			};

	        codeField = new Entry
	        {
		        HorizontalOptions = LayoutOptions.FillAndExpand,
		        VerticalOptions = LayoutOptions.Center,
		        TextColor = Color.FromRgba(0, 122, 255, 255),
		        HeightRequest = 40,
		        HorizontalTextAlignment = TextAlignment.Start,
		        Placeholder = "Введіть штрих-код",
		        Text = (PageForm.CurentWare != null ? PageForm.CurentWare.CODE : ""),
		        IsEnabled = false
	        };


	        var stackcode = new StackLayout
	        {
		        Orientation = StackOrientation.Vertical,
		        HorizontalOptions = LayoutOptions.FillAndExpand,
		        Children =
		        {
			        labelcode,codeField
		        }
	        };


	        var stackCode = new StackLayout
	        {
		        Orientation = StackOrientation.Horizontal,
		        HorizontalOptions = LayoutOptions.FillAndExpand,
		        Spacing = 15,
		        Children =
		        {
			        iccode,stackcode
		        }
	        };
	        //количество
	        var amountLbl = new Label
	        {
		        VerticalOptions = LayoutOptions.Center,
		        TextColor = Color.FromRgba(0, 0, 0, 255),
		        FontSize = 18,
		        LineBreakMode = LineBreakMode.TailTruncation,
		        Text = "Кількість",
		        HorizontalOptions = LayoutOptions.StartAndExpand
	        };
	        // The item's amount is passed through Convert.ToInt32 to fit the whole-number counter,
	        // which is clamped to 1..2000; with no current item it starts at 1.
	        amountCounter = new UpDown
	        {
		        Value = (PageForm.CurentWare != null ? Convert.ToInt32(PageForm.CurentWare._AMOUNT) : 1),
		        MinValue = 1,
		        MaxValue = 2000,
		        HorizontalOptions = LayoutOptions.End
			};
	        // Subscribed after Value is set, so the initial value does not run AmountChange during
	        // construction.
	        amountCounter.ValueChanged += AmountChange;
	        
	     
	        var stackAmount = new StackLayout
	        {
		        Orientation = StackOrientation.Horizontal,
		        HorizontalOptions = LayoutOptions.FillAndExpand,
		        Spacing = 15,
		        Padding = new Thickness(0,5),
		        Children =
		        {
			        amountLbl,amountCounter
		        }
	        };
	        //стоимость
	        var costLbl = new Label
	        {
		        VerticalOptions = LayoutOptions.Center,
		        TextColor = Color.FromRgba(0, 0, 0, 255),
		        FontSize = 18,
		        LineBreakMode = LineBreakMode.TailTruncation,
		        Text = "Ціна",
		        HorizontalOptions = LayoutOptions.StartAndExpand
	        };

	        // Price is shown with two decimals in invariant culture, so the separator is always a
	        // dot whatever the device language, e.g. 12.5 shows as "12.50".
	        costField = new Entry
	        {
		        HorizontalOptions = LayoutOptions.FillAndExpand,
		        VerticalOptions = LayoutOptions.Center,
		        TextColor = Color.FromRgba(0, 122, 255, 255),
		        HeightRequest = 40,
		        HorizontalTextAlignment = TextAlignment.End,
		        Placeholder = "0.00",
		        WidthRequest = 100,
		        Text = (PageForm.CurentWare != null ? PageForm.CurentWare._PRICE.ToString("F2", CultureInfo.InvariantCulture) : ""),
				IsEnabled = false
			};
          
            
	        var stackCost = new StackLayout
	        {
		        Orientation = StackOrientation.Horizontal,
		        HorizontalOptions = LayoutOptions.FillAndExpand,
		        Spacing = 15,
		         Padding = new Thickness(0,5),
		        Children =
		        {
			       costLbl,costField
		        }
	        };
			
			
			
	        var summTotalLbl = new Label
	        {
		        VerticalOptions = LayoutOptions.Center,
		        TextColor = Color.FromRgba(0, 0, 0, 255),
		        FontSize = 20,
		        FontAttributes = FontAttributes.Bold,
		        LineBreakMode = LineBreakMode.TailTruncation,
		        Text = "Сума".ToUpper(),
		        HorizontalOptions = LayoutOptions.StartAndExpand
	        };
	        
	        // Initial total is amount times price, e.g. 3 × 12.5 gives "37.50"; with no current
	        // item it reads "0.00".
	        summaTotalLabel = new Label
	        {
		        VerticalOptions = LayoutOptions.Center,
		        TextColor = Color.FromRgba(0, 122, 255, 255),
		        FontAttributes = FontAttributes.Bold,
		        FontSize = 20,
		        LineBreakMode = LineBreakMode.TailTruncation,
		        Text = (PageForm.CurentWare != null ? (PageForm.CurentWare._AMOUNT*PageForm.CurentWare._PRICE).ToString("F2", CultureInfo.InvariantCulture) : 0.ToString("F2", CultureInfo.InvariantCulture)),
		        HorizontalOptions = LayoutOptions.EndAndExpand
	        };
			
	        var stackSumma = new StackLayout
	        {
		        Orientation = StackOrientation.Horizontal,
		        HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.StartAndExpand,
				Spacing = 15,
				 Padding = new Thickness(0,5),
		        Children =
		        {
			        summTotalLbl,summaTotalLabel
		        }
	        };
			
			
			var ic = new Image
			{
			    WidthRequest = 50,
			    HeightRequest = 50,
			    HorizontalOptions = LayoutOptions.StartAndExpand,
			    Source = ImageSource.FromResource("IxleTia.Images.totrash.png")

			};
	        // Tapping the trash icon asks for confirmation; nothing changes unless the user
	        // answers Yes.
	        ic.GestureRecognizers.Add(new TapGestureRecognizer {Command =new Command(o => { PageForm.ShowMessageYesNo("Увага!", "Ви дійсно бажаєте видалити товар?", (resultDialog, value) =>
			    {
				    if (resultDialog == DialogResultType.Yes)
				    {
					    // Removes the item that is current at tap time, not at construction,
					    // because CurentWare is read inside the callback.
					    PageForm.WaresList.Remove(PageForm.CurentWare);
					    // After removal the form goes back to the item list if any items remain,
					    // or to the start scan view when the list is now empty.
					    if (PageForm.WaresList.Count > 0)
					    {
						    PageForm.viewMode = NewCheckForm.TypeView.List;
					    }
					    else
					    {
						    PageForm.viewMode = NewCheckForm.TypeView.ScanStart;
					    }
				    }
			    });
				})});

			// Hidden by default; SetDataView makes it visible only in edit mode, so the delete
			// icon is unreachable when an item is only being added.
			stackButton = new StackLayout
			{
				VerticalOptions = LayoutOptions.EndAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Orientation = StackOrientation.Horizontal,
				Padding = new Thickness(25,10,0,25),
				IsVisible = false,
				Children =
				{
					ic
				},
			};
			
	        // Order of children sets the on-screen order: name, barcode, divider, quantity, price,
	        // divider, total, then the delete row pushed to the bottom by EndAndExpand.
	        var StackEditWare = new StackLayout
	        {
		        VerticalOptions = LayoutOptions.FillAndExpand,
		        HorizontalOptions = LayoutOptions.FillAndExpand,
		        Orientation = StackOrientation.Vertical,
		        Padding = 10,
		        Spacing = 20,
		        Children =
		        {
					stackEnam,stackCode,MyHelpers.GetLine(1),
					stackAmount,stackCost,MyHelpers.GetLine(1),
					stackSumma,
					stackButton
		        }
	        };

	        Content = StackEditWare;
	    }

	    /// <summary>
	    /// Handler for the counter's ValueChanged, which receives the new value as a double.
	    /// Without a current item it does nothing, so NewValue keeps its previous value.
	    /// </summary>
	    private void AmountChange(object sender, double e)
	    {
		    if (PageForm.CurentWare != null)
		    {
			    NewValue = e;
			    // Total follows the counter live, e.g. moving from 3 to 4 at price 12.5 changes
			    // the label from "37.50" to "50.00".
			    summaTotalLabel.Text = (NewValue*PageForm.CurentWare._PRICE).ToString("F2", CultureInfo.InvariantCulture);

		    }
	    }


	    /// <summary>
	    /// Refills every control from the form's current item so one view instance can be reused
	    /// for different items. Pass true to show the delete button. With no current item, the
	    /// fields are cleared, the quantity goes to 1 and the total to "0.00".
	    /// </summary>
	    public void SetDataView(bool isEdit = false)
	    {
		    IsEdit = isEdit;
		    stackButton.IsVisible = IsEdit;
		    // Writes the counter's inner entry text directly before setting Value, so the visible
		    // text matches the item even if Value is unchanged and raises no event.
		    amountCounter.entryValue.Text = PageForm.CurentWare != null ? Convert.ToInt32(PageForm.CurentWare._AMOUNT).ToString() : "1";

		    nameField.Text = (PageForm.CurentWare != null ? PageForm.CurentWare.NAME : String.Empty);
		    codeField.Text = (PageForm.CurentWare != null ? PageForm.CurentWare.CODE : String.Empty);
		    // Setting Value may raise ValueChanged and run AmountChange, which recomputes the
		    // total; the next line then overwrites the label anyway.
		    amountCounter.Value = PageForm.CurentWare != null ? Convert.ToInt32(PageForm.CurentWare._AMOUNT) : 1;
		    costField.Text = (PageForm.CurentWare != null ? PageForm.CurentWare._PRICE.ToString("F2", CultureInfo.InvariantCulture) : String.Empty);
		    // Total here comes from the item's stored COST text, not from amount times price as in
		    // the constructor and AmountChange.
		    summaTotalLabel.Text = (PageForm.CurentWare != null ? PageForm.CurentWare.COST: 0.ToString("F2", CultureInfo.InvariantCulture));
			  
	    }

	    /// <summary>
	    /// Call when the view is discarded so the counter no longer holds a reference to this
	    /// view's handler and stops rewriting its total label.
	    /// </summary>
	    public void Dispose()
	    {
		    amountCounter.ValueChanged -= AmountChange;
	    }
    }
}
