/*
 * Builds a login screen that signs the user in with a digital-signature key and password. The
 * layout depends on Core.Crypto.KeysOnDisk: with zero keys only informational text is shown;
 * otherwise a password entry, a login button and a version label appear. On a click, crypto and
 * config setup run on a background thread, then LoadCertificatesByPassword and ProcessLogin pick
 * one signing-capable certificate into _SelectedKey, and BeginLogin checks it, authenticates,
 * loads available objects and checks, and hands over to PageForm. Every UI change from the
 * background chain goes through Device.BeginInvokeOnMainThread, and each failure hides PageForm's
 * mask and shows an alert.
 */
using System;
using System.Linq;

using Xamarin.Forms;
using System.Net;
using IxleTia.Forms;
using System.Collections.Generic;
using Core;
using Language.Desktop;
using System.Threading.Tasks;

namespace IxleTia.Views
{
    /// <summary>
    ///  кран для входа в систему
    /// </summary> 
    public class LoginView : ContentView
    {
        /// <summary>
        /// Created only in the branch where keys exist on disk; OnButtonClicked reads it, and that
        /// handler is attached only in the same branch.
        /// </summary>
        private Entry _passwordField;
        private Logic.POSTerminal.POSTerminalService _Env;

        /// <summary>
        /// Host form whose mask, IsDissabledForm flag, alerts and SetView this view drives
        /// throughout the login chain.
        /// </summary>
        private MainMenuForm PageForm;

        public LoginView(Logic.POSTerminal.POSTerminalService env, MainMenuForm page)
        {
            _Env = env;
            PageForm = page;
    
            // Placeholder only; both branches below replace it with a fully configured layout.
            var Info = new StackLayout();
            // With no keys on disk the screen has no button and no password entry, so no login can
            // start from this view.
            if (Core.Crypto.KeysOnDisk == 0)
            {
                Info = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Padding = new Thickness(40, 40, 40, 40),
                    Spacing = 16,
                    Children = {
                        new Label
                        {
                            Text = "Електронна каса" + Environment.NewLine + "Вход по ЭЦП",
                            FontSize =28,
                            HorizontalOptions = LayoutOptions.Center,
                            HorizontalTextAlignment = TextAlignment.Center,
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            TextColor=Color.FromRgba(0,82,155,200)
                        },
                        new ContentView { HeightRequest = 20 },
                         new Label
                        {
                            Text = "Шановний користувач!",
                             FontSize =20,
                            HorizontalOptions = LayoutOptions.Center,
                           HorizontalTextAlignment = TextAlignment.Center,
                            TextColor=Color.FromRgba(0,0,0,200)
                        },
                                 new Label
                        {
                            Text = "Для подальшої роботи необхідно додати Ваш електронний цифровий підпис.",
                             FontSize =14,
                            HorizontalOptions = LayoutOptions.Center,
                            HorizontalTextAlignment = TextAlignment.Start,
                               TextColor = Color.FromRgba(0,0,0,200)
                        },
                        new Label
                        {
                            Text = "За детальною інформацією звертайтесь за тел:"+Environment.NewLine+"+38 (000) 000-00-00 (цілодобово)",
                            FontSize =16,
                            HorizontalOptions = LayoutOptions.Center,
                           HorizontalTextAlignment = TextAlignment.Start,
                            TextColor=Color.FromRgba(0,0,0,200)
                        },
                    }  
                };
            }
            else
            {
                // Children here are title, spacer and button, so the button is at index 2 when its
                // Clicked handler is attached below, before the password block is inserted.
                Info = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(40, 40, 40, 40),
                    Spacing = 15,
                    Children = {
                        new Label
                        {
                            Text = "Електронна каса" + Environment.NewLine + "Вход по ЭЦП",
                            FontSize =28,
                            HorizontalOptions = LayoutOptions.Center,
                            HorizontalTextAlignment = TextAlignment.Center,
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            TextColor=Color.FromRgba(0,82,155,200)
                        },
                        new ContentView { HeightRequest = 20 },
                        new Button{
                            Text = "Увійти",
                            Font = Font.SystemFontOfSize(NamedSize.Large),
                            BorderWidth = 0,
                            HorizontalOptions = LayoutOptions.Center,
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            BackgroundColor = Color.FromRgba(229,0,81,255),
                            TextColor=Color.FromRgba(255,255,255,255),
                            MinimumWidthRequest = 80,
                            WidthRequest = 100
                        }
                    }
                };

