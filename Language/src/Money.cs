/*
 * Formats money amounts and supplies currency, account, card and payment labels; every member is
 * static, so no instance is needed to use them. Text formats a number with two fixed decimals
 * under the invariant culture, so amounts look the same whatever language the labels use. Each
 * label property builds a new three-entry array, English then Ukrainian then Russian, on every
 * read and returns what Lang.Text picks. PaymentMethods joins the PaymentMethodsString label with
 * a count, and members such as Continue, Thousand, Million and Billion return fragments that a
 * caller joins with other text.
 */
using System;
using System.Globalization;

namespace Language
{
    public class Money
    {
        /// <summary>
        /// F2 gives exactly two digits after the point, and InvariantCulture fixes a dot as the
        /// separator with no thousands grouping, so the user's locale has no effect: 1234.5 gives
        /// "1234.50", 3.14159 gives "3.14", -2 gives "-2.00". No currency text is added.
        /// </summary>
        public static string Text(double val)
        {
            return val.ToString("F2", CultureInfo.InvariantCulture);
        }

        public static string UAH
        {
            // Lowercase in every variant and kept apart from Text, so the caller joins amount and
            // unit; with the English variant, Text(12.5), a space and this give "12.50 uah".
            get { return Lang.Text(new[] { "uah", "грн", "грн" }); }
        }

        public static string USD
        {
            // USD and EUR have the same text in all three entries, so their output never changes
            // with the language even though they still go through Lang.Text.
            get { return Lang.Text(new[] { "usd", "usd", "usd" }); }
        }

        public static string EUR
        {
            get { return Lang.Text(new[] { "eur", "eur", "eur" }); }
        }

        public static string Pay
        {
            // A verb for the action itself; ReallyPay further down is the confirming question, so
            // the two are not interchangeable.
            get { return Lang.Text(new[] { "Pay", "Сплатити", "Оплатить" }); }
        }

        /// <summary>
        /// Рахунок
        /// </summary>
        public static string Account
        {
            // Singular and plural labels are separate properties, and nothing here chooses between
            // them by count, so the caller must pick Account or Accounts itself.
            get { return Lang.Text(new[] { "Account", "Рахунок", "Счёт" }); }
        }

        /// <summary>
        /// Рахунки
        /// </summary>
        public static string Accounts
        {
            get { return Lang.Text(new[] { "Accounts", "Рахунки", "Счета" }); }
        }

        public static string NewCard
        {
            get { return Lang.Text(new[] { "New card", "Нова картка", "Новая карточка" }); }
        }

        public static string NewAccount
        {
            get { return Lang.Text(new[] { "New account", "Новий рахунок", "Новый счёт" }); }
        }

        public static string NewWallet
        {
            get { return Lang.Text(new[] { "New wallet", "Новий гаманець", "Новый кошелек" }); }
        }


        public static string AddCard
        {
            get { return Lang.Text(new[] { "Add new card", "Додати нову картку", "Добавить новую карточку" }); }
        }

        public static string AddAccount
        {
            get { return Lang.Text(new[] { "Add new account", "Додати новий рахунок", "Добавить новый счет" }); }
        }

        public static string TypeAccount
        {
            // Holds only the generic word; the Ukrainian and Russian entries share one spelling,
            // so only English output differs.
            get { return Lang.Text(new[] { "Type", "Тип", "Тип" }); }
        }

        public static string BankAccount
        {
            get { return Lang.Text(new[] { "Bank account", "Банківський рахунок", "Банковский счёт" }); }
        }

        /// <summary>
        /// BankAccountShort, ElectronicMoneyShort and CashMoneyShort are short forms of
        /// BankAccount, ElectronicMoney and Cash; their length varies by language, for example the
        /// cash forms run 4 letters in English, 3 in Ukrainian and 5 in Russian, so nothing can
        /// rely on a fixed width.
        /// </summary>
        public static string BankAccountShort
        {
            get { return Lang.Text(new[] { "Bank", "Банк", "Банк" }); }
        }

