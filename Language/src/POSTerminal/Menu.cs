/*
 * Supplies localized captions for the point-of-sale menus, product directory, check delivery,
 * signing gateway and cash shift screens. Each static property builds a new array of three texts
 * ordered English, Ukrainian, Russian and returns the result of Lang.Text for it, so the text is
 * looked up on every read rather than stored. The properties do not depend on one another and can
 * be read in any order. A few end in a colon and a space so a caller can append a value.
 */
namespace Language.POSTerminal
{
	/// <summary>
	/// Declared as an ordinary class, but every member is static, so it is used through the type
	/// name and an instance would carry no state of its own.
	/// </summary>
	public class Menu
   {
        /// <summary>
        /// Status and error messages for scanning and outlet lists. These are full sentences or
        /// exclamations, unlike the short menu captions further down.
        /// </summary>
        public static string Signed { get { return Lang.Text(new [] { "Signed by certificates", "Підписано сертифікатами",  "Подписано сертификатами" });} }
        public static string NoOutlets { get { return Lang.Text(new [] { "No outlets!", "Торгові точки відсутні!",  "Торговые точки отсутствуют!" });} } 
        public static string CanNotParseCode { get { return Lang.Text(new [] { "Can not parse code!", "Неможливо розпізнати код!",  "Невозможно распознать код" });} } 
        public static string CanNotRecognizeTheBarcode { get { return Lang.Text(new [] { "Can not recognize the barcode", "Неможливо розпізнати штрих код",  "Невозможно распознать штрих код" });} }
        public static string AddItem { get { return Lang.Text(new [] { "Add item", "Додати товар",  "Добавить товар" });} }

        /// <summary>
        /// From here, section titles come in pairs: a short caption, and a property with the same
        /// name plus Comm that holds a longer description of that section. A new section would
        /// follow the same two-property pattern.
        /// </summary>
        public static string IncomeExpense { get { return Lang.Text(new [] { "Cash", "Грошові кошти", "Денежные средства" });} }
        public static string IncomeExpenseComm { get { return Lang.Text(new [] { "Incoms, Expanses and audit", "Доходи, видатки та книга обліку",  "Доходы, расходы и книга учета" });} }

        /// <summary>
        /// The caption is short only in English. The Ukrainian and Russian entries speak of taxes,
        /// payments and reporting, so the three texts are not always literal translations of each
        /// other.
        /// </summary>
        public static string Reports { get { return Lang.Text(new [] { "Reports", "Податки, платежі, звітність", "Налоги, платежи, отчетность" });} }
        public static string ReportsComm { get { return Lang.Text(new [] { "Reports and schedules", "Календар звітності та подій",  "Календарь отчетности и событий" });} }

        public static string Salary { get { return Lang.Text(new [] { "Salary", "Зарплата", "Зарплата" });} }
        public static string SalaryComm { get { return Lang.Text(new [] { "Salary and personel", "Облік персоналу та заробітної плати",  "Учет персонала и заработной платы" });} }

        public static string Storehouse { get { return Lang.Text(new [] { "Storehouse", "Склад та торгівля", "Склад и торговля" });} }
        public static string StorehouseComm { get { return Lang.Text(new [] { "Storehouse, goods and trading", "Склад, товари, послуги та торгівля",  "Склад, товары, услуги и торглвля" });} }

