/*
 * Shows a barcode-scanning page: a ZXing camera view fills the page, an overlay above it shows
 * prompt text and a torch button, and scanning starts when the page is built. Each decoded result
 * is handled on the main thread. Handling first disables this page and the edit form passed to the
 * constructor. An empty result shows a retry message that re-enables both pages, while text is
 * written into the edit form's code field after the back-button handler runs.
 */
using System;
using Core;
using static Core.Events;
using Logic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using IxleTia.Views;
using ZXing.Net.Mobile.Forms;
using ZXing;

namespace IxleTia.Forms.POSTerminal
{
	public class NomenclatureScanForm : BaseContentPage
	{
        private NomenclatureEditForm PageForm;

        public ZXingScannerView zxing;
        public ZXingDefaultOverlay overlay;

		public NomenclatureScanForm ( NomenclatureEditForm page )
		{
			PageForm = page;
			SetView ();
		}

		public void SetView ()
		{
			SetHeaderBackButton ( true );
			zxing = new ZXingScannerView
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand
			};

			// OnScan wraps its work in a main-thread call before it touches any view or form
			// state.
			zxing.OnScanResult += OnScan;
			
			overlay = new ZXingDefaultOverlay
			{
				TopText = "Тримайте телефон над кодом товару",
				BottomText = "Сканування відбудеться автоматично",
				ShowFlashButton = true
			};
			overlay.BindingContext = overlay;
			overlay.FlashButtonClicked += FlashClick;
			
			Grid grid = new Grid
			{
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand,
			};
			
			grid.Children.Add ( zxing );
			// Added after the scanner, so the overlay is drawn on top of the camera view in the
			// same grid cell.
			grid.Children.Add ( overlay );
			
			PageTitle = "Скануйте штрих код товару";
			PageContent = new StackLayout
			{
				VerticalOptions = LayoutOptions.FillAndExpand,
				Padding = new Thickness ( 0 ),
				Children = {
					grid
				}
			};
		
			zxing.IsScanning = true;
		}
		
		// Фонарик выключить и включить
		private void FlashClick ( Button sender, EventArgs e )
		{			
			zxing.IsTorchOn = !zxing.IsTorchOn;
		}
		
		// Получили результат сканирования
		private void OnScan ( Result result )
		{
			Device.BeginInvokeOnMainThread ( () =>
			{
				// Results that arrive while an earlier one is being handled are dropped here.
				if ( IsDissabledForm )
					return;
					
				// Stops decoding so no more results are raised while this one is processed.
				zxing.IsAnalyzing = false;
				PageForm.IsDissabledForm = true;
				IsDissabledForm = true;
				
				string scanResult = result.Text;
								
				if ( string.IsNullOrEmpty ( scanResult ) )
				{					
					Device.BeginInvokeOnMainThread ( () =>
					{
						PageForm.HideMask();
						// Closing the message turns analysis back on and re-enables both pages, so
						// another scan can be tried.
						PageForm.ShowMessage ( "Увага!", "Неможливо розпізнати штрих код, спробуйте ще.", ( resultDialog2, value2 ) =>
						{
							zxing.IsAnalyzing = true;
							PageForm.IsDissabledForm = false;
							IsDissabledForm = false;
						} );
					} );
				}
				else
				{
					// The back-button handler runs first, and then the decoded text is handed to
					// the edit form.
					OnBackButtonPressed ();					
					PageForm.codeField.Text = scanResult;				
				}
			} );
		}
		
		protected override bool OnBackButtonPressed ()
		{
			return base.OnBackButtonPressed ();
		}
		
		// Отписываемся от событий
		public void Dispose()
		{
			zxing.OnScanResult -= OnScan;
			overlay.FlashButtonClicked -= FlashClick;
		}
	}
}