                (Info.Children[2] as Button).Clicked += OnButtonClicked;

                // Text is set to an empty string so the IsNullOrEmpty checks in OnButtonClicked
                // see an empty value rather than relying on the control's default.
                _passwordField = new Entry { Placeholder = "Введіть пароль ЕЦП...", IsPassword = true, Text = "", HeightRequest = 40 };
                _passwordField.Text = "";
                var Note = new Label
                {
                    Text = "Увага! Пароль ЕЦП неможливо відновити." + Environment.NewLine + "Якщо Ви забули пароль, Вам необхідно" + Environment.NewLine + " знову отримати ЕЦП.",
                    FontSize = 14,
                    HorizontalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    TextColor = Color.FromRgba(0, 0, 0, 200)
                };
                var PasswordStackLayout = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Spacing = 10,
                    Children = {  _passwordField, Note }
                };
                // Version text takes the form "v.<version>.b.<build>"; for example version 1.2 and
                // build 34 give "v.1.2.b.34".
                string ver = "v." + DependencyService.Get<Core.IPlatformInfo>().GetVersion() + ".b." + DependencyService.Get<Core.IPlatformInfo>().GetBuild();
                var VersionLabel = new Label
                {
                    Text = ver,
                    FontSize =11,
                    HorizontalOptions = LayoutOptions.Center,
                   HorizontalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.EndAndExpand,
                };

