/*
 * Builds a read-only page that shows a Z-report as HTML. It loads an embedded HTML template and
 * fills its placeholders from the ZFORM passed to the constructor. It also fills one placeholder
 * with a block of two-column table rows assembled section by section from the report's payment,
 * tax and body data. The constructor must store the ZFORM before SetView runs, because SetView
 * reads it throughout. SetView then puts the finished WebView inside a StackLayout as the page
 * content.
 */
using Logic;
using Logic.POSTerminal;
using System;
using System.Text;
using Xamarin.Forms;

namespace IxleTia.Forms
{
    using Views;
    using Language.POSTerminal;
    using Language;
    using Xamarin.Forms.Xaml;
    using Core;

    /// <summary>
    /// Page that renders one ZFORM. The ZFORM is fixed at construction, and the whole view is built
    /// once, from the constructor.
    /// </summary>
    public class ZReportForm : Views.BaseContentPage
    {
        /// <summary>
        /// Report shown by the page. SetView reads it but never replaces it. SetView dereferences
        /// ZFORMHEAD, ZFORMPAY, ZFORMSUMREAL, ZFORMSUMRETUNRN and ZFORMBODY without checks, so each
        /// of these must be non-null whenever the template resource loads.
        /// </summary>
        Logic.POSTerminal.ZFORM _ZForm;

        /// <summary>
        /// Assigns the report first and then builds the view, since SetView reads _ZForm
        /// immediately.
        /// </summary>
        public ZReportForm(Logic.POSTerminal.ZFORM zform)
        {
            _ZForm = zform;

            SetView();
        }

