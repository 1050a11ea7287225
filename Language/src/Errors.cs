/*
 * Supplies localized error, status and notice messages as read-only static properties, built the
 * same way as the button captions. Each getter passes Lang.Text an English, a Ukrainian and a
 * Russian string in that order, and the current Lang.currentId picks one of them. An id outside 0
 * to 2 yields an empty string. Messages are rebuilt on every read, so a language switch takes
 * effect on the next access. Line breaks come from Environment.NewLine at that time. Several
 * properties share an English text but differ in the other languages, so the property chosen
 * matters more than its English wording.
 */
namespace Language
{
    /// <summary>
    /// Stateless; the value depends only on the language selected at the moment of reading.
    /// </summary>
    public static class Errors
    {
        public static string Err
        {
            // Sets the pattern that most failure messages below follow: a short description, then
            // a request to try again, in each language.
            get { return Lang.Text("Error, please try again.", "Помилка, спробуйте ще раз.", "Ошибка, попробуйте еще раз."); }
        }
        public static string ErrAuthorization
        {
            get { return Lang.Text("Authorization error, please try again.", "Помилка авторизації, спробуйте ще раз.", "Ошибка авторизации, попробуйте еще раз."); }
        }
        public static string ErrRegistration
        {
            get { return Lang.Text("Registration error, please try again.", "Помилка реєстрації, спробуйте ще раз.", "Ошибка регистрации, попробуйте еще раз."); }
        }
        public static string ErrSMS
        {
            get { return Lang.Text("SMS service error, please try again.", "Помилка надсилання SMS, спробуйте ще раз.", "Ошибка отправки SMS, попробуйте еще раз."); }
        }

        public static string UnableCertificate
        {
            // Whatever the property name suggests, every variant of this text says that the
            // program runs in standalone mode.
            get { return Lang.Text("The program works in standalone mode.", "Програма працює в автономному режимі.", "Программа работает в автономном режиме."); }
        }

        public static string NotOflineMode
        {
            get { return Lang.Text("No connection with INTERNET.", "Немає з'єднання з INTERNET.", "Отсутствует соединение с INTERNET."); }
        }

        public static string SystemOfline
        {
            get { return Lang.Text("The system is offline", "Система знаходиться в автономному режимі", "Система находится в автономном режиме"); }
        }

        public static string SystemDemo
        {
            get { return Lang.Text("The system is in demo mode", "Система знаходиться в демо режимі", "Система находится в демо режиме"); }
        }

        public static string DemoMode
        {
            // Short label form; SystemDemo above carries the full sentence for the same state.
            get { return Lang.Text("Demo mode", "Демо режим", "Демо режим"); }
        }

