// Stand-in for the Android host's renderer: a text screen. It shows the current page as text and
// acts on it as a finger would (tap, type, back key, answer an alert, hold a code to the camera),
// and raises what the renderer raises (Appearing/Disappearing, focus, alerts through MessagingCenter).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using ZXing.Net.Mobile.Forms;

namespace Droid
{
    /// <summary>
    /// Text() lists the current page: its title, visible labels and WebView text as plain lines;
    /// entries, buttons, tappable views and list rows numbered; the open alert last. Run(command)
    /// does one step on the main thread, waits until the app settles and returns the new Text():
    /// "N" taps item N, "N text" types text into entry N, "back" is the Back key, "yes"/"no"/"ok"
    /// answer the alert, "scan TEXT" holds a code to the camera.
    /// </summary>
    public class Screen : IDisposable
    {
        private readonly FormsPlatform platform;
        private readonly NavigationPage nav;
        private readonly List<AlertArguments> alerts = new List<AlertArguments>();
        private readonly HashSet<Entry> hooked = new HashSet<Entry>();
        private List<object> items;
        private List<string> itemTexts;
        private Entry focused;
        private string note;

        /// <summary>
        /// How long Run waits at most for the app to settle (the page's busy mask to go).
        /// </summary>
        private const int TimeoutMs = 60000;

