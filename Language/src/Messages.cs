/*
 * Holds prompts, status notices, warnings and text fragments as static read-only properties, each
 * of which allocates a new three-entry array on every read and returns what Lang.Text picks from
 * it. Every array keeps the same position order, English then Ukrainian then Russian, and carries
 * no keys, so languages can only be told apart by index and a new entry must keep that order.
 * Nothing is cached here, so each read asks Lang.Text again. Most entries are whole sentences, but
 * some are lowercase fragments or format strings that a caller must join or fill in.
 */
namespace Language
{
    public static class Messages
    {
        /// <summary>
        /// "Ви не можете викликати таксі в демо режимі"
        /// "Вы не можете вызвать такси в демо режиме"
        /// </summary>
        public static string TaxiDemoNotEnter
        {
            get
            {
                // The trailing comma after the third entry is allowed by C# array initializers and
                // adds no fourth element, so the array still holds exactly three variants.
                return Lang.Text(new[]
                                     {
                                         "You can not call a taxi in the demo mode",
                                         "Ви не можете викликати таксі в демо режимі",
                                         "Вы не можете вызвать такси в демо режиме",
                                     });
            }
        }

        /// <summary>
        /// "Підтвердження" "Подтверждение"
        /// </summary>
        public static string Confirmation
        {
            // Written on one line because the variants are short, but passed to Lang.Text in the
            // same English, Ukrainian, Russian order as the multi-line arrays.
            get { return Lang.Text(new[] { "Confirmation", "Підтвердження", "Подтверждение" }); }
        }

        /// <summary>
        /// "Збережено" "Сохранено"
        /// </summary>
        public static string Saved
        {
            // A caller that stores this value in a field keeps the language in force when it was
            // read; reading the property again is what picks up a later language choice.
            get { return Lang.Text(new[] { "Saved", "Збережено", "Сохранено" }); }
        }

        /// <summary>
        /// "Видалено" "Удалено"
        /// </summary>
        public static string Removed
        {
            // Past-tense word, whereas Remove further down is an unfinished question stem; the two
            // are not interchangeable.
            get { return Lang.Text(new[] { "Removed", "Видалено", "Удалено" }); }
        }


        /// <summary>
        /// "Пароль успішно змінений"
        /// </summary>
        public static string PasswordSuccessfullyChanged
        {
            get
            {
                // No variant ends with a period, so a caller that adds closing punctuation gets
                // the same result in every language.
                return Lang.Text(new[]
                                     {
                                         "Password successfully changed",
                                         "Пароль успішно змінений",
                                         "Пароль успешно изменен",
                                     });
            }
        }

        /// <summary>
        /// "Мова успішно змінена"
        /// </summary>
        public static string LanguageSuccessfullyChanged
        {
            get
            {
                // The text is chosen inside this read, not stored, so the language it appears in
                // depends on whether it is read before or after the change it reports.
                return Lang.Text(new[]
                                     {
                                         "Language successfully changed",
                                         "Мова успішно змінена",
                                         "Язык успешно изменен",
                                     });
            }
        }

        /// <summary>
        /// "Квиток успішно придбано"
        /// </summary>
        public static string SuccessfullyPurchasedTicket
        {
            get
            {
                // Purchase and booking notices are separate properties; neither takes a format
                // argument, so ticket details cannot be placed inside the text.
                return Lang.Text(new[]
                                     {
                                         "Successfully purchased a ticket",
                                         "Квиток успішно придбано",
                                         "Билет успешно куплен",
                                     });
            }
        }

        /// <summary>
        /// "Квиток успішно заброньовано"
        /// </summary>
        public static string SuccessfullyBookedTicket
        {
            get
            {
                return Lang.Text(new[]
                                     {
                                         "Successfully booked a ticket",
                                         "Квиток успішно заброньовано",
                                         "Билет успешно забронирован",
                                     });
            }
        }

        /// <summary>
        /// "Увага! Заброньований квиток ви можете викупити тільки в касах «УЗ»"
        /// </summary>
        public static string AttentionBooked
        {
            get
            {
                // The «» marks and the short name inside them are the same in all three variants,
                // so that name stays untranslated whichever language is picked.
                return Lang.Text(new[]
                                     {
                                         "Attention! Booked ticket you can redeem at the box office only «УЗ»",
                                         "Увага! Заброньований квиток ви можете викупити тільки в касах «УЗ».",
                                         "Внимание! Забронированный билет вы можете выкупить только в кассах «УЗ».",
                                     });
            }
        }

        /// <summary>
        /// "Ви дійсно бажаєте закрити програму?
        /// "Вы действительно хотите закрыть приложение?
        /// </summary>
        public static string RemoveApp
        {
            get
            {
                // RemoveApp and ExitApp both ask about closing the application; their English and
                // Ukrainian wording differs but their Russian text is identical, so Russian output
                // cannot show which property was read.
                return Lang.Text(new[]
                                     {
                                         "Are you sure you want to close the application?",
                                         "Ви дійсно бажаєте закрити програму?",
                                         "Вы действительно хотите закрыть приложение?",
                                     });
            }
        }

