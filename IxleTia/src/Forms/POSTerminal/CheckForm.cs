/*
 * Shows a finished CHECK, passed to the constructor, as HTML in a WebView that fills the page.
 */
using Logic;
using Logic.POSTerminal;


using Core;
using IxleTia.Helpers;
using IxleTia.Views;
using Xamarin.Forms;

namespace IxleTia.Forms.POSTerminal
{
	/// <summary>
	/// Форма {Показать Чек}
	/// </summary>
	public class CheckForm : BaseContentPage
	{
		CHECK Check;
		public CheckForm(CHECK check)
		{
			Check = check;
			SetView();
		}

		public void SetView()
		{
			SetHeaderBackButton(true);

			// The HTML source is built by MyHelpers from this page and the stored check.
			var htmlLabel = new WebView
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Source = MyHelpers.GetHtmlWebViewSourceCheck(this, Check)
			};

			PageTitle = Language.POSTerminal.Menu.Check;
			PageContent = new StackLayout()
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Children =
				{
						htmlLabel
				}
			};

			IsDissabledForm = false;
		}
	}
}