        public Screen(Application app, FormsPlatform platform)
        {
            this.platform = platform;
            nav = (NavigationPage)app.MainPage;
            // Alerts only land in this list and wait for a yes, no or ok command, whereas
            // Android's platform answers the same message by showing an AlertDialog.
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, alert) =>
            {
                lock (alerts)
                    alerts.Add(alert);
            });
            nav.Pushed += OnPushed;
            nav.Popped += OnPopped;
            platform.RunOnMain(() =>
            {
                // Only the navigation page and the pages it shows are marked platform enabled
                // here, whereas on Android each element gets the flag when its renderer is set.
                nav.IsPlatformEnabled = true;
                nav.CurrentPage.IsPlatformEnabled = true;
                app.SendStart();
                nav.SendAppearing();
            });
            Settle();
        }

        public Page CurrentPage
        {
            get { return nav.CurrentPage; }
        }

        public AlertArguments Alert
        {
            get
            {
                // The oldest open alert is shown and answered first, whereas Android shows each
                // alert as its own dialog with the newest on top.
                lock (alerts)
                    return alerts.FirstOrDefault();
            }
        }

        public string Run(string command)
        {
            if (items == null)
                Text();
            platform.RunOnMain(() => Do(command.Trim()));
            Settle();
            return Text();
        }

        /// <summary>
        /// Runs the main thread's queue until the page has no busy mask and nothing more comes for a
        /// while, or an alert waits for an answer.
        /// </summary>
        public void Settle()
        {
            Stopwatch watch = Stopwatch.StartNew();
            int quiet = 0;
            while (watch.ElapsedMilliseconds < TimeoutMs)
            {
                if (platform.RunPending(10))
                    quiet = 0;
                else if (Alert != null)
                {
                    if (++quiet >= 5)
                        break;
                }
                else if ((CurrentPage as IxleTia.Views.BaseContentPage)?.IsLoadingMask == true)
                    quiet = 0;
                else if (++quiet >= 20)
                    break;
            }
        }

        public string Text()
        {
            items = new List<object>();
            itemTexts = new List<string>();
            StringBuilder sb = new StringBuilder();
            Page page = CurrentPage;
            IxleTia.Views.BaseContentPage basePage = page as IxleTia.Views.BaseContentPage;
            sb.AppendLine("== " + (basePage != null ? basePage.PageTitle : page.Title) + " ==");
            if (page is ContentPage content && content.Content != null)
                Walk(content.Content, sb);
            if (basePage != null && basePage.IsLoadingMask)
                sb.AppendLine("[busy]");
            AlertArguments alert = Alert;
            if (alert != null)
            {
                sb.AppendLine("[alert] " + alert.Title);
                AppendLines(sb, alert.Message);
                sb.AppendLine("    " + (alert.Accept != null ? "yes: " + alert.Accept + "  " : "") + (alert.Cancel != null ? "no: " + alert.Cancel : ""));
            }
            if (note != null)
                sb.AppendLine("> " + note);
            note = null;
            return sb.ToString();
        }

        /// <summary>
        /// The number of the first item of the last Text() whose line holds text; 0 if none does.
        /// </summary>
        public int Number(string text)
        {
            if (items == null)
                Text();
            return itemTexts.FindIndex(line => line.Contains(text)) + 1;
        }

        private void Do(string command)
        {
            string[] parts = command.Split(new[] { ' ' }, 2);
            string word = parts[0].ToLowerInvariant();
            AlertArguments alert = Alert;
            if (alert != null)
            {
                if (word == "yes" && alert.Accept != null)
                    Answer(alert, true);
                else if ((word == "no" || word == "back") && alert.Cancel != null)
                    Answer(alert, false);
                else if (word == "ok" && (string.Equals(alert.Accept, "OK", StringComparison.OrdinalIgnoreCase) || alert.Cancel == null))
                    Answer(alert, true);
                else if (word == "ok" && (string.Equals(alert.Cancel, "OK", StringComparison.OrdinalIgnoreCase) || alert.Accept == null))
                    Answer(alert, false);
                else
                    note = "answer the alert: yes, no or ok";
                return;
            }

            int n;
            if (word == "yes" || word == "no" || word == "ok")
                note = "no alert is open";
            else if (word == "back")
                nav.SendBackButtonPressed();
            else if (word == "scan")
            {
                ZXingScannerView scanner = Find<ZXingScannerView>(CurrentPage);
                if (scanner == null || !scanner.SimulateScan(parts.Length > 1 ? parts[1] : ""))
                    note = "no camera is scanning on this page";
            }
            else if (int.TryParse(word, out n) && n >= 1 && n <= items.Count)
                Touch(items[n - 1], parts.Length > 1 ? parts[1] : null);
            else
                note = "unknown command: " + command;
        }

        private void Answer(AlertArguments alert, bool result)
        {
            lock (alerts)
                alerts.Remove(alert);
            alert.SetResult(result);
        }

        private void Touch(object item, string text)
        {
            // Taps fire every TapGestureRecognizer of the view, whatever its NumberOfTapsRequired
            // and even when the view is input transparent; Android fires only recognizers whose
            // tap count was made, and only on views that take touches.
            if (item is Entry entry)
            {
                // A disabled entry still takes the focus and the text here, which Android does not
                // allow.
                Focus(entry);
                // The whole text arrives as one assignment that replaces the old one, so
                // TextChanged fires once, whereas typing on Android changes the text and raises
                // the event edit by edit.
                if (text != null)
                    entry.Text = text;
            }
            else if (text != null)
                note = "not an entry";
            else if (item is Button button)
            {
                if (button.IsEnabled)
                    ((IButtonController)button).SendClicked();
                else
                    note = "the button is disabled";
            }
            else if (item is Row row)
                row.List.NotifyRowTapped(row.Index, row.Cell);
            else if (item is View view)
                foreach (TapGestureRecognizer tap in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                    tap.SendTapped(view);
        }

        private void Walk(Element element, StringBuilder sb)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                return;
            if (element is Entry entry)
            {
                Hook(entry);
                string text = string.IsNullOrEmpty(entry.Text) ? "(" + entry.Placeholder + ")" : entry.IsPassword ? new string('*', entry.Text.Length) : entry.Text;
                Add(sb, entry, (entry == focused ? "[entry*] " : "[entry] ") + text + (entry.IsEnabled ? "" : " (disabled)"));
            }
            else if (element is Button button)
                Add(sb, button, "[button] " + button.Text + (button.IsEnabled ? "" : " (disabled)"));
            else if (element is View tappable && tappable.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
                Add(sb, tappable, "[tap] " + Describe(tappable));
            else if (element is Label label)
                AppendLines(sb, label.Text ?? label.FormattedText?.ToString());
            else if (element is ListView list)
            {
                int index = 0;
                // Every row is listed here, not only those that fit on the screen as on Android,
                // where the others need a scroll first.
                foreach (Cell cell in list.TemplatedItems)
                    Add(sb, new Row { List = list, Index = index++, Cell = cell }, "[row] " + (cell is ViewCell viewCell ? Describe(viewCell.View) : cell is TextCell textCell ? textCell.Text + " " + textCell.Detail : ""));
            }
            else if (element is WebView web)
            {
                if (web.Source is HtmlWebViewSource html)
                    AppendLines(sb, HtmlText(html.Html));
                else if (web.Source is UrlWebViewSource url)
                    AppendLines(sb, url.Url);
            }
            else if (element is ZXingScannerView scanner)
            {
                if (scanner.IsScanning)
                    sb.AppendLine("    [camera: scan TEXT]");
            }
            else
                foreach (Element child in ((IElementController)element).LogicalChildren)
                    Walk(child, sb);
        }

        private void Add(StringBuilder sb, object item, string text)
        {
            items.Add(item);
            itemTexts.Add(text.Replace(Environment.NewLine, " ").Replace("\n", " "));
            sb.AppendLine(string.Format("{0,3}. {1}", items.Count, itemTexts[itemTexts.Count - 1]));
        }

        private static void AppendLines(StringBuilder sb, string text)
        {
            if (string.IsNullOrEmpty(text))
                return;
            foreach (string line in text.Replace("\r\n", "\n").Split('\n'))
                if (line.Trim().Length > 0)
                    sb.AppendLine("     " + line.Trim());
        }

        /// <summary>
        /// The texts of the visible labels inside, or, without any, the names of its images.
        /// </summary>
        private static string Describe(Element element)
        {
            List<string> texts = new List<string>();
            List<string> images = new List<string>();
            Collect(element, texts, images);
            return string.Join(" · ", texts.Count > 0 ? texts : images);
        }

        private static void Collect(Element element, List<string> texts, List<string> images)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                return;
            if (element is Label label && !string.IsNullOrEmpty(label.Text))
                texts.Add(label.Text.Replace(Environment.NewLine, " ").Replace("\n", " "));
            else if (element is Image image && image.Source != null)
                images.Add(ImageName(image.Source));
            foreach (Element child in ((IElementController)element).LogicalChildren)
                Collect(child, texts, images);
        }

        /// <summary>
        /// The pages' images are embedded resources (ImageSource.FromResource), whose name stays only
        /// in the stream's closure; "IxleTia.Images.POSTerminal.journal.png" shows as
        /// "POSTerminal.journal.png".
        /// </summary>
        private static string ImageName(ImageSource source)
        {
            string name = source is FileImageSource file ? file.File : source is StreamImageSource stream ? ClosureString(stream.Stream, 0) : null;
            if (name == null)
                return "image";
            int at = name.LastIndexOf("Images.", StringComparison.Ordinal);
            return at >= 0 ? name.Substring(at + 7) : name;
        }

        private static string ClosureString(object value, int depth)
        {
            if (value is string text)
                return text;
            Delegate d = value as Delegate;
            if (d == null || d.Target == null || depth > 3)
                return null;
            foreach (FieldInfo field in d.Target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                string found = ClosureString(field.GetValue(d.Target), depth + 1);
                if (found != null)
                    return found;
            }
            return null;
        }

        private static string HtmlText(string html)
        {
            if (html == null)
                return null;
            // No script runs here, unlike in Android's WebView; the page shows only the text that
            // is left once the tags are stripped.
            html = Regex.Replace(html, @"<(script|style)\b.*?</\1>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            html = Regex.Replace(html, @"<br\s*/?>|</(p|div|tr|li|table|h\d)>", "\n", RegexOptions.IgnoreCase);
            html = Regex.Replace(html, @"<!--.*?-->|<[^>]*>", " ", RegexOptions.Singleline);
            html = WebUtility.HtmlDecode(html);
            return string.Join("\n", html.Split('\n').Select(line => Regex.Replace(line, @"\s+", " ").Trim()));
        }

        public static T Find<T>(Element element) where T : Element
        {
            if (element is VisualElement visual && !visual.IsVisible)
                return null;
            if (element is T found)
                return found;
            IEnumerable<Element> children = element is ContentPage page ? new Element[] { page.Content } : ((IElementController)element).LogicalChildren;
            foreach (Element child in children.Where(c => c != null))
            {
                T inner = Find<T>(child);
                if (inner != null)
                    return inner;
            }
            return null;
        }

        /// <summary>
        /// The renderer's part of Focus()/Unfocus(): it moves the focus and reports it back.
        /// </summary>
        private void Hook(Entry entry)
        {
            if (!hooked.Add(entry))
                return;
            entry.FocusChangeRequested += (sender, e) =>
            {
                if (e.Focus)
                    Focus(entry);
                else if (focused == entry)
                    Unfocus();
                // Every focus request succeeds here, whereas on Android a request to focus reports
                // whether the native view took it.
                e.Result = true;
            };
        }

        private void Focus(Entry entry)
        {
            if (focused == entry)
                return;
            Unfocus();
            focused = entry;
            ((IElementController)entry).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
        }

        private void Unfocus()
        {
            Entry entry = focused;
            focused = null;
            if (entry != null)
                ((IElementController)entry).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
        }

        private void OnPushed(object sender, NavigationEventArgs e)
        {
            Unfocus();
            IReadOnlyList<Page> stack = nav.Navigation.NavigationStack;
            if (stack.Count > 1)
                stack[stack.Count - 2].SendDisappearing();
            e.Page.IsPlatformEnabled = true;
            e.Page.SendAppearing();
        }

        private void OnPopped(object sender, NavigationEventArgs e)
        {
            Unfocus();
            e.Page.SendDisappearing();
            nav.CurrentPage.SendAppearing();
        }

        public void Dispose()
        {
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            nav.Pushed -= OnPushed;
            nav.Popped -= OnPopped;
        }

        private class Row
        {
            public ListView List;
            public int Index;
            public Cell Cell;
        }
    }
}