        public static string BankAccounts
        {
            get { return Lang.Text(new[] { "Bank accounts", "Банківські рахунки", "Банковские счета" }); }
        }

        public static string ElectronicMoney
        {
            get { return Lang.Text(new[] { "Electronic money", "Електронні гроші", "Электронные деньги" }); }
        }

        public static string ElectronicMoneyShort
        {
            get { return Lang.Text(new[] { "Emoney", "Елект", "Элект" }); }
        }

        public static string CashMoneyShort
        {
            get { return Lang.Text(new[] { "Cash", "Гот", "Налич" }); }
        }

        /// <summary>
        /// "Платіжна картка";
        /// </summary>
        public static string PaymentCard
        {
            get { return Lang.Text(new[] { "Payment card", "Платіжна картка", "Платежная карточка" }); }
        }

        /// <summary>
        /// "Платіжні картки";
        /// </summary>
        public static string PaymentCards
        {
            get { return Lang.Text(new[] { "Payment cards", "Платіжні картки", "Платежные карты" }); }
        }

        /// <summary>
        /// "Банківська картка";
        /// </summary>
        public static string BankCard
        {
            get { return Lang.Text(new[] { "Bank card", "Банківська картка", "Банковская карта" }); }
        }

        /// <summary>
        /// "Банківські картки";
        /// </summary>
        public static string BankCards
        {
            get { return Lang.Text(new[] { "Bank cards", "Банківські картки", "Банковские карты" }); }
        }

        public static string PrepaidAccounts
        {
            get { return Lang.Text(new[] { "Prepaid Accounts", "Авансові рахунки", "Авансовые счета" }); }
        }

        public static string PrepaidAccount
        {
            get { return Lang.Text(new[] { "Prepaid Account", "Авансовий рахунок", "Авансовый счёт" }); }
        }

        public static string Terminal
        {
            get { return Lang.Text(new[] { "Payment terminal", "Платіжний термінал", "Платежный терминал" }); }
        }

        public static string EMoney
        {
            // Returns the same three texts as ElectronicMoney, yet the arrays are separate, so
            // editing one leaves the other unchanged.
            get { return Lang.Text(new[] { "Electronic money", "Електронні гроші", "Электронные деньги" }); }
        }

        public static string Cash
        {
            get { return Lang.Text(new[] { "Cash", "Готівка", "Наличные" }); }
        }

        /// <summary>
        /// "Гаманці"
        /// </summary>
        public static string CashPurse
        {
            // English reads Purse both here and in CashPurseNew, while Ukrainian and Russian are
            // plural here and singular there, so English output alone cannot show which property
            // was read.
            get { return Lang.Text(new[] { "Purse", "Гаманці", "Кошельки" }); }
        }

        /// <summary>
        /// "Я винен"
        /// </summary>
        public static string CashMyDebts
        {
            get { return Lang.Text(new[] { "My debts", "Я винен", "Я должен" }); }
        }

        /// <summary>
        /// "Винні мені"
        /// </summary>
        public static string CashDebtsToMe
        {
            // Its English entry matches CashDebtsToMeNew's, while the Ukrainian and Russian
            // entries differ between the two.
            get { return Lang.Text(new[] { "I gave in debt", "Винні мені", "Мне должны" }); }
        }

        /// <summary>
        /// "Гаманець"
        /// </summary>
        public static string CashPurseNew
        {
            get { return Lang.Text(new[] { "Purse", "Гаманець", "Кошелек" }); }
        }

        public static string CashMyDebtsNew
        {
            // The New debt labels are singular forms; CashMyDebtsNew also changes the English
            // wording, while CashDebtsToMeNew keeps it.
            get { return Lang.Text(new[] { "My debt", "Мій борг", "Мой долг" }); }
        }

        public static string CashDebtsToMeNew
        {
            get { return Lang.Text(new[] { "I gave in debt", "Борг мені", "Долг мне" }); }
        }