        /// <summary>
        /// Captions for the sales workflow: checks, archive, journal and the two kinds of shift
        /// report. X-report and Z-report are separate entries, and BuildZ_report is the action
        /// label rather than the title.
        /// </summary>
        public static string Contracts { get { return Lang.Text(new[] { "Contracts", "Угоди", "Договоры" }); } }
        public static string POS_terminal { get { return Lang.Text(new [] { "POS-terminal", "POS-термінал", "POS-терминал" });} }
        public static string Sale { get { return Lang.Text(new [] { "Sale", "Продаж", "Продажа" });} }
        public static string Newcheck { get { return Lang.Text(new [] { "New check", "Новий чек", "Новый чек" });} }
        public static string Addcheck { get { return Lang.Text(new [] { "Add check", "Додати чек", "Добавить чек" });} }
        public static string Archive { get { return Lang.Text(new [] { "Archive", "Архів", "Архив" });} }
        public static string Analytics { get { return Lang.Text(new [] { "Analytics", "Аналітика", "Аналитика" });} }
        public static string Check { get { return Lang.Text(new [] { "Check", "Чек", "Чек" });} }
        public static string Nomenclature { get { return Lang.Text(new [] { "Nomenclature", "Номенклатура", "Номенклатура" });} }
        public static string Saleshistory { get { return Lang.Text(new [] { "Sales history", "Історія продажів", "История продаж" });} }
        public static string Journal { get { return Lang.Text(new [] { "Journal", "Журнал", "Журнал" });} }
        public static string X_report { get { return Lang.Text(new [] { "X-report", "X-звіт", "X-отчет" });} }
        public static string BuildZ_report { get { return Lang.Text(new [] { "Build Z-report", "Сформувати Z-звіт", "Сформировать Z-отчет" });} }
        public static string Z_report { get { return Lang.Text(new [] { "Z-report", "Z-звіт", "Z-отчет" });} }
        /// <summary>
        /// ContractsComm sits apart from Contracts but plays the same description role as the other
        /// Comm properties.
        /// </summary>
        public static string ContractsComm { get { return Lang.Text(new [] { "Contracts and accounting", "Угоди та розрахунки", "Договора и расчеты" });} }
        public static string Agents { get { return Lang.Text(new [] { "Contracting parties", "Контрагенти", "Контрагенты"});}}
        public static string Settings { get { return Lang.Text(new [] { "Settings", "Налаштуваня", "Настройки" });} }
        public static string Incoming { get { return Lang.Text(new [] { "Incoming", "Надходження", "Приход" });} }
        public static string Move { get { return Lang.Text(new [] { "Move", "Переміщення", "Перемещение" });} }
        public static string Residues { get { return Lang.Text(new [] { "Residues", "Залишки", "Остатки" });} }
        public static string MovementOfTheGoods { get { return Lang.Text(new [] { "Movement of the goods", "Рух по товару", "Движение по товару" });} }

        /// <summary>
        /// Labels for the product directory and the new-product form. Name and Barcode are field
        /// headings, and the two Enter properties are the matching input prompts.
        /// </summary>
        public static string Directories { get { return Lang.Text(new [] { "Directories", "Довідники", "Справочники" });} }
        public static string Product { get { return Lang.Text(new [] { "Product", "Товари", "Товары" });} }
        public static string Warehouses { get { return Lang.Text(new [] { "Warehouses", "Склади", "Склады" });} }
        public static string Name { get { return Lang.Text(new [] { "Name", "Найменування", "Наименование" });} }
        public static string Barcode { get { return Lang.Text(new [] { "Barcode", "Штрих-код", "Штрих-код" });} }
        public static string WaresInfo { get { return Lang.Text(new [] { "Wares info", "Товар", "Товар" });} }  // в 1с - Информация о товарах
        public static string Newproduct { get { return Lang.Text(new [] { "New product", "Новий товар", "Новый товар" });} }
        public static string Enterthenameoftheproduct { get { return Lang.Text(new [] { "Enter the name", "Введіть найменування", "Введите наименование" });} }
        public static string Enterthebarcodeofgoods { get { return Lang.Text(new [] { "Enter the barcode", "Введіть штрих-код", "Введите штрих-код" });} }