        /// <summary>
        /// Each call creates a new WebView and replaces PageContent, so calling it again rebuilds
        /// the page from the current _ZForm. Template filling happens only when the embedded
        /// resource is found. Otherwise the WebView gets an HtmlWebViewSource with no Html set, and
        /// the page still gets its title and content.
        /// </summary>
        public void SetView()
        {
            SetHeaderBackButton(true);

            // Fill-and-expand on both axes lets the HTML view take all the space the StackLayout
            // gives it.
            var _HtmlView = new Xamarin.Forms.WebView()
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            var source = new HtmlWebViewSource();
            // The template is read as raw bytes from embedded resources. A null result skips all
            // the filling below.
            var fileBytes = IxleTia.Images.Resources.GetBytes("IxleTia.Images.Info.ZReportNew.html");
            if (fileBytes != null)
            {
                // The whole byte array is decoded as UTF-8, so the template must be stored in that
                // encoding for the Ukrainian labels to render correctly.
                string text = Encoding.UTF8.GetString(fileBytes, 0, fileBytes.Length);
                // The platform service turns the ORDERTAXNUM string into image bytes at 300 by
                // 300. Those bytes are Base64-encoded so they can be inlined without a separate
                // file.
                var _base64qr = Convert.ToBase64String(DependencyService.Get<IPlatformInfo>().ConvertImageStream(_ZForm.ZFORMHEAD.ORDERTAXNUM, 300, 300, true));
                // The bytes are wrapped as a data URI so the WebView can show them without any
                // file or network access.
                var imageSourceqr = string.Format("data:image/jpg;base64,{0}", _base64qr);

                // The 300-pixel image is displayed at 200 by 200 and centred. If the template has
                // no QR marker, this Replace changes nothing and the image is silently dropped.
                text = text.Replace("<!--#QR#-->", "<p align=\"CENTER\" style=\"margin-bottom: 0\"><img width=\"200\" height=\"200\" src=\""+ imageSourceqr + "\"/></p>");
                // The creation time is rendered as two-digit day and month, a four-digit year, and
                // a 24-hour time with seconds. #DATETIMEZVIT# later receives the same value in the
                // same format.
                text = text.Replace("#TIME#", _ZForm.ZFORMHEAD.dtCreate.ToString("dd.MM.yyyy HH:mm:ss"));
                text = text.Replace("#NAMEFOP#", _ZForm.ZFORMHEAD.POINTNAME);
                text = text.Replace("#NAMESHOP#", _ZForm.ZFORMHEAD.ORGNAME);
                text = text.Replace("#ADDRESS#", _ZForm.ZFORMHEAD.POINTADDR);
                // A fixed label is prepended to TIN, so the template placeholder should hold only
                // the marker and not its own caption.
                text = text.Replace("#IPN#", "ЄДРПОУ/ДРФО: " + _ZForm.ZFORMHEAD.TIN);
                // Menu.FiscalNumber and ORDERTAXNUM are concatenated with no separator. Any
                // spacing has to come from the localized string.
                text = text.Replace("<!--#FN#-->", "<p align='CENTER' style='margin-bottom: 0cm'>" + Menu.FiscalNumber + _ZForm.ZFORMHEAD.ORDERTAXNUM + "</p>");

                // Accumulates table rows only. It starts and ends with a grey divider row, and it
                // is spliced into the template at the ZVIT marker, so the template must wrap that
                // marker in a table.
                var _textZ = "";
                _textZ += "<TR VALIGN=TOP><TD colspan=2><div style='border-top: 1px solid #ccc;'></div></TD></TR>";
                
                // The sales-by-payment section, including its heading, total and closing divider,
                // appears only when the array is non-empty and its first element's _SUMPAYREAL is
                // positive. If the first element is zero, the section is omitted even when later
                // elements are not.
                if (_ZForm.ZFORMPAY.ZFORMREALIZ != null && _ZForm.ZFORMPAY.ZFORMREALIZ.Length != 0 && _ZForm.ZFORMPAY.ZFORMREALIZ[0]._SUMPAYREAL > 0)
                {
                    _textZ += "<tr><td colspan=\"2\"><P ALIGN=center>Сума продажу за сплатами</P></td></tr>";
                    // Each payment entry becomes one row, with the FORMPAYREAL label in the 70%
                    // cell and SUMPAYREAL in the 30% cell. These are the members printed, unlike
                    // the underscore member tested above.
                    foreach (var item in _ZForm.ZFORMPAY.ZFORMREALIZ)
                    {
                        _textZ += "<TR VALIGN=TOP>\n" +
                                "                            <TD WIDTH=70% STYLE=\"border: none; padding: 0cm\">\n" +
                                "                                <P LANG = \"uk-UA\" ALIGN = LEFT >" + item.FORMPAYREAL;
                        _textZ += "</P>\n" +
                                "                            </TD>\n" +
                                "                            <TD WIDTH=30% STYLE=\"border: none; padding: 0cm\">\n" +
                                "                                <P LANG=\"uk-UA\" ALIGN=RIGHT>" + item.SUMPAYREAL + "</P> </TD></TR>";
                    }
                    // Section total row, printing SUMREAL in bold.
                    _textZ += "<TR VALIGN=TOP>\n" +
                                "                            <TD WIDTH=70% STYLE=\"border: none; padding: 0cm\">\n" +
                                "                                <P LANG = \"uk-UA\" ALIGN = LEFT ><B>Сума</B></P>\n" +
                                "                            </TD>\n" +
                                "                            <TD WIDTH=30% STYLE=\"border: none; padding: 0cm\">\n" +
                                "                                <P LANG=\"uk-UA\" ALIGN=RIGHT><b>" + _ZForm.ZFORMPAY.SUMREAL + "</b></P></TD></TR>";
                    _textZ += "<TR VALIGN=TOP><TD colspan=2><div style='border-top: 1px solid #ccc;'></div></TD></TR>";
                }
                
                // Unlike the sales heading, the returns-by-payment heading is always added. Its
                // total row and divider after the block are also unconditional, so a report with
                // no returns still shows this section with only its total.
                _textZ += "<tr><td colspan=\"2\"><P ALIGN=center>Сума повернення за сплатами</P></td></tr>";

                // Entry rows for returns follow the same gate as sales: non-null, non-empty, and a
                // positive _SUMPAYRET on the first element.
                if (_ZForm.ZFORMPAY.ZFORMRETURN!=null && _ZForm.ZFORMPAY.ZFORMRETURN.Length != 0 && _ZForm.ZFORMPAY.ZFORMRETURN[0]._SUMPAYRET > 0)
                {
                    foreach (var item in _ZForm.ZFORMPAY.ZFORMRETURN)
                    {
                        _textZ += "<TR VALIGN=TOP>\n" +
                                "                            <TD WIDTH=70% STYLE=\"border: none; padding: 0cm\">\n" +
                                "                                <P LANG = \"uk-UA\" ALIGN = LEFT >" + item.FORMPAYRET;
                        _textZ += "</P>\n" +
                                "                            </TD>\n" +
                                "                            <TD WIDTH=30% STYLE=\"border: none; padding: 0cm\">\n" +
                                "                                <P LANG=\"uk-UA\" ALIGN=RIGHT>" + item.SUMPAYRET + "</P> </TD></TR>";
                    }
                }
                 // Printed whether or not any return rows were added.
                 _textZ += "<TR VALIGN=TOP>\n" +
                            "                            <TD WIDTH=70% STYLE=\"border: none; padding: 0cm\">\n" +
                            "                                <P LANG = \"uk-UA\" ALIGN = LEFT ><B>Сума</B></P>\n" +
                            "                            </TD>\n" +
                            "                            <TD WIDTH=30% STYLE=\"border: none; padding: 0cm\">\n" +
                            "                                <P LANG=\"uk-UA\" ALIGN=RIGHT><b>" + _ZForm.ZFORMPAY.SUMRET + "</b></P> </TD></TR>";
                _textZ += "<TR VALIGN=TOP><TD colspan=2><div style='border-top: 1px solid #ccc;'></div></TD></TR>";

                // The sales-by-tax heading, total, divider and the two sub-blocks below appear
                // even when every amount is zero. Only the sub-blocks and the fee and VAT rows are
                // gated.
                _textZ += "<tr><td colspan=\"2\"><P ALIGN=center>Сума продажу за податками</P></td></tr>";

                // Turnover rows need a non-empty ZFORMTURNOVER and a positive _TOTALSUMREAL. Names
                // get three non-breaking spaces of indent so they sit under the sub-heading.
                if (_ZForm.ZFORMSUMREAL.ZFORMTURNOVER!=null && _ZForm.ZFORMSUMREAL.ZFORMTURNOVER.Length != 0 && _ZForm.ZFORMSUMREAL._TOTALSUMREAL > 0)
                {
                    _textZ += "<tr><td colspan=\"2\"><P>Обіг</P></td></tr>";
                    foreach (var item in _ZForm.ZFORMSUMREAL.ZFORMTURNOVER)
                    {
                        _textZ += "<TR VALIGN=TOP>\n" +
                                "                            <TD WIDTH=70% STYLE=\"border: none; padding: 0cm\">\n" +
                                "                                <P LANG = \"uk-UA\" ALIGN = LEFT >&nbsp;&nbsp;&nbsp;" + item.TURNOVERNAME;
                        _textZ += "</P>\n" +
                                "                            </TD>\n" +
                                "                            <TD WIDTH=30% STYLE=\"border: none; padding: 0cm\">\n" +
                                "                                <P LANG=\"uk-UA\" ALIGN=RIGHT>" + item.TURNOVERTOTAL + "</P> </TD></TR>";
                    }
                }
                // Tax rows are gated on _TAXSUMREAL, the same value that gates the VAT line below,
                // so the two appear or disappear together when the array is non-empty.
                if (_ZForm.ZFORMSUMREAL.ZFORMTAX!=null && _ZForm.ZFORMSUMREAL.ZFORMTAX.Length != 0 && _ZForm.ZFORMSUMREAL._TAXSUMREAL > 0)
                {
                    _textZ += "<tr><td colspan=\"2\"><P>Податок</P></td></tr>";
                    foreach (var item in _ZForm.ZFORMSUMREAL.ZFORMTAX)
                    {
                        _textZ += "<TR VALIGN=TOP>\n" +
                                "                            <TD WIDTH=70% STYLE=\"border: none; padding: 0cm\">\n" +
                                "                                <P LANG = \"uk-UA\" ALIGN = LEFT >&nbsp;&nbsp;&nbsp;" + item.TAXNAME;
                        _textZ += "</P>\n" +
                                "                            </TD>\n" +
                                "                            <TD WIDTH=30% STYLE=\"border: none; padding: 0cm\">\n" +
                                "                                <P LANG=\"uk-UA\" ALIGN=RIGHT>" + item.TAXTOTAL + "</P> </TD></TR>";
                    }
                }
                // Bold total for the tax section, taken from TOTALSUMREAL.
                _textZ += "<TR VALIGN=TOP>\n" +
                            "                            <TD WIDTH=70% STYLE=\"border: none; padding: 0cm\">\n" +
                            "                                <P LANG=\"uk-UA\" ALIGN=LEFT ><B>Сума</B></P>\n" +
                            "                            </TD>\n" +
                            "                            <TD WIDTH=30% STYLE=\"border: none; padding: 0cm\">\n" +
                            "                                <P LANG=\"uk-UA\" ALIGN=RIGHT><b>" + _ZForm.ZFORMSUMREAL.TOTALSUMREAL + "</b></P></TD></TR>";
                // The fee row is added only for a positive _FEESUMREAL. A zero or negative value
                // hides it.
                if (_ZForm.ZFORMSUMREAL._FEESUMREAL > 0)
                {
                    _textZ += "<TR VALIGN=TOP>\n" +
                                "                            <TD WIDTH=70% STYLE=\"border: none; padding: 0cm\">\n" +
                                "                                <P ALIGN=LEFT >&nbsp;&nbsp;&nbsp;Збір</P>\n" +
                                "                            </TD>\n" +
                                "                            <TD WIDTH=30% STYLE=\"border: none; padding: 0cm\">\n" +
                                "                                <P LANG=\"uk-UA\" ALIGN=RIGHT>" + _ZForm.ZFORMSUMREAL.FEESUMREAL + "</P></TD></TR>";
                }
                // The VAT row is shown only for a positive _TAXSUMREAL.
                if (_ZForm.ZFORMSUMREAL._TAXSUMREAL > 0)
                {
                    _textZ += "<TR VALIGN=TOP>\n" +
                            "                            <TD WIDTH=70% STYLE=\"border: none; padding: 0cm\">\n" +
                            "                                <P LANG = \"uk-UA\" ALIGN = LEFT >&nbsp;&nbsp;&nbsp;ПДВ</P>\n" +
                            "                            </TD>\n" +
                            "                            <TD WIDTH=30% STYLE=\"border: none; padding: 0cm\">\n" +
                            "                                <P LANG=\"uk-UA\" ALIGN=RIGHT>" + _ZForm.ZFORMSUMREAL.TAXSUMREAL + "</P></TD></TR>";
                }
                _textZ += "<TR VALIGN=TOP><TD colspan=2><div style='border-top: 1px solid #ccc;'></div></TD></TR>";

                // Mirrors the sales-by-tax section using the return members of ZFORMSUMRETUNRN.
                // Its heading, total and divider are unconditional here as well.
                _textZ += "<tr><td colspan=\"2\"><P ALIGN=center>Сума повернення за податками</P></td></tr>";

                // Return turnover rows need a non-empty ZFORMTURNOVERRET and a positive
                // _TOTALSUMRET.
                if (_ZForm.ZFORMSUMRETUNRN.ZFORMTURNOVERRET!=null && _ZForm.ZFORMSUMRETUNRN.ZFORMTURNOVERRET.Length != 0 && _ZForm.ZFORMSUMRETUNRN._TOTALSUMRET > 0)
                {
                    _textZ += "<tr><td colspan=\"2\"><P>Обіг</P></td></tr>";
                    foreach (var item in _ZForm.ZFORMSUMRETUNRN.ZFORMTURNOVERRET)
                    {
                        _textZ += "<TR VALIGN=TOP>\n" +
                                "                            <TD WIDTH=70% STYLE=\"border: none; padding: 0cm\">\n" +
                                "                                <P LANG = \"uk-UA\" ALIGN = LEFT >&nbsp;&nbsp;&nbsp;" + item.TURNOVERNAMERET;
                        _textZ += "</P>\n" +
                                "                            </TD>\n" +
                                "                            <TD WIDTH=30% STYLE=\"border: none; padding: 0cm\">\n" +
                                "                                <P LANG=\"uk-UA\" ALIGN=RIGHT>" + item.TURNOVERTOTALRET + "</P> </TD></TR>";
                    }
                }
                // Return tax rows are gated on _TAXSUMRET, which also controls the return VAT line
                // below.
                if (_ZForm.ZFORMSUMRETUNRN.ZFORMTAXRET != null && _ZForm.ZFORMSUMRETUNRN.ZFORMTAXRET.Length != 0 && _ZForm.ZFORMSUMRETUNRN._TAXSUMRET > 0)
                {
                    _textZ += "<tr><td colspan=\"2\"><P>Податок</P></td></tr>";
                    foreach (var item in _ZForm.ZFORMSUMRETUNRN.ZFORMTAXRET)
                    {
                        _textZ += "<TR VALIGN=TOP>\n" +
                                "                            <TD WIDTH=70% STYLE=\"border: none; padding: 0cm\">\n" +
                                "                                <P LANG = \"uk-UA\" ALIGN = LEFT >&nbsp;&nbsp;&nbsp;" + item.TAXNAMERET;
                        _textZ += "</P>\n" +
                                "                            </TD>\n" +
                                "                            <TD WIDTH=30% STYLE=\"border: none; padding: 0cm\">\n" +
                                "                                <P LANG=\"uk-UA\" ALIGN=RIGHT>" + item.TAXTOTALRET + "</P> </TD></TR>";
                    }
                }
                // Bold total of returns by tax, from TOTALSUMRET.
                _textZ += "<TR VALIGN=TOP>\n" +
                            "                            <TD WIDTH=70% STYLE=\"border: none; padding: 0cm\">\n" +
                            "                                <P LANG=\"uk-UA\" ALIGN=LEFT ><B>Сума</B></P>\n" +
                            "                            </TD>\n" +
                            "                            <TD WIDTH=30% STYLE=\"border: none; padding: 0cm\">\n" +
                            "                                <P LANG=\"uk-UA\" ALIGN=RIGHT><b>" + _ZForm.ZFORMSUMRETUNRN.TOTALSUMRET + "</b></P></TD></TR>";
                // The return fee row appears only when _FEESUMRET is positive.
                if (_ZForm.ZFORMSUMRETUNRN._FEESUMRET > 0)
                {
                    _textZ += "<TR VALIGN=TOP>\n" +
                                "                            <TD WIDTH=70% STYLE=\"border: none; padding: 0cm\">\n" +
                                "                                <P ALIGN=LEFT >&nbsp;&nbsp;&nbsp;Збір</P>\n" +
                                "                            </TD>\n" +
                                "                            <TD WIDTH=30% STYLE=\"border: none; padding: 0cm\">\n" +
                                "                                <P LANG=\"uk-UA\" ALIGN=RIGHT>" + _ZForm.ZFORMSUMRETUNRN.FEESUMRET + "</P></TD></TR>";
                }
                // The return VAT row appears only when _TAXSUMRET is positive.
                if (_ZForm.ZFORMSUMRETUNRN._TAXSUMRET > 0)
                {
                    _textZ += "<TR VALIGN=TOP>\n" +
                            "                            <TD WIDTH=70% STYLE=\"border: none; padding: 0cm\">\n" +
                            "                                <P LANG = \"uk-UA\" ALIGN = LEFT >&nbsp;&nbsp;&nbsp;ПДВ</P>\n" +
                            "                            </TD>\n" +
                            "                            <TD WIDTH=30% STYLE=\"border: none; padding: 0cm\">\n" +
                            "                                <P LANG=\"uk-UA\" ALIGN=RIGHT>" + _ZForm.ZFORMSUMRETUNRN.TAXSUMRET + "</P></TD></TR>";
                }
                _textZ += "<TR VALIGN=TOP><TD colspan=2><div style='border-top: 1px solid #ccc;'></div></TD></TR>";

                // The ZFORMBODY rows from here to the last divider are always emitted, with values
                // printed as they are, including zeros.
                _textZ += "<TR VALIGN=TOP>\n" +
                            "                            <TD WIDTH=70% STYLE=\"border: none; padding: 0cm\">\n" +
                            "                                <P LANG = \"uk-UA\" ALIGN = LEFT >Службове внесення</P>\n" +
                            "                            </TD>\n" +
                            "                            <TD WIDTH=30% STYLE=\"border: none; padding: 0cm\">\n" +
                            "                                <P LANG=\"uk-UA\" ALIGN=RIGHT>" + _ZForm.ZFORMBODY.SERVICEINPUT + "</P> </TD></TR>";
                // Service output amount, shown unconditionally, like the service input above.
                _textZ += "<TR VALIGN=TOP>\n" +
                            "                            <TD WIDTH=70% STYLE=\"border: none; padding: 0cm\">\n" +
                            "                                <P LANG = \"uk-UA\" ALIGN = LEFT >Службова видача</P>\n" +
                            "                            </TD>\n" +
                            "                            <TD WIDTH=30% STYLE=\"border: none; padding: 0cm\">\n" +
                            "                                <P LANG=\"uk-UA\" ALIGN=RIGHT>" + _ZForm.ZFORMBODY.SERVICEOUTPUT + "</P> </TD></TR>";

                // Count of fiscal receipts from ORDERCOUNT.
                _textZ += "<TR VALIGN=TOP>\n" +
                            "                            <TD WIDTH=70% STYLE=\"border: none; padding: 0cm\">\n" +
                            "                                <P LANG = \"uk-UA\" ALIGN = LEFT >Кількість фіскальних чеків</P>\n" +
                            "                            </TD>\n" +
                            "                            <TD WIDTH=30% STYLE=\"border: none; padding: 0cm\">\n" +
                            "                                <P LANG=\"uk-UA\" ALIGN=RIGHT>" + _ZForm.ZFORMBODY.ORDERCOUNT + "</P> </TD></TR>";

                // Count of expense receipts from ORDEREXPCOUNT.
                _textZ += "<TR VALIGN=TOP>\n" +
                            "                            <TD WIDTH=70% STYLE=\"border: none; padding: 0cm\">\n" +
                            "                                <P LANG = \"uk-UA\" ALIGN = LEFT >Кількість видаткових чеків</P>\n" +
                            "                            </TD>\n" +
                            "                            <TD WIDTH=30% STYLE=\"border: none; padding: 0cm\">\n" +
                            "                                <P LANG=\"uk-UA\" ALIGN=RIGHT>" + _ZForm.ZFORMBODY.ORDEREXPCOUNT + "</P> </TD></TR>";

                // Last receipt value from ORDERLAST, printed as it is.
                _textZ += "<TR VALIGN=TOP>\n" +
                            "                            <TD WIDTH=70% STYLE=\"border: none; padding: 0cm\">\n" +
                            "                                <P LANG = \"uk-UA\" ALIGN = LEFT >Останній чек</P>\n" +
                            "                            </TD>\n" +
                            "                            <TD WIDTH=30% STYLE=\"border: none; padding: 0cm\">\n" +
                            "                                <P LANG=\"uk-UA\" ALIGN=RIGHT>" + _ZForm.ZFORMBODY.ORDERLAST + "</P> </TD></TR>";
                // Closing divider that ends the assembled block.
                _textZ += "<TR VALIGN=TOP><TD colspan=2><div style='border-top: 1px solid #ccc;'></div></TD></TR>";

                // All generated rows are inserted in one Replace. If the marker is missing from
                // the template, the whole report body is discarded.
                text = text.Replace("<!--#ZVIT#-->", _textZ);

                // ORDERTAXNUM fills a third spot here, alongside the image input and the
                // fiscal-number line.
                text = text.Replace("#ORDERTAXNUM#", _ZForm.ZFORMHEAD.ORDERTAXNUM);
                text = text.Replace("#DATETIMEZVIT#", _ZForm.ZFORMHEAD.dtCreate.ToString("dd.MM.yyyy HH:mm:ss"));

                // Html is set only on this path, after every Replace has run.
                source.Html = text;
            }

            // Assigned even when the template was not found, leaving an empty view.
            _HtmlView.Source = source;

            // The title comes from the Menu localized strings, like the fiscal-number prefix.
            PageTitle = Menu.Z_report;

            // A StackLayout holds the single WebView. Its fill-and-expand options let the view
            // stretch.
            var cont = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            cont.Children.Add(_HtmlView);

            // Page content is replaced with the new layout. Any earlier view from a previous
            // SetView call is dropped.
            PageContent = cont;

            // Set last, after the title and content are in place.
            IsDissabledForm = false;
        }
    }
}
