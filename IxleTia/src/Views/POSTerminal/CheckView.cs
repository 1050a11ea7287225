using Core;
using Logic.POSTerminal;
using IxleTia.Helpers;
using IxleTia.Forms;
using Xamarin.Forms;

namespace IxleTia.Views.POSTerminal
{
    /// <summary>
    /// Shows the current receipt as HTML in a WebView that fills the whole view.
    /// </summary>
    public class CheckView : ContentView
    {
        NewCheckForm PageForm;
        WebView browser;

        /// <summary>
        /// Представление текущего чека.
        /// </summary>
        /// <param name="page">Страница чека.</param>
        public CheckView(NewCheckForm page)
        {
            PageForm = page;
            HorizontalOptions = LayoutOptions.FillAndExpand;
            VerticalOptions = LayoutOptions.FillAndExpand;

            browser = new WebView { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
            Content = browser;
        }

        /// <summary>
        /// Представление заданного чека (для страницы, которая не является формой нового чека).
        /// </summary>
        public CheckView(BaseContentPage page, CHECK check) : this(page as NewCheckForm)
        {
            browser.Source = MyHelpers.GetHtmlWebViewSourceCheck(page, check);
        }
        /// <summary>
        /// Установить данные.
        /// </summary>
        public void SetDataView()
        {
            // The HTML is rebuilt from PageForm.Check on every call, so call this again after the
            // receipt changes.
            browser.Source = MyHelpers.GetHtmlWebViewSourceCheck(PageForm, PageForm.Check);
        }
    }
}