                // Inserting at index 2 moves the button to index 3, giving the order title,
                // spacer, password block, button, version label.
                Info.Children.Insert(2, PasswordStackLayout);
                Info.Children.Add(VersionLabel);
            }
            // The scroll view keeps the whole stack reachable when it is taller than the screen.
            var layout = new ScrollView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = Info
            };
            this.VerticalOptions = LayoutOptions.FillAndExpand;
            this.Content = layout;
        }

        /// <summary>
        /// Clicks are ignored while IsDissabledForm is true, which BeginLogin sets for the duration
        /// of a login attempt.
        /// </summary>
        private void OnButtonClicked(object sender, EventArgs e)
        {
            if (!PageForm.IsDissabledForm)
            {
                PageForm.ShowMask();
                // First attempt: with no key chosen yet, the crypto layer is initialised and the
                // key search runs from its callback.
                if (!string.IsNullOrEmpty(_passwordField.Text) && _SelectedKey == null)
                {
                    // Task.Run keeps the crypto work off the UI thread; that is why the methods it
                    // reaches wrap every UI call in BeginInvokeOnMainThread.
                    Task.Run(() => {
                        Core.Crypto.init(new Core.Events.EmptyDelegate(() =>
                        {
                            LoadCertificatesByPassword();
                        }), false
                        );
                    });
                }
                else if (!string.IsNullOrEmpty(_passwordField.Text))
                {
                    // A key was already chosen by an earlier click, so the key search is skipped
                    // and only the config is reloaded before BeginLogin reuses _SelectedKey.
                    Task.Run(() => {
                        Core.Config.init(new Core.Events.EmptyDelegate(() =>
                        {
                            BeginLogin();
                        }));
                    });
                }
                else
                {
                    // Empty password: no background work starts, so the mask must be hidden here.
                    PageForm.HideMask();
                    PageForm.DisplayAlert("Увага!", "Введіть пароль секретного ключа", "OK");
                }
            }
        } 

        /// <summary>
        /// Runs on a background thread from the Crypto.init callback and ends either in an alert or
        /// in ProcessLogin.
        /// </summary>
        protected void LoadCertificatesByPassword()
        {

            // Only the count of matched keys is used; when KeysOnDisk is zero this condition is
            // false and execution continues.
            if (Core.Crypto.FindAllMatchedKeys(_passwordField.Text).Count == 0 && Core.Crypto.KeysOnDisk != 0)
            {
                Device.BeginInvokeOnMainThread(() => {
                    PageForm.HideMask();
                    PageForm.DisplayAlert("Помилка!", Language.Desktop.Authentication.WrongCertPass, "OK");
                });
                
                return; // Невозможно открыть ключ по заданному паролю. Введите другой пароль.
            }

            // Collects identifiers of secret keys without certificates; only whether the list is
            // empty decides the outcome.
            List<string> NoCert = new List<string>();
            foreach (var key in Core.Crypto.SecretKeys)
                if (!key.HasCertificates)
                    NoCert.AddRange(key.SubjectKeyIdentifiers);

            if (NoCert.Count != 0)
            {
                Device.BeginInvokeOnMainThread(() => {
                    PageForm.HideMask();
                    PageForm.DisplayAlert("Увага!", Language.Desktop.Authentication.NoCert, "OK");

                });
                  
                return; // Отсутствует открытый ключ (сертификат) пользователя выбранного секретного ключа. Получите сертификат у администратора точки.
            }
            // Reached only when every secret key has certificates.
            ProcessLogin();
        }
        private void ProcessLogin()
        {
            // Counts secret keys that hold at least one certificate able to sign, not
            // certificates; a key with two such certificates counts once.
            int CertCount = Core.Crypto.SecretKeys.Count(k => k.Certificates.Find(s => s.CanSign) != null);
            if (CertCount == 0)
            {
                Device.BeginInvokeOnMainThread(() => {
                    PageForm.HideMask();
                    PageForm.DisplayAlert("Увага!", Language.Desktop.Authentication.WrongCert, "OK");
                });
               
                return; // Отсутствует открытый ключ (сертификат) пользователя доступных секретных ключей (проверьте доступные ключи в Обзоре). Получите сертификат у администратора точки.
            }

            // Exactly one qualifying key: the loop takes the first signing certificate found.
            // Example: key A has none, key B has signing certificates X and Y; CertCount is 1, A
            // is skipped and X is chosen.
            if (CertCount == 1)
            {
                _SelectedKey = null;
                foreach (CryptoIO.SecretKey _Key in Core.Crypto.SecretKeys)
                {
                    _SelectedKey = _Key.Certificates.Find(s => s.CanSign);
                    if (_SelectedKey != null) break;
                }

                if (_SelectedKey != null)
                    BeginLogin();
                else
                    Device.BeginInvokeOnMainThread(() => {
                        PageForm.HideMask();
                        PageForm.DisplayAlert("Увага!", Language.Desktop.Authentication.WrongCert, "OK");
                    });
            }
            else
            {
                // Several qualifying keys: nothing is selected and there is no way to choose here,
                // so the attempt ends with an alert.
                Device.BeginInvokeOnMainThread(() => {
                    PageForm.HideMask();
                    PageForm.DisplayAlert("Увага!", "Знайдено декілька ключів ЕЦП для цього пароля", "OK");
                });
            }
        }

        /// <summary>
        /// Set only by ProcessLogin and kept across clicks; once non-null it sends later clicks
        /// down the second branch of OnButtonClicked.
        /// </summary>
        private CryptoIO.KeyItem _SelectedKey;
        /// <summary>
        /// Called on a background thread; it disables the form first so repeated clicks are
        /// ignored, and each failure path below re-enables it.
        /// </summary>
        public void BeginLogin()
        {
            Device.BeginInvokeOnMainThread(() => {
                PageForm.IsDissabledForm = true;

            });
            // Verifies the selected certificate against the entered password; each result gets its
            // own outcome below.
            switch (Core.Crypto.KeyChek(_SelectedKey, _passwordField.Text))
            {
                // A certificate mismatch and a missing certificate share the same
                // wrong-certificate alert.
                case CryptoIO.KeyItem.CheckResult.CertMismatch:
                case CryptoIO.KeyItem.CheckResult.NoCert:
                    Device.BeginInvokeOnMainThread(() => { 
                        PageForm.HideMask();
                        PageForm.IsDissabledForm = false;
                        PageForm.DisplayAlert("Увага!", Language.Desktop.Authentication.WrongCert, "OK");
                    });
                    return;
                // The key does not match the password, so the wrong-password message is shown and
                // the user can retry with the same key.
                case CryptoIO.KeyItem.CheckResult.KeyMismatch:

                    Device.BeginInvokeOnMainThread(() => { 
                    PageForm.HideMask();
                    PageForm.IsDissabledForm = false;
                    PageForm.DisplayAlert("Увага!", Language.Desktop.Authentication.WrongCertPass, "OK");

                    });
                    return;
                // Authentication is asynchronous; the callback gets an error code, where 0 means
                // success and any other value comes with a message in obj.
                case CryptoIO.KeyItem.CheckResult.Accept:
                    Logic.POSTerminal.Authentication.AuthCert(_SelectedKey, _passwordField.Text,
                        new Logic.POSTerminal.RegistrationResponseDelegate((error, obj) =>
                        {
                            if (error == 0)
                            {
                                // The id of Core.Crypto.Cert is stored under SavedCertificate and
                                // written to disk right after authentication succeeds.
                                Core.Config.Values.Settings["SavedCertificate"].Value = Core.Crypto.Cert.Id;
                                Core.Config.Save();

                                // The singleton instance is used here, not the service passed to
                                // the constructor.
                                Logic.POSTerminal.POSTerminalService _EnvService = Logic.POSTerminal.POSTerminalService.Instance();
                                _EnvService.GetAvailableObjects(
                                    new Logic.POSTerminal.LoadDataDelegate
                                    (res =>
                                {
                                    // Only HTTP 200 counts as success; any other status shows
                                    // res.Message as the error.
                                    if (res.StatusCode == System.Net.HttpStatusCode.OK) // 200
                                    {

                                        // Stored in a static field, so the loaded objects are
                                        // visible to other code through POSTerminalService.
                                        Logic.POSTerminal.POSTerminalService.AvailableObjects =
                                            res.Response as Logic.POSTerminal.ResponseObjects;

                                        // Login needs at least one tax object; a null or empty
                                        // array stops it with an alert.
                                        if (Logic.POSTerminal.POSTerminalService.AvailableObjects.TaxObjects != null &&
                                        Logic.POSTerminal.POSTerminalService.AvailableObjects.TaxObjects.Length > 0)
                                        {
                                            // The callback ignores errorLoadChecks and data, so
                                            // authorization completes and the view switches
                                            // whatever LoadChecks reports.
                                            _EnvService.LoadChecks(new Core.Events.ModifyObjDelegate((errorLoadChecks, data) =>
                                            {
                                                // The flag is set on the background thread before
                                                // the view switch is queued on the main thread.
                                                IxleTia.App.IsAutorization = true;
                                                Device.BeginInvokeOnMainThread(() =>
                                                {
                                                    PageForm.HideMask();
                                                    PageForm.SetView();
                                                });
                                            }));
                                        }
                                        else
                                        {
                                            Device.BeginInvokeOnMainThread(() =>
                                            {
                                                PageForm.HideMask();
                                                PageForm.IsDissabledForm = false;
                                                PageForm.DisplayAlert("Увага!", "Відсутні доступні об'єкти", "OK");

                                            });
                                        }
                                    }
                                    else
                                    {
                                        Device.BeginInvokeOnMainThread(() =>
                                        {
                                            PageForm.HideMask();
                                            PageForm.IsDissabledForm = false;
                                            PageForm.DisplayAlert("Помилка!", res.Message, "OK");

                                        });
                                    }

                                }));
                            }
                            else
                            {
                                // Authentication failed: obj is cast to string and shown as the
                                // alert text, so it must carry the error message.
                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    PageForm.HideMask();
                                    PageForm.IsDissabledForm = false;
                                    PageForm.DisplayAlert("Увага!", (string)obj, "OK");
                                });
                            }
                        }));
                    break;
            }
        }
    }
}
