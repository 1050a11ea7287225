/*
 * Supplies the localized captions for buttons and short actions as read-only static properties.
 * Each getter passes Lang.Text three strings in a fixed order: English, Ukrainian, Russian.
 * Lang.Text returns the one whose index equals Lang.currentId. Nothing is cached, so the text is
 * chosen again on every read. A caption read after Lang.Change shows the new language, while a
 * string stored earlier keeps the old one. A new caption must keep the same argument order, or it
 * will show text from a different language than the one selected.
 */
namespace Language
{
    /// <summary>
    /// Holds no state of its own; every value depends only on Lang.currentId at the moment the
    /// property is read.
    /// </summary>
    public static class Buttons
    {
        public static string Take
        {
            // With currentId at its default Ukrainian index 1, this returns the second argument;
            // index 2 returns the Russian one and index 0 the English one.
            get { return Lang.Text("Take", "Взяти", "Взять"); }
        }
        /// <summary>
        /// Shares the English caption with Take, but its Ukrainian and Russian texts are a
        /// first-person form, so the two properties differ only outside English.
        /// </summary>
        public static string TakeText
        {
            get { return Lang.Text("Take", "Беру", "Беру"); }
        }
        public static string Ok
        {
            // The three arguments are identical, so the text is the same in every language. It
            // still goes through Lang.Text, so a currentId of 3 or more yields an empty string
            // rather than OK.
            get { return Lang.Text("OK", "OK", "OK"); }
        }
        public static string Yes
        {
            get { return Lang.Text("Yes", "Так", "Да"); }
        }
        public static string No
        {
            get { return Lang.Text("No", "Ні", "Нет"); }
        }
        public static string Done
        {
            get { return Lang.Text("Done", "Готово", "Готово"); }
        }
        public static string Update
        {
            get { return Lang.Text("Update", "Оновити", "Обновить"); }
        }
        public static string Detail
        {
            get { return Lang.Text("Detail", "Детально", "Детально"); }
        }
        public static string Send
        {
            get { return Lang.Text("Send", "Відправити", "Отправить"); }
        }
        public static string Cancel
        {
            get { return Lang.Text("Cancel", "Відміна", "Отмена"); }
        }
        public static string Close
        {
            get { return Lang.Text("Close", "Закрити", "Закрыть"); }
        }

        public static string Change
        {
            get { return Lang.Text("Change", "Змінити", "Изменить"); }
        }

        public static string Add
        {
            get { return Lang.Text("Add", "Додати", "Добавить"); }
        }

        public static string Copy
        {
            get { return Lang.Text("Copy", "Копіювати", "Копировать"); }
        }
        /// <summary>
        /// Returns the same Ukrainian and Russian words as Proceed; only the English caption tells
        /// the two apart.
        /// </summary>
        public static string Continue
        {
            get { return Lang.Text("Continue", "Продовжити", "Продолжить"); }
        }
        public static string Delete
        {
            get { return Lang.Text("Delete", "Видалити", "Удалить"); }
        }
        public static string Next
        {
            get { return Lang.Text("Next", "Далі", "Далее"); }
        }
        public static string Login
        {
            get { return Lang.Text("Login", "Вхід", "Вход"); }
        }
        public static string Exit
        {
            get { return Lang.Text("Exit", "Вихід", "Выход"); }
        }
        public static string Search
        {
            get { return Lang.Text("Search", "Шукати", "Искать"); }
        }
        public static string Find
        {
            // The English caption is the same as the one in Search, while the Ukrainian and
            // Russian texts are a noun form rather than the verb that Search uses.
            get { return Lang.Text("Search", "Пошук", "Поиск"); }
        }
        public static string Proceed
        {
            get { return Lang.Text("Proceed", "Продовжити", "Продолжить"); }
        }
        public static string Save
        {
            get { return Lang.Text("Save", "Зберегти", "Сохранить"); }
        }

        public static string ChoosingPlace
        {
            get { return Lang.Text("Choosing a place", "Вибір місця", "Выбор места"); }
        }

        public static string BookShort
        {
            // Same English as Book, but the Ukrainian and Russian texts are the shorter noun, so
            // choosing BookShort over Book matters only in those two languages.
            get { return Lang.Text("Book", "Бронь", "Бронь"); }
        }