        /// <summary>
        /// "Картки"
        /// </summary>
        public static string MFBankCards
        {
            get { return Lang.Text(new[] { "Cards", "Картки", "Карточки" }); }
        }

        /// <summary>
        /// "Поточні рахунки"
        /// </summary>
        public static string MFBankAcc
        {
            get { return Lang.Text(new[] { "Accounts", "Поточні рахунки", "Текущие счета" }); }
        }

        /// <summary>
        /// "Інші"
        /// </summary>
        public static string MFBankOther
        {
            get { return Lang.Text(new[] { "Other", "Інші", "Другие" }); }
        }

        /// <summary>
        /// "Електронні"
        /// </summary>
        public static string MFEMoney
        {
            get { return Lang.Text(new[] { "E-Money", "Електронні", "Электронные" }); }
        }

        /// <summary>
        /// "Мобільні"
        /// </summary>
        public static string MFMobileMoney
        {
            get { return Lang.Text(new[] { "Mobile", "Мобілні", "Мобильные" }); }
        }

        public static string MFTerminalMoney
        {
            get { return Lang.Text(new[] { "Pay terminal", "Термінали", "Терминалы" }); }
        }

        public static string MFBankUndefined
        {
            // A fixed label for the case with no bank given; it is not derived from any bank data.
            get { return Lang.Text(new[] { "Undefined bank", "Банк не вказано", "Банк не указан" }); }
        }

        public static string DefaultAccounts
        {
            get { return Lang.Text(new[] { "Default Accounts", "Невідомі рахунки", "Неизвестные счета" }); }
        }

        /// <summary>
        /// "Найменування"
        /// </summary>
        public static string NameCard
        {
            get { return Lang.Text(new[] { "Name", "Найменування", "Наименование" }); }
        }

        /// <summary>
        /// "Коментар"
        /// </summary>
        public static string Comment
        {
            get { return Lang.Text(new[] { "Comment", "Коментар", "Комментарий" }); }
        }

        /// <summary>
        /// "Номер картки"
        /// </summary>
        public static string NumberCards
        {
            get { return Lang.Text(new[] { "Number cards", "Номер картки", "Номер карточки" }); }
        }

        public static string Validity
        {
            get { return Lang.Text(new[] { "Validity", "Термін дії", "Срок действия" }); }
        }

        public static string SecurityCode
        {
            // The abbreviation in parentheses is the same in all three entries; only the words
            // before it are translated.
            get { return Lang.Text(new[] { "Security Code (CVV2)", "Код безпеки (CVV2)", "Код безопасности (CVV2)" }); }
        }

        /// <summary>
        /// "Тип картки"
        /// </summary>
        public static string CardType
        {
            get { return Lang.Text(new[] { "Card type", "Тип картки", "Тип карточки" }); }
        }

        /// <summary>
        /// "До сплати"
        /// </summary>
        public static string Payable
        {
            get { return Lang.Text(new[] { "Payable", "До сплати", "К оплате" }); }
        }

        /// <summary>
        /// "Призначення"
        /// </summary>
        public static string Destination
        {
            get { return Lang.Text(new[] { "Destination", "Призначення", "Назначение" }); }
        }

        /// <summary>
        /// "Дата"
        /// </summary>
        public static string Date
        {
            get { return Lang.Text(new[] { "Date", "Дата", "Дата" }); }
        }

        /// <summary>
        /// "Дата оплати"
        /// </summary>
        public static string DateOfCost
        {
            get { return Lang.Text(new[] { "Date of cost", "Дата оплати", "Дата оплаты" }); }
        }

        /// <summary>
        /// "Дата виготовл."
        /// </summary>
        public static string DateManufacture
        {
            get { return Lang.Text(new[] { "Date of manufacture", "Дата виготовл.", "Дата изготовл." }); }
        }

        /// <summary>
        /// "Дійсний з"
        /// </summary>
        public static string DateValidFrom
        {
            get { return Lang.Text(new[] { "Valid from", "Дійсний з", "Действителен с" }); }
        }

