/*
 * Holds localized user-interface strings for dialogs and wait indicators as read-only static
 * properties. Each getter builds a fresh three-element array ordered English, Ukrainian, Russian
 * and returns whatever Lang.Text yields for it. Nothing is cached, so each read calls Lang.Text
 * again. Two helper methods build short sentences by joining one of these strings with a value
 * from the caller.
 */
namespace Language.Dialogs
{
    /// <summary>
    /// Titles and prompts for message boxes. When adding an entry, keep all three texts in the same
    /// English, Ukrainian, Russian order, because the array has no keys and position is what ties a
    /// text to its language.
    /// </summary>
    public static class Dialog
   {
        public static string SelectPage { get { return Lang.Text(new [] { "Select the page", "Оберіть сторінку", "Выберите страницу" }); } }
        public static string Attention { get { return Lang.Text(new [] { "Attention!", "Увага!", "Внимание!" });} }
        public static string TitleError { get { return Lang.Text(new[] { "Error!", "Помилка!", "Ошибка!" }); } }
        public static string TitleMessage { get { return Lang.Text(new [] { "Message", "Повідомлення", "Оповещение" });} }
        public static string TitleInput { get { return Lang.Text(new [] { "Input", "Введіть дані", "Введите данные" });} }
        public static string EnterEmail { get { return Lang.Text(new [] { "Enter email", "Введіть e-mail", "Введите e-mail" });} }
        public static string SentToEmail { get { return Lang.Text(new [] { "Sent on", "Відправлено на", "Отправлено на" });} }
        public static string EnterPhone { get { return Lang.Text(new [] { "Enter cell number", "Введіть номер мобільного", "Введите номер мобильного" });} }
        public static string SentToPhone { get { return Lang.Text(new [] { "Order number sent to phone", "Номер замовлення відправлений на телефон", "Номер заказа отправлен на телефон" });} }
        /// <summary>
        /// Joins the localized prefix and the argument with a single space and does no check on the
        /// argument. For example, with mail "x" the English result is "Sent on x"; a null argument
        /// leaves just the prefix and a trailing space.
        /// </summary>
        public static string SentEmail(string mail) { return SentToEmail + " " + mail; }
        public static string SentPhone(string phobe) { return SentToPhone + " " + phobe; }
        public static string AddressBookRequest { get { return Lang.Text(new [] { "Allow access to the address book?", "Дозволити доступ до адресної книги?", "Разрешить доступ к адресной книге?" });} }
	    public static string RecordWasAddedToTheHistoryOfTravel { get { return Lang.Text(new [] { "The record was added to the history of travel", "Запис була додана в історію поїздок", "Запись была добавлена в историю поездок" });} }
	}
    /// <summary>
    /// Short captions for a wait or progress overlay, built the same way as the Dialog strings
    /// above and also looked up again on every read.
    /// </summary>
    public static class WaitMask
    {
        public static string Title { get { return Lang.Text(new[] { "Wait operations", "Очікування завершення операцій", "Ожидание завершения операций" }); } }
        public static string Exchange { get { return Lang.Text(new [] { "Exchange data", "Обмін даними", "Обмен данными" });} }
        public static string Send { get { return Lang.Text(new[] { "Send data", "Передача даних", "Передача данных" }); } }
        public static string Recive { get { return Lang.Text(new[] { "Recive data", "Прийом даних", "Прием данных" }); } }
        public static string Wait { get { return Lang.Text(new [] { "Wait", "Зачекайте", "Подождите" });} }
    }
}