        /// <summary>
        /// "Ви дійсно бажаєте видалити пасажира?",
        /// "Вы действительно хотите удалить пассажира?",
        /// </summary>
        public static string RemovePassenger
        {
            get
            {
                // A complete question ending in a question mark in every variant, so it is shown
                // as is with nothing appended.
                return Lang.Text(new[]
                                     {
                                         "Do you really want to remove the passenger?",
                                         "Ви дійсно бажаєте видалити пасажира?",
                                         "Вы действительно хотите удалить пассажира?",
                                     });
            }
        }

        /// <summary>
        /// "Ви дійсно бажаєте видалити авто",
        /// "Вы действительно хотите удалить автомобиль",
        /// </summary>
        public static string RemoveCar
        {
            get
            {
                // No variant ends with a question mark or a space, so a caller that adds the car's
                // name must supply both the separator and the closing mark.
                return Lang.Text(new[]
                                     {
                                         "Do you really want to remove the car",
                                         "Ви дійсно бажаєте видалити авто",
                                         "Вы действительно хотите удалить автомобиль",
                                     });
            }
        }

        /// <summary>
        /// "Ви дійсно бажаєте анулювати бронь?",
        /// "Вы действительно хотите аннулировать бронь?",
        /// </summary>
        public static string RemoveBook
        {
            get
            {
                // Complete question with no placeholder, so the reservation being cancelled is not
                // named in the text.
                return Lang.Text(new[]
                                     {
                                         "Are you sure you want to cancel a reservation?",
                                         "Ви дійсно бажаєте анулювати бронь?",
                                         "Вы действительно хотите аннулировать бронь?",
                                     });
            }
        }

        /// <summary>
        /// "Ви дійсно бажаєте видалити квиток?"
        /// "Вы действительно хотите удалить билет?"
        /// </summary>
        public static string RemovePay
        {
            get
            {
                // Same pattern as RemoveBook: a finished question that does not name which ticket
                // is meant.
                return Lang.Text(new[]
                                     {
                                         "Are you sure you want to delete a ticket?",
                                         "Ви дійсно бажаєте видалити квиток?",
                                         "Вы действительно хотите удалить билет?",
                                     });
            }
        }

        /// <summary>
        /// "Ви дійсно бажаєте видалити"
        /// "Вы действительно хотите удалить"
        /// </summary>
        public static string Remove
        {
            get
            {
                // A question stem with no object, no trailing space and no question mark in any
                // variant; with the English variant, joining it, a space, an item name such as
                // "car" and "?" gives "Do you really want to remove car?".
                return Lang.Text(new[]
                                     {
                                         "Do you really want to remove",
                                         "Ви дійсно бажаєте видалити",
                                         "Вы действительно хотите удалить",
                                     });
            }
        }

        /// <summary>
        /// "Ви дійсно бажаєте встановити налаштування за замовчуванням?"
        /// "Вы действительно хотите установить настройки по умолчанию?"
        /// </summary>
        public static string DefaultSettings
        {
            get
            {
                // Complete question with no placeholder; the text itself changes no settings.
                return Lang.Text(new[]
                                     {
                                         "Do you really want to set the default settings?",
                                         "Ви дійсно бажаєте встановити налаштування за замовчуванням?",
                                         "Вы действительно хотите установить настройки по умолчанию?",
                                     });
            }
        }

        /// <summary>
        /// Увага! Всі введені вами дані будуть втрачені. Продовжити?
        /// </summary>
        public static string AttentionAllDataLost
        {
            get
            {
                // Unlike most arrays here, the last entry has no trailing comma; the count is
                // three either way, since a trailing comma never adds an element.
                return Lang.Text(new[]
                                     {
                                         "Attention! All data you have entered will be lost. Continue?",
                                         "Увага! Всі введені вами дані будуть втрачені. Продовжити?",
                                         "Внимание! Все введенные вами данные будут утеряны. Продолжить?"
                                     });
            }
        }

        /// <summary>
        /// "Пошук не дав результатів"
        /// </summary>
        public static string NoSearchResults
        {
            get
            {
                // Fixed text with no placeholder, so the search term is never echoed back.
                return Lang.Text(new[] { "No search results", "Пошук не дав результатів", "Поиск не дал результатов" });
            }
        }

        /// <summary>
        /// "Для вибору способу оплати, спочатку виберіть відповідний для вас рейс"
        /// </summary>
        public static string SelectPaymentMethod
        {
            get
            {
                // Messages.SelectPaymentMethod is a full instruction sentence, while
                // Money.SelectPaymentMethod is a short account prompt; the class name in a call
                // decides which text appears.
                return Lang.Text(new[]
                                     {
                                         "To select a payment method, first select the appropriate flight for you",
                                         "Для вибору способу оплати, спочатку виберіть відповідний для вас рейс",
                                         "Для выбора способа оплаты, сначала выберите подходящий для вас рейс",
                                     });
            }
        }