        /// <summary>
        /// Ways of handing a check to a customer. Entries such as SMS repeat the same text in all
        /// three positions because the term is not translated, yet they still pass through
        /// Lang.Text like the rest.
        /// </summary>
        public static string QR_codecheck { get { return Lang.Text(new [] { "QR-code check", "QR-код чека", "QR-код чека" });} }
        public static string Transfertoe_mail { get { return Lang.Text(new [] { "Transfer to e-mail", "Передати на Е-Mail", "Передать на Е-Mail" });} }
        public static string E_mail { get { return Lang.Text(new [] { "E-mail", "Е-Mail", "Е-Mail" });} }
        public static string Print { get { return Lang.Text(new [] { "Print", "Друк", "Печать" });} }
        public static string SMS { get { return Lang.Text(new [] { "SMS", "SMS", "SMS" });} }
        public static string TransfertoViber { get { return Lang.Text(new [] { "Transfer to Viber", "Передати в Viber", "Передать в Viber" });} }
        public static string Viber { get { return Lang.Text(new [] { "Viber", "Viber", "Viber" });} }
        public static string Checkforabuyer { get { return Lang.Text(new [] { "Check for a buyer", "Чек для покупця", "Чек для покупателя" });} }

        /// <summary>
        /// Texts for electronic signatures and the state fiscal gateway. GatewayGFSUkraine and
        /// CheckDFSU give the authority's abbreviation in each language's own form.
        /// </summary>
        public static string EDS { get { return Lang.Text(new[] { "EDS", "ЕЦП", "ЭЦП" }); } }
        public static string Gateway { get { return Lang.Text(new [] { "Gateway", "Шлюз", "Шлюз" });} }
        public static string Obtainacertificatesignature { get { return Lang.Text(new [] { "Obtain a certificate signature", "Отримати сертифікат ЕЦП", "Получить сертификат ЭЦП" });} }
        public static string Getalistofchecks { get { return Lang.Text(new [] { "Get a list of checks", "Отримати список чеків", "Получить список чеков" });} }
        public static string Notspecified { get { return Lang.Text(new [] { "Not specified", "Не вказано", "Не указано" });} }
        public static string Thecheckissuccessfullyenteredintheregister { get { return Lang.Text(new [] { "The check is successfully entered in the register", "Чек успішно занесено до реєстру", "Чек успешно занесен в реестр" });} }
        /// <summary>
        /// Tel ends with a period and no space, so a caller joining it to a number has to add the
        /// separator itself.
        /// </summary>
        public static string Tel { get { return Lang.Text(new [] { "Tel.", "Тел.","Тел."});}}
        public static string Enteryouremailaddress { get { return Lang.Text(new [] { "Enter your email address", "Введіть електрону адресу", "Введите электронный адрес" });} }
        public static string Enterthephonenumber { get { return Lang.Text(new [] { "Enter the phone number", "Введіть номер телефону", "Введите номер телефона" });} }
        public static string GatewayGFSUkraine { get { return Lang.Text(new [] { "Gateway GFS Ukraine", "Шлюз ДФС України", "Шлюз ГФС Украины" });} }
        public static string Enteraddress { get { return Lang.Text(new [] { "Enter address", "Введіть адресу", "Введите адрес" });} }
        public static string FiscalizationconfirmedGFSU { get { return Lang.Text(new [] { "Fiscalization confirmed GFSU", "Фіскалізація підтверджена ДФСУ", "Фискализация подтверждена ГФСУ" });} }
        public static string TheShiftClosed { get { return Lang.Text(new[] { "The shift is closed!", "Зміну закрито!", "Смену закрыто!" }); } }
        public static string Entercodecheck { get { return Lang.Text(new [] { "Enter code check", "Введіть код чека", "Введите код чека" });} }
        public static string ScanQR_codecheck { get { return Lang.Text(new [] { "Scan the QR-code check", "Скануйте QR-код чека", "Сканируйте QR-код чека" });} }
        /// <summary>
        /// A second, longer scanning instruction next to ScanQR_codecheck. The two are independent
        /// properties, so a screen may show either or both.
        /// </summary>
        public static string ScanQR_codecheck2 { get { return Lang.Text(new [] { "Aim the camera so that the QR-code check register hit in the scanner", "Наведіть камеру так, щоб QR-код чека потрапив у поле сканера", "Наведите камеру так, чтобы QR-код чека попал в поле сканера" });} }
        public static string CheckDFSU { get { return Lang.Text(new [] { "Check DFSU", "Чек ДФСУ", "Чек ГФСУ" });} }

