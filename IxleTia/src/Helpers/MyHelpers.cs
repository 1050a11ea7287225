/*
 * Builds reusable Xamarin.Forms pieces. GetViewCell wraps a given row layout in a fixed-height
 * white ViewCell, with a thin divider from GetLine beneath it. GetHtmlWebViewSourceCheck loads an
 * embedded HTML template through Resources.GetBytes, inserts an image and the check's data, and
 * returns the result as a WebView source.
 */
namespace IxleTia.Helpers
{
    using System;
    using System.Text;
    using Core;
    using Logic.POSTerminal;
    using IxleTia.Images;
    using IxleTia.Views;
    using Xamarin.Forms;

    public static class MyHelpers
    {
        public static ViewCell GetViewCell(this StackLayout stackViewCell)
        {
            var viewCell = new ViewCell();
            viewCell.Height = 55;
            var vc = new StackLayout()
            {
                BackgroundColor = Color.White,
                Spacing = 3,
                Padding = new Thickness(10, 0),
                Orientation = StackOrientation.Vertical
            };
            vc.Children.Add(stackViewCell);
            vc.Children.Add(GetLine());
            viewCell.View = vc;
            return viewCell;
        }

        /// <summary>
        /// Black at alpha 30 of 255 draws as a faint grey separator, 1 unit high unless a larger
        /// heightBorder is passed.
        /// </summary>
        public static ContentView GetLine(int heightBorder = 1)
        {
            return new ContentView
            {
                BackgroundColor = Color.FromRgba(0, 0, 0, 30),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                HeightRequest = heightBorder
            };
        }

        public static HtmlWebViewSource GetHtmlWebViewSourceCheck(BaseContentPage page, CHECK check)
        {
            var retValue = new HtmlWebViewSource();
            var data = Images.Resources.GetBytes("IxleTia.Images.Info.Check2.html");
            // A missing template leaves Html unset, so the caller gets an empty source rather than
            // an exception.
            if (data != null)
            {
                int length = data.Length;
                var fs = System.Text.Encoding.UTF8.GetString(data, 0, length);
                if (check != null)
                {
                    // The platform service turns ORDERTAXNUM into image bytes at 300x300, which
                    // are base64-encoded into a data URI; the img tag then shows them at 200x200
                    // in place of the QR marker.
                    var img = Convert.ToBase64String(DependencyService.Get<IPlatformInfo>().ConvertImageStream(check.CHECKHEAD.ORDERTAXNUM, 300, 300, true));
                    string uri = string.Format("data:image/jpg;base64,{0}", img);
                    fs = fs.Replace("<!--#QR#-->", "<p align=\"CENTER\" style=\"margin-bottom: 0\"><img width=\"200\" height=\"200\" src=\"" + uri + "\"/></p>");
                    fs = POSTerminalService.GetHtmlCheck(check, fs);
                }
                else
                {
                    // With no check the page shows an error, but the template is still returned
                    // with its placeholders unfilled.
                    page.ShowMessage("Помилка!", "Чек порожній");
                }

                retValue.Html = fs;
            }
            return retValue;
        }
    }
}