        /// <summary>
        /// "Для вибору типу операції, спочатку виберіть відповідний для вас рейс"
        /// </summary>
        public static string SelectAppropriateFlight
        {
            get
            {
                // Shares its second clause word for word with SelectPaymentMethod above, so a
                // wording change there is not picked up here unless this array is edited too.
                return Lang.Text(new[]
                                     {
                                         "To select the type of operation, first select the appropriate flight for you",
                                         "Для вибору типу операції, спочатку виберіть відповідний для вас рейс",
                                         "Для выбора типа операции, сначала выберите подходящий для вас рейс",
                                     });
            }
        }

        /// <summary>
        /// "не може бути порожнім"
        /// </summary>
        public static string CanNotBeEmpty
        {
            get
            {
                // Lowercase with no leading space in every variant, so it is a tail joined after a
                // field name with a space the caller adds; Validation.NotEmpty holds similar but
                // differently worded text.
                return Lang.Text(new[] { "can not be empty", "не може бути порожнім", "не может быть пустым" });
            }
        }

        public static string ExitApp
        {
            get
            {
                // Unlike RemoveApp, the English entry here asks whether the user wants to exit
                // rather than whether they are sure.
                return Lang.Text(new[]
                                     {
                                         "Do you want to exit the application?",
                                         "Ви дійсно бажаєте закрити додаток?",
                                         "Вы действительно хотите закрыть приложение?",
                                     });
            }
        }

        public static string ErrorOccurredTryAgain
        {
            get
            {
                // Generic text with no placeholder, so the cause of the error never appears in it;
                // a caller that has a cause must show it separately.
                return Lang.Text(new[]
                                     {
                                         "An error has occurred, try again.",
                                         "Сталася помилка, спробуйте повторити",
                                         "Произошла ошибка, попробуйте повторить",
                                     });
            }
        }

        /// <summary>
        /// "В журналі \"Історія поїздок\" збережеться Ваша нова поїздка:"
        /// "Your new route will be saved in the \"Riute history\" list"
        /// "В журнале \"История поездок\" сохранится Ваша новая поездка:"
        /// </summary>
        public static string TransportAction
        {
            get
            {
                // The \" escapes put literal double quotes around the journal title; there is no
                // {0} placeholder, so the route that the colon introduces must be appended by the
                // caller, not formatted in.
                return Lang.Text(new[]
                                     {
                                         "Your new route will be saved in the \"Riute history\" list",
                                         "В журналі \"Історія поїздок\" збережеться Ваша нова поїздка: ",
                                         "В журнале \"История поездок\" сохранится Ваша новая поездка:",
                                     });
            }
        }

        /// <summary>
        /// Динамічний параметр "from"
        /// </summary>
        public static string From
        {
            // From and To are single lowercase words with no surrounding spaces, so the caller
            // supplies the spacing when joining them with other text.
            get { return Lang.Text(new[] { "from", "з", "из" }); }
        }

        /// <summary>
        /// Динамічний параметр "to"
        /// </summary>
        public static string To
        {
            // The Ukrainian and Russian entries are the same word, so those two languages give
            // identical output here.
            get { return Lang.Text(new[] { "to", "в", "в" }); }
        }

        public static string PersonalDataWarningEcp
        {
            get
            {
                // Each variant is built from adjacent literals joined by +; all parts are
                // constants, so they join into one string before Lang.Text sees them, and the
                // commas between variants, not the + signs, separate the three array entries.
                return Lang.Text(new[]
                {
                    "Attention! The next step requires waht your personal data will be transfered to " +
                    "the certification authoruty center «Ukraine» for you enhanced digital signature certificate validation. " +
                    "Pres «YES» if you agree",
                    
                    "Увага! На наступному кроці Ваші персональні дані будуть передані до центру сертифікації ключів «Україна» для виготовлення посиленого сертифікату цифрового підпису. " +
                    "Якщо Ви погоджуєтесь - натисніть «ТАК»", 

                    "Внимание! На следующем шаге Ваши персональные данные будут переданы в центр сертификации ключей «Украина» для изготовления усиленного сертификата цифровой подписи. " +
                    "Если Вы согласны с этим - нажмите «ДА»",
                });
            }
        }

        public static string PersonalDataWarningBank
        {
            get
            {
                // Every variant contains a {0} placeholder for the name the data goes to, so the
                // result must go through string.Format with one argument; shown as is, the literal
                // {0} appears, and formatting it with no argument throws FormatException.
                return Lang.Text(new[]
                {
                    "Attention! The next step requires waht your personal data will be transfered to the {0} for you identification and open your account. " +
                    "Pres «YES» if you agree",
                    
                    "Увага! На наступному кроці Ваші персональні дані будуть передані до {0} для Вашої ідентифікації та відкритя рахунку. " +
                    "Якщо Ви погоджуєтесь - натисніть «ТАК»", 

                    "Внимание! На следующем шаге Ваши персональные данные будут переданы в {0} для Вашей идентификации и открітия счета. " +
                    "Если Вы согласны с этим - нажмите «ДА»",
                });
            }
        }
    }
}