        /// <summary>
        /// Shift and cashbox captions. OpenShift and CloseShift carry status-style texts in
        /// Ukrainian and Russian, while OpenTheShift and CloseTheShift carry imperative labels, so
        /// choose the property by the wording you need, not by its name alone.
        /// </summary>
        public static string PointOfSale { get { return Lang.Text(new [] { "Point of sale", "Точки продажу", "Точки продаж" });} }
        public static string Cashboxes { get { return Lang.Text(new [] { "Cashbox", "Каси", "Кассы" });} }
        public static string Cashbox { get { return Lang.Text(new [] { "Cashbox", "Каса", "Каса" });} }
        public static string OpenShift { get { return Lang.Text(new [] { "Open shift", "Зміна відкрита", "Смена открыта" });} }
        public static string CloseShift { get { return Lang.Text(new [] { "Close shift", "Зміна закрита", "Смена закрыта" });} }
        /// <summary>
        /// Ends in a colon and a space in all three languages, so the caller can append the name of
        /// whoever already works at the cashbox directly after it.
        /// </summary>
        public static string ForTheCashierAlreadyWorking { get { return Lang.Text(new [] { "You can not choose this cash register. Behind it already works: ", "Ви не можете обрати цю касу. За нею вже працює: ", "Вы не можете выбрать эту кассу. За ней уже работает: " });} }
        /// <summary>
        /// OpenTheShiftDialog and the two Z-report prompts below are confirmation questions ending
        /// in a question mark, distinct from the plain action labels around them.
        /// </summary>
        public static string OpenTheShiftDialog { get { return Lang.Text(new [] { "Open the shift?", "Відкрити зміну?", "Открыть смену?" });} }
        public static string OpenTheShift { get { return Lang.Text(new [] { "Open shift", "Відкрити зміну", "Открыть смену" });} }
        public static string CloseTheShift { get { return Lang.Text(new [] { "Close shift", "Закрити зміну", "Закрыть смену" });} }
        public static string FormZReportAndCloseTheShift { get { return Lang.Text(new [] { "Form a Z-report and close the shift?", "Сформувати Z-звіт і закрити зміну?", "Сформировать Z-отчет и закрыть смену?" });} }
        public static string FormZReportSalesHistory { get { return Lang.Text(new [] { "Form a Z-report and reset the sales history?", "Сформувати Z-звіт і обнулити історію продажу?", "Сформировать Z-отчет и обнулить историю продаж?" });} }
        public static string TheMagazineAlreadyHasThisReceipt { get { return Lang.Text(new [] { "The magazine already has this receipt!", "У журналі вже є цей чек!", "В журнале уже есть этот чек!" });} }
        /// <summary>
        /// Also ends with a colon and a space in each language, so a fiscal number can be
        /// concatenated right after it.
        /// </summary>
        public static string FiscalNumber { get { return Lang.Text(new [] { "Fiscal number: ", "Фіскальний номер: ", "Фискальный номер: " });} }
        public static string OpeningShift { get { return Lang.Text(new [] { "Opening shift", "Відкриття зміни", "Открытие смены" });} }
        public static string ClosingShift { get { return Lang.Text(new [] { "Closing the shift", "Закриття зміни", "Закрытие смены" });} }
        public static string TheGoodsAreAlreadyOnTheListOfItems { get { return Lang.Text(new [] { "The goods are already on the list of items!", "Товар вже знаходитися в списку номенклатури!", "Товар уже находиться в списке номенклатуры!" });} }
        /// <summary>
        /// Not-found messages for fiscal checks and Z-reports end in an exclamation mark in all
        /// three texts.
        /// </summary>
        public static string FiscalCheckIsNotFound { get { return Lang.Text(new [] { "A fiscal check is not found!", "Фіскальний чек не знайдено!", "Фискальный чек не найден!" });} }
        public static string ZReportIsNotFound { get { return Lang.Text(new [] { "Z-report not found!", "Z-звіт не знайдено!", "Z-отчет не найден!" });} }
        
   }
}