        public static string OflineMeggase
        {
            // Only the Ukrainian and Russian variants span two lines, joined by
            // Environment.NewLine, which is CRLF on Windows and LF on Unix-like systems. The
            // English variant is a single line with the same text as SystemOfline. Example: with
            // currentId 2 the result is the Russian no-connection sentence, a newline, then the
            // limited-features sentence.
            get { return Lang.Text("The system is offline", "Відсутнє з'єднання з INTERNET." + System.Environment.NewLine + "Можлівости додатку обмежено!", "Отсутствует соединение с INTERNET." + System.Environment.NewLine + "Возможности приложения ограничены!"); }
        }
        public static string InfoMeggase
        {
            get { return Lang.Text("Full description of the system", "Повний опис системи", "Полное описание системы"); }
        }
        public static string Hint
        {
            get { return Lang.Text("Hint", "Підказка", "Подсказка"); }
        }
        public static string ConvertResponceErr
        {
            // The Ukrainian and Russian texts report a failure converting incoming data.
            get { return Lang.Text("Netlogon transformation Incoming Data", "Помилка перетворення вхідних даних", "Ошибка преобразования входящих данных"); }
        }
        public static string ServerNoConnection
        {
            get { return Lang.Text("No connection to server, please try again.", "Немає зв'язку з сервером, спробуйте ще раз.", "Нет соединения с сервером, попробуйте еще раз."); }
        }
        public static string SentNotPhone
        {
            get { return Lang.Text("Failed to send sms, try again.", "Не вдалося відправити смс, спробуйте ще раз.", "Не удалось отправить смс, попробуйте еще раз."); }
        }
        public static string PasswordsNotMatch
        {
            get { return Lang.Text("Passwords do not match", "Паролі не збігаються", "Пароли не совпадают"); }
        }
        public static string FailedChangePassword
        {
            get { return Lang.Text("Failed to change password, please try again", "Помилка при зміні пароля, спробуйте ще раз", "Ошибка при изменении пароля,попробуйте еще раз"); }
        }
        public static string NoUser
        {
            // The Ukrainian and Russian texts say that sign-in was not completed;
            // NoUserPersCabinet below narrows this to the personal cabinet.
            get { return Lang.Text("Login not Flag", "Вхід не виконано", "Вход не выполнен"); }
        }
        public static string NoUserPersCabinet
        {
            get { return Lang.Text("Personal Cabinet Login not Flag", "Не вдалося виконати вхід в персональний кабінет", "Не удалось выполнить вход в персональный кабинет"); }
        }
        public static string InDev
        {
            get { return Lang.Text("Coming soon! Wait for updates", "Вже скоро! Чекайте оновлень", "Уже скоро! Ждите обновлений"); }
        }
        public static string OutOfOrder
        {
            get { return Lang.Text("By technical reasons service is out of order", "З технічних причин сервіс тимчасово не доступний", "По техническим причинам сервис временно не доступен"); }
        }
        public static string GoDemo
        {
            get { return Lang.Text("for review features use demo mode", "для ознайомлення з можливостями розділу  скористайтеся демо режимом", "для ознакомления с возможностями раздела воспользуйтесь демо режимом"); }
        }
        public static string NotData
        {
            get { return Lang.Text("No data", "Дані відсутні", "Нет данных"); }
        }
        public static string NotDataGeoLocation
        {
            get { return Lang.Text("No geo location data found", "Дані геолокації відсутні", "Нет данных геолокации"); }
        }
        public static string NoDataYet
        {
            // Shares the English "No data" with NotData, and only the Ukrainian and Russian
            // versions add "yet", so the two messages look identical when English is selected.
            get { return Lang.Text("No data", "Поки що данних немає", "Пока нет данных"); }
        }
        public static string ThankYouForYourMark
        {
            get { return Lang.Text("Thank you for your mark", "Дякую за вашу оцінку", "Спасибо за Вашу оценку"); }
        }
        public static string NoDocument
        {
            get { return Lang.Text("No document", "Не вдалося знайти документ", "Не удалось найти документ"); }
        }
        public static string ErrorRevocation
        {
            // The Ukrainian and Russian texts concern annulling a booking and ask the user to
            // retry.
            get { return Lang.Text("Error revocation of armor, try again", "Помилка анулювання броні, спробуйте ще раз", "Ошибка аннулирования брони, попробуйте еще раз"); }
        }
        public static string ErrorReservation
        {
            // Every variant says that the chosen seats cannot be bought right now; ErrorBooking
            // below is the separate message for a failed reservation with a retry request.
            get { return Lang.Text("Currently can not purchase the chosen place", "На даний момент неможливо придбати обрані місця", "На данный момент невозможно приобрести выбранные места"); }
        }
        public static string ErrorPurchase
        {
            get { return Lang.Text("Error purchase, please try again", "Помилка покупки, спробуйте ще раз", "Ошибка покупки, попробуйте еще раз"); }
        }
        public static string ErrorBooking
        {
            get { return Lang.Text("Error reservation, please try again", "Помилка бронювання, спробуйте ще раз", "Ошибка бронирования, попробуйте еще раз"); }
        }
        public static string ErrorSaving
        {
            get { return Lang.Text("Error saving, please try again", "Помилка збереження, спробуйте ще раз", "Ошибка сохранения, попробуйте еще раз"); }
        }
        public static string FailedDelete
        {
            get { return Lang.Text("Failed to delete, try again", "Помилка видалення, спробуйте ще раз", "Ошибка удаления, попробуйте еще раз"); }
        }
        public static string PayExecuted
        {
            // A waiting notice rather than a failure: every variant says that the purchase
            // operation is still expected to finish.
            get { return Lang.Text("Expected to complete purchase transactions", "Очікується завершення операції покупки", "Ожидается завершение операции покупки"); }
        }
        public static string ErrorInserting
        {
            // Paired with ErrorUpdating; both report a record-level failure without the try-again
            // wording that most messages above carry.
            get { return Lang.Text("Can not insert a record", "Помилка при вставці наступного запису", "Ошибка при вставке новой записи"); }
        }

        public static string ErrorUpdating
        {
            get { return Lang.Text("Can not update a record", "Помилка при оновленні запису", "Ошибка при обновлении записи"); }
        }

        public static string ErrorValidEmailAddress
        {
            // Input validation prompts start here; like the record messages, they carry no retry
            // wording.
            get { return Lang.Text("Please enter a valid e-mail address", "Будь ласка введіть коректний е-mail адресу", "Пожалуйста введите корректный е-mail адрес"); }
        }
        public static string ErrorValidPhone
        {
            get { return Lang.Text("Wrong number format", "Невірний формат телефону", "Неверный формат телефона"); }
        }
    }
}