        public static string Book
        {
            get { return Lang.Text("Book", "Бронювати", "Бронировать"); }
        }

        public static string Reservation
        {
            get { return Lang.Text("Reservation", "Бронювання", "Бронирование"); }
        }

        public static string Pay
        {
            // Pay and PaySvc share the English word, while their Ukrainian and Russian verbs
            // differ, so the two are not interchangeable once the language is switched away from
            // English.
            get { return Lang.Text("Pay", "Придбати", "Купить"); }
        }
        public static string Purchase
        {
            get { return Lang.Text("Purchase", "Купівля", "Покупка"); }
        }
        public static string Eticket
        {
            get { return Lang.Text("E-ticket", "Е-квиток", "Э-Билет"); }
        }

        public static string Information
        {
            get { return Lang.Text("Information", "Інформація", "Информация"); }
        }

        public static string TicketCancel
        {
            // The English caption here has two words, while the Ukrainian and Russian texts are a
            // single verb each, so widths can differ noticeably between languages.
            get { return Lang.Text("Ticket cancel", "Анулювати", "Анулировать"); }
        }

        public static string ReturnTicket
        {
            get { return Lang.Text("Return", "Повернути", "Вернуть"); }
        }

        public static string PaySvc
        {
            get { return Lang.Text("Pay", "Сплатити", "Оплатить"); }
        }

        public static string Select
        {
            get { return Lang.Text("Select", "Обрати", "Выбрать"); }
        }
        public static string Agree
        {
            get { return Lang.Text("Agree", "Приймаю ", "Принимаю"); }
        }
        /// <summary>
        /// A longer consent phrase, kept apart from Agree and NotAgree, which hold only the short
        /// accept and decline verbs.
        /// </summary>
        public static string IAgreeToTerms
        {
            get { return Lang.Text("I agree to the terms", "З умовами згоден", "С условиями согласен"); }
        }
        public static string NotAgree
        {
            get { return Lang.Text("Not agree", "Не приймаю", "Не принимаю"); }
        }
        public static string More
        {
            get { return Lang.Text("More", "Додатково", "Дополнительно"); }
        }
        public static string PaymentType
        {
            get { return Lang.Text("PaymentType", "Спосіб оплати", "Способ оплаты"); }
        }
        public static string Order
        {
            get { return Lang.Text("Order", "Замовити", "Заказать"); }
        }
        public static string ImGoing
        {
            get { return Lang.Text("I'm going!", "Я їду!", "Я еду!"); }
        }
        public static string Staying
        {
            // Returns a completion caption in all three languages, whatever the property name
            // suggests.
            get { return Lang.Text("Complete", "Завершити", "Завершить"); }
        }

        public static string Sign
        {
            get { return Lang.Text("Sign", "Підписати", "Подписать"); }
        }
        public static string Review
        {
            get { return Lang.Text("Review", "Переглянути", "Посмотреть"); }
        }
        public static string Import
        {
            get { return Lang.Text("Import", "Імпорт", "Импорт"); }
        }
        public static string Demo
        {
            get { return Lang.Text("Demo", "Демо", "Демо"); }
        }
        public static string Recalc
        {
            get { return Lang.Text("Recalc", "Розрахувати", "Рассчитать"); }
        }
        public static string Route
        {
            get { return Lang.Text("Route", "Маршрут", "Маршрут"); }
        }
        public static string Apply
        {
            get { return Lang.Text("Apply", "Подати", "Подать"); }
        }
        public static string Fiscal
        {
            get { return Lang.Text("Fiscal", "Фіскал", "Фискал"); }
        }
        public static string Become
        {
            get { return Lang.Text("Become", "Стати", "Стать"); }
        }
        public static string Create
        {
            get { return Lang.Text("Create", "Створити", "Создать"); }
        }
        public static string GetWork
        {
            // Returns a begin caption; SetSuspend below returns the matching stop caption, and
            // both follow the same English, Ukrainian, Russian order.
            get { return Lang.Text("Begin", "Розпочати", "Начать"); }
        }
        public static string SetSuspend
        {
            get { return Lang.Text("Suspend", "Зупинити", "Остановить"); }
        }
    }
}