        /// <summary>
        /// "Дійсний до"
        /// </summary>
        public static string DateValidUntil
        {
            get { return Lang.Text(new[] { "Valid until", "Дійсний до", "Действителен до" }); }
        }

        /// <summary>
        /// "Нагадати"
        /// </summary>
        public static string DateRemind
        {
            get { return Lang.Text(new[] { "Remind", "Нагадати", "Напомнить" }); }
        }

        /// <summary>
        /// "Номер замовлення"
        /// </summary>
        public static string OrderNumber
        {
            get { return Lang.Text(new[] { "Order number", "Номер замовлення", "Номер заказа" }); }
        }

        /// <summary>
        /// "Платіжна система"
        /// </summary>
        public static string PaymentSystem
        {
            get { return Lang.Text(new[] { "Payment system", "Платіжна система", "Платежная система" }); }
        }

        /// <summary>
        /// "Картка"
        /// </summary>
        public static string Card
        {
            get { return Lang.Text(new[] { "Card", "Картка", "Карточка" }); }
        }

        /// <summary>
        /// "Одержувач"
        /// </summary>
        public static string Recipient
        {
            get { return Lang.Text(new[] { "Recipient", "Одержувач", "Получатель" }); }
        }

        /// <summary>
        /// "Спосіб оплати"
        /// </summary>
        public static string MethodPayment
        {
            get { return Lang.Text(new[] { "Method of payment", "Спосіб оплати", "Способ оплаты" }); }
        }

        /// <summary>
        /// "Оберіть рахунок"
        /// </summary>
        public static string SelectPaymentMethod
        {
            // Short account prompt, unlike Messages.SelectPaymentMethod, which is a full sentence
            // about choosing a flight; a call names the class to get the intended text.
            get { return Lang.Text(new[] { "Select an account", "Оберіть рахунок", "Выберите счёт" }); }
        }

        /// <summary>
        /// "Рахунок на сплату"
        /// </summary>
        public static string InvoiceForPayment
        {
            get { return Lang.Text(new[] { "Invoice for payment", "Рахунок на сплату", "Счет на оплату" }); }
        }

        /// <summary>
        /// "Сплатити за рахунок?"
        /// </summary>
        public static string ReallyPay
        {
            get { return Lang.Text(new[] { "Pay the bill?", "Сплатити за рахунок?", "Оплатить счет?" }); }
        }

        public static string Continue
        {
            // Every variant starts with a space and ends with a question mark, so it goes straight
            // after a finished sentence: "Saved." followed by this gives "Saved. Continue?" with
            // the English variant; adding another separator would double the space.
            get { return Lang.Text(new[] {" Continue?", " Продовжити?", " Продолжить?"}); }
        }


        public static string PaymentMethods(int value)
        {
            // Reads PaymentMethodsString on each call and puts the count after it with one space:
            // with the English variant and value 3 the result is "Payment methods 3". The label
            // does not change with the count, so 1 gives "Payment methods 1".
            return string.Format("{0} {1}", PaymentMethodsString, value.ToString());
        }

        public static string PaymentMethodsString
        {
            // Kept as its own property so the label can be shown without a count; PaymentMethods
            // builds on it.
            get { return Lang.Text(new[] { "Payment methods", "Способів оплати", "Способов оплаты" }); }
        }


        public static string Thousand
        {
            // Thousand, Million and Billion give suffix text only and do no scaling, so the caller
            // divides the amount itself; the English entries repeat K once, twice and three times.
            get { return Lang.Text(new[] { "K", "Тис", "Тыс" }); }
        }

        public static string Million
        {
            get { return Lang.Text(new[] { "KK", "Млн", "Млн" }); }
        }

        public static string Billion
        {
            // The Ukrainian and Russian entries are the same four-letter abbreviation, so only
            // English output differs.
            get { return Lang.Text(new[] { "KKK", "Млдр", "Млдр" }); }
        }

    }
}
