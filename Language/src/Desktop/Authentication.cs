/*
 * Supplies the desktop client's texts for sign-in, registration, SMS confirmation, digital
 * signatures and password rules, each in three languages. Every property getter passes three
 * renderings to Lang.Text, in English, Ukrainian, Russian order, and returns its result. Nothing
 * is cached, so each read calls Lang.Text again. A few members build on others: the MinLen-style
 * methods format a prefix property, a number and the strCars unit, and HelperSMS2 and HelperSMS3
 * splice the NoConfirmationCode and OkButton texts into their sentences. Some members return image
 * file names instead of display text, and the class keeps no fields.
 */
using System;

namespace Language.Desktop
{
	/// <summary>
	/// Рядки, пов'язані з авторизацією.
	/// </summary>
	public static class Authentication
	{
		#region Demo
		public static string Demo
		{
			// The Ukrainian and Russian arguments are the same word, so only the English choice
			// gives a different result.
			get { return Lang.Text("Demo", "Демо", "Демо"); }
		}
		#endregion

		#region LogOrPhone
		public static string LogOrPhone 
		{
			// The three arguments are passed by position only, so they must stay in English,
			// Ukrainian, Russian order here as in every other call in this class; swapping two
			// would show a sentence in the wrong language.
			get { return Lang.Text("To continue, you must specify your phone number, which will be sent a confirmation code.", 
				"Для продовження роботи, Вам необхідно вказати свій номер телефону, на який буде відправлений код підтвердження.", 
                "Для продолжения работы, Вам необходимо указать Ваш номер телефона, на который будет отправлен код подтверждения."); }
		}
	    #endregion

		#region LogOrRegister
		public static string LogOrRegister 
		{
			// Each variant is two indented lines joined by Environment.NewLine, which is "\r\n" on
			// Windows and "\n" elsewhere, so the line endings of the returned text follow the
			// platform the program runs on.
			get { return Lang.Text(
"    To log in, log in, register or use the key signature." + Environment.NewLine + "    To explore the possibilities of the system, press Demo.",
"    Для входу в систему авторизуйтесь, зареєструйтесь або використовуйте ключ ЕЦП." + Environment.NewLine + "    Для знайомства з можливостями системи натисніть Демо.",
"    Для входа в систему авторизируйтесь, зарегистрируйтесь или используйте ключ ЭЦП." + Environment.NewLine + "    Для знакомства с возможностями системы нажмите Демо."); }
		}
#endregion

		#region TDLogOrRegister
		public static string TDLogOrRegister
        {
            get
            {
                // The second line of the Ukrainian and Russian texts is indented by nine spaces
                // against four on the first line; the English argument's second line holds only
                // its four leading spaces.
                return Lang.Text(
"    To log in or register" + Environment.NewLine + "    ",
"    Щоб розпочати робити водiєм, будь ласка" + Environment.NewLine + "         авторизуйтесь або зареєструйтесь.",
"    Для начала работы водителем, пожалуйста" + Environment.NewLine + "         авторизуйтесь или зарегестрируйтесь.");
            }
		}
		#endregion

		#region Caution
		public static string Caution 
		{
			get { return Lang.Text("Caution", "Увага!", "Внимание!"); }
		}
	    #endregion

		#region RecallPassword
		public static string RecallPassword 
		{
			// RecallPassword and WhenYouRegisterPhone are parallel sentences: one reports a code
			// already sent for password recovery, the other announces a code about to be sent for
			// phone confirmation.
			get { return Lang.Text("To recover your password we sent to your mobile phone message with the code", 
								   "Для відновлення паролю ми вислали на Ваш мобільний телефон повідомлення з кодом", 
                                   "Для восстановления пароля мы выслали на Ваш мобильный телефон сообщение с кодом"); }
		}
	    #endregion

		#region WhenYouRegisterPhone
		public static string WhenYouRegisterPhone 
		{
            get { return Lang.Text("To confirm the phone number we will send to your mobile phone message with the code", 
								   "Для підтвердження номера телефону ми надішлемо на Ваш мобільний телефон безкоштовне повідомлення з кодом", 
                                   "Для подтверждения номера телефона мы вышлем на Ваш мобильный телефон бесплатное сообщение с кодом"); }
		}
	    #endregion

		#region ForRegistrationShipping
		public static string ForRegistrationShipping 
		{
            get { return Lang.Text("For registration of shipping documents you need to register the owner of payment for the provision of information in the event of return", 
                                   "Для оформлення перевізних документів Вам необхідно зареєструвати власника платежу для надання інформації на випадок повернення", 
                                   "Для оформления перевозочных документов Вам необходимо зарегистрировать владельца платежа для предоставления информации на случай возврата"); }
		}
	    #endregion

		#region RegistrationSuccessfullyCompleted
		public static string RegistrationSuccessfullyCompleted 
		{
			// The Ukrainian and Russian texts speak of completed registration, while the English
			// text speaks of logging in; each variant is returned as written.
			get { return Lang.Text("Congratulations. You have successfully logged in!", 
								   "Вітаємо. Ви успішно зареєструвалися в системі!", 
								   "Поздравляем. Вы успешно зарегистрировались в системе!"); }
		}
	    #endregion

		#region NowYouCanUseThisPhone
		public static string NowYouCanUseThisPhone 
		{
			get { return Lang.Text("Now you can use this phone number for authorization.", 
								   "Тепер ви можете використовувати цей номер телефону для авторизації.", 
								   "Теперь вы можете использовать  этот номер телефона для авторизации."); }
		}
	    #endregion

		#region PhoneAdded
		public static string PhoneAdded 
		{
			get { return Lang.Text("Phone added.", 
								   "Телефон додано.", 
								   "Телефон добавлен."); }
		}
	    #endregion

		#region PhoneChanged
		public static string PhoneChanged 
		{
			get { return Lang.Text("Phone changed.", 
								   "Телефон змінено.", 
								   "Телефон изменен."); }
		}
	    #endregion

		#region YouAreAlreadyLoggedInAs
		public static string YouAreAlreadyLoggedInAs
		{
			get { return Lang.Text("You are already logged in as:", 
								   "Ви вже авторизовані в системі як:", 
								   "Вы уже авторизованы в системе как:"); }
		}
	    #endregion

		#region Email
		public static string Email 
		{
            // All three arguments are identical, yet the value still goes through Lang.Text like
            // every other member of the class.
            get { return Lang.Text("E-mail", "E-mail", "E-mail"); }
		}
	    #endregion

		#region Password
		public static string Password 
		{
            // Password and NoPasword pass identical triples but are separate members, so editing
            // one leaves the other unchanged.
            get { return Lang.Text("Password", "Пароль", "Пароль"); }
		}
        #endregion

		#region Enter
		public static string Enter 
		{
			// Enter and EnterOnSystem pass identical triples; both must be edited to keep them
			// alike.
			get { return Lang.Text("Login", 
								   "Вхід в систему", 
								   "Вход в систему"); }
		}
		#endregion

		#region OkButton
		public static string OkButton
		{
            // HelperSMS3 embeds this value in its instruction text, so changing the button label
            // here also changes that sentence.
            get { return Lang.Text("Enter", "Увійти", "Войти"); }
		}
	    #endregion

		#region SMSButton
		public static string SMSButton 
		{
            // HelperSMS1 quotes this button name as a literal of its own rather than reading this
            // property, so editing one does not update the other.
            get { return Lang.Text("Send SMS", "Відправити SMS", "Отправить SMS"); }
		}
		#endregion

		#region SMSAgainButton
		public static string SMSAgainButton 
		{
            get { return Lang.Text("Submit the code again", "Відправити код повторно", "Отправить код повторно"); }
		}
	    #endregion

		#region SMSTextConfirm
		public static string SMSTextConfirm 
		{
			get { return Lang.Text("was sent SMS with a confirmation code", 
								   "було вислано СМС з кодом підтвердження", 
								   "было выслано СМС с кодом подтверждения"); }
		}
	    #endregion

        #region OnTheNumber
        public static string OnTheNumber
        {
            get { return Lang.Text("On the number",
                                   "На номер",
                                   "На номер"); }
        }
        #endregion
        #region CancelButton
        public static string CancelButton
		{
            // EnterBack returns the same Ukrainian and Russian words as this member but "Back"
            // rather than "Cancel" in English.
            get { return Lang.Text("Cancel", "Відміна", "Отмена"); }
		}
		#endregion

		#region Register
		public static string Register 
		{
            get { return Lang.Text("Registration", "Реєстрація", "Регистрация"); }
		}
        #endregion

        #region Register2
        public static string Register2
        {
            get { return Lang.Text("Register", "Зарегистрируйтесь", "Зареєструйтеся"); }
        }
        #endregion

		#region RegisterButton
		public static string RegisterButton
        {
            get { return Lang.Text("Sign up", "Зареєструватися в системі", "Зарегистрироваться в системе"); }
		}
		#endregion

        #region RegisterButton2
        public static string RegisterButton2
        {
            get { return Lang.Text("Register", "Зареєструватися", "Зарегистрироваться"); }
        }
        #endregion

		#region IncorectPassword
		public static string IncorectPassword 
		{
            // IncorectPassword and WrongPass share their Ukrainian and Russian texts and differ
            // only in the English argument.
            get { return Lang.Text("Incorect password", "Невірний логін чи пароль", "Неверный логин или пароль"); }
		}
		#endregion

		#region NoCert
		public static string NoCert
		{
            get { return Lang.Text("You do not have the certificate", "У вас немає сертифіката", "У вас нету сертификата"); }
		}
		#endregion

		#region WrongPass
		public static string WrongPass 
		{
            get { return Lang.Text("Invalid password", "Невірний логін чи пароль", "Неверный логин или пароль"); }
		}
		#endregion

		#region WrongCertPass
		public static string WrongCertPass 
		{
            // WrongCertPass is kept separate from WrongPass because it refers to the password of
            // the secret key rather than the login password.
            get { return Lang.Text("Invalid password for secret key", "Невірний пароль секретного ключа", "Неверный пароль секретного ключа"); }
		}
		#endregion

		#region LoadCertsError
		public static string LoadCertsError 
		{
			get { return Lang.Text("Unable to download the certificate from certification authority. Try again later", 
								   "Не вдалося отримати сертифікат з центру сертифікації. Спробуйте пізніше", 
								   "Не удалось получить сертификат из центра сертификации. Попробуйте поздже"); }
		}
	    #endregion

		#region WrongCert
		public static string WrongCert 
		{
            get { return Lang.Text("Salvage certificate", "Пошкоджений сертифікат", "Поврежденный сертификат"); }
		}
		#endregion

		#region NoEmail
		public static string NoEmail 
		{
			get { return Lang.Text("E-mail or phone", 
								   "E-mail або телефон", 
								   "E-mail или телефон"); }
		}
	    #endregion

		#region ReminderPassword
		public static string ReminderPassword 
		{
			get { return Lang.Text("Reminder has been sent successfully. Verify your e-mail or phone", 
								   "Нагадування успішно відправлено. Перевірте Вашу пошту або телефон", 
								   "Напоминание успешно отправлено. Проверте Вашу почту или телефон"); }
		}
        #endregion

		#region IncorectEmail
		public static string IncorectEmail 
		{
            // NoEmail, IncorectEmail and NoPhoneNumber are field prompts and messages only; no
            // address or number is checked anywhere in this class.
            get { return Lang.Text("Invalid E-mail address", "Неправильна адреса електронної пошти", "Неверный адрес електронной почты"); }
		}
	    #endregion

		#region NoPhoneNumber
		public static string NoPhoneNumber 
		{
            get { return Lang.Text("Your cell phone number", "Ваш номер телефону", "Ваш номер телефона"); }
		}
		#endregion

		#region PhoneNumberPlaceholder
		public static string PhoneNumberPlaceholder 
		{
            // The placeholder is a literal mask in which zeros mark digit positions, and it is the
            // same in every language; nothing in this class parses or validates an entered number
            // against it.
            get { return Lang.Text("+38 (000) 000-0000", "+38 (000) 000-0000", "+38 (000) 000-0000"); }
		}
	    #endregion

		#region NoConfirmationCode
		public static string NoConfirmationCode 
		{
			// HelperSMS2 quotes this value as the name of the field the user types the code into,
			// so both texts change together.
			get { return Lang.Text("Confirmation code", 
								   "Код підтвердження", 
								   "Код подтверждения"); }
		}
	    #endregion

		#region NoPasword
		public static string NoPasword 
		{
            get { return Lang.Text("Password", "Пароль", "Пароль"); }
		}
		#endregion

		#region ECPPasword
		public static string ECPPasword
		{
            get { return Lang.Text("Enter the cignature password", "Введіть пароль ЕЦП...", "Введите пароль от ЭЦП..."); }
		}
	    #endregion

		#region ConfirmPassword
		public static string ConfirmPassword 
		{
			get { return Lang.Text("Confirm password", "Повторіть пароль", "Повторите пароль"); }
		}
		#endregion

		#region NewPassword
		public static string NewPassword 
		{
            get { return Lang.Text("New password", "Новий пароль", "Новый пароль"); }
		}
		#endregion

		#region TitleEnter
		public static string TitleEnter 
		{
			// TitleEnter is the short form "Вхід"/"Вход", while Enter and EnterOnSystem carry the
			// longer "into the system" wording.
			get { return Lang.Text("Enter", 
								   "Вхід", 
								   "Вход"); }
		}
	    #endregion

		#region FailedChangePass
		public static string FailedChangePass 
		{
			get { return Lang.Text("Failed to change password", 
								   "Не вдалося змінити пароль", 
								   "Не удалось изменить пароль"); }
		}
	    #endregion

		#region EnterOnSystem
		public static string EnterOnSystem 
		{
			get { return Lang.Text("Login", 
								   "Вхід в систему", 
								   "Вход в систему"); }
		}
		#endregion

		#region EnterBack
		public static string EnterBack 
		{
			// Despite its name, this member returns the same Ukrainian and Russian words as
			// CancelButton.
			get { return Lang.Text("Back", 
								   "Відміна", 
								   "Отмена"); }
		}
	    #endregion

		#region EnterFree
		public static string EnterFree 
		{
			get { return Lang.Text("Free entry", 
								   "Вільний вхід", 
                                   "Cвободный вход"); }
		}
	    #endregion

		#region TicketReserved
		public static string TicketReserved 
		{
            get { return Lang.Text("Ticket reserved!", "Квиток зарезервований!", "Билет зарезервирован!"); }
		}
		#endregion

		#region EnterOnLogin
		public static string EnterOnLogin 
		{
			get { return Lang.Text("Enter on login", 
								   "Вхід по логіну", 
								   "Вход по логину"); }
		}
	    #endregion

		#region EnterOnSMS
		public static string EnterOnSMS 
		{
			get { return Lang.Text("Enter on SMS", 
								   "Вхід по SMS", 
								   "Вход по SMS"); }
		}
	    #endregion

		#region Confirmation
		public static string Confirmation 
		{
			get { return Lang.Text("Confirmation", 
								   "Підтвердження", 
								   "Подтверждение"); }
		}
	    #endregion

		#region EnterOnEDS
		public static string EnterOnEDS 
		{
			get { return Lang.Text("Enter on EDS", 
								   "Вхід по ЕЦП", 
								   "Вход по ЭЦП"); }
		}
	    #endregion

		#region PasswordRecovery
		public static string PasswordRecovery 
		{
			get { return Lang.Text("Password recovery", 
								   "Відновлення паролю", 
								   "Восстановление пароля"); }
		}
	    #endregion

		#region EnterCodeSMS
		public static string EnterCodeSMS 
		{
			get { return Lang.Text("Enter the code of the SMS", 
								   "Введіть код з смс", 
								   "Введите код из смс"); }
		}
	    #endregion

		#region Authorization
		public static string Authorization 
		{
            get { return Lang.Text("Authorization", "Авторизація", "Авторизация"); }
		}
		#endregion

		#region Authorize
		public static string Authorize 
		{
            get { return Lang.Text("Authorize", "Авторизуйтесь", "Авторизируйтесь"); }
		}
		#endregion

		#region ErrRegistrationEmptyField
		public static string ErrRegistrationEmptyField 
		{
			get { return Lang.Text("Enter field values", 
								   "Введіть значення поля", 
								   "Введите значение поля"); }
		}
	    #endregion

		#region ErrRegistrationDoublePwd
		public static string ErrRegistrationDoublePwd 
		{
			get { return Lang.Text("Passwords do not match", 
								   "Паролі не співпадають", 
								   "Пароли не совпадают"); }
		}
        #endregion

		#region strCars
		public static string strCars 
		{
            // Unit suffix appended by MinLen, MaxLen, MinCntNumbers, MinCntLowerLetters and
            // MinCntUpperLetters; MinCntSpecChars does not use it. The bracketed ending avoids
            // choosing a plural form for each number.
            get { return Lang.Text("character(s)", "символ(ів)", "символ(ов)"); }
		}
		#endregion

		#region strMinLen
		public static string strMinLen 
		{
            get { return Lang.Text("The minimum length of the password", "Мінімальна довжина пароля", "Минимальная длина пароля"); }
		}
		#endregion

		#region MinLen(int iterator)
		/// <summary>
		/// Joins strMinLen, the number and strCars with single spaces. For example, when the
		/// English variants are the ones Lang.Text yields, MinLen(8) gives "The minimum length of
		/// the password 8 character(s)". The number is formatted by string.Format with the current
		/// culture and is not range-checked, so 0 or -1 is printed as given.
		/// </summary>
		public static string MinLen(int iterator) 
		{
            return string.Format("{0} {1} {2}", strMinLen, iterator, strCars);
		}
		#endregion

		#region strMaxLen
		public static string strMaxLen 
		{
            get { return Lang.Text("The maximum length of the password", "Максимальна довжина пароля", "Максимальная длина пароля"); }
		}
        #endregion

		#region MaxLen(int iterator)
		public static string MaxLen(int iterator) 
		{
            // Same three-part pattern as MinLen. For example, with the Ukrainian variants
            // MaxLen(16) gives "Максимальна довжина пароля 16 символ(ів)".
            return string.Format("{0} {1} {2}", strMaxLen, iterator, strCars);
		}
        #endregion

        #region strMinCntNumbers
        public static string strMinCntNumbers 
		{
            get { return Lang.Text("The minimum number of digits in the password", "Мінімальна кількість цифр в паролі", "Минимальное количество цифр в пароле"); }
		}
        #endregion

        #region MinCntNumbers(int iterator)
        public static string MinCntNumbers(int iterator) 
		{
            // Both property reads happen inside this call, so the result reflects whatever
            // Lang.Text yields for strMinCntNumbers and strCars at the moment of the call.
            return string.Format("{0} {1} {2}", strMinCntNumbers, iterator, strCars);
		}
        #endregion

        #region strMinCntLowerLetters
        public static string strMinCntLowerLetters 
		{
            get { return Lang.Text("The minimum number of lowercase letters", "Мінімальна кількість букв в нижньому регістрі", "Минимальное количество букв в нижнем регистре"); }
		}
		#endregion

		#region MinCntLowerLetters(int iterator)
		public static string MinCntLowerLetters(int iterator) 
		{
            // Same format as MinLen, with strMinCntLowerLetters as the prefix; for example, with
            // English, MinCntLowerLetters(1) gives "The minimum number of lowercase letters 1
            // character(s)".
            return string.Format("{0} {1} {2}", strMinCntLowerLetters, iterator, strCars);
		}
		#endregion

		#region strMinCntUpperLetters
		public static string strMinCntUpperLetters 
		{
			get { return Lang.Text("The minimum number of letters to upper case", 
								   "Мінімальна кількість букв у верхньому регістрі", 
								   "Минимальное количество букв в верхнем регистре"); }
		}
        #endregion

		#region MinCntUpperLetters(int iterator)
		public static string MinCntUpperLetters(int iterator) 
		{
            // Same format as MinLen, with strMinCntUpperLetters as the prefix and strCars as the
            // unit.
            return string.Format("{0} {1} {2}", strMinCntUpperLetters, iterator, strCars);
		}
		#endregion

		#region strMinCntSpecChars
		public static string strMinCntSpecChars 
		{
			get { return Lang.Text("The minimum number of special characters", 
								   "Мінімальна кількість спецсимволов", 
								   "Минимальное количество спецсимволов"); }
		}
	    #endregion

		#region MinCntSpecChars(int iterator)
		public static string MinCntSpecChars(int iterator) 
		{
            // Only two placeholders are formatted here, so the result ends with the number and
            // carries no unit word. For example, with English, MinCntSpecChars(2) gives "The
            // minimum number of special characters 2".
            return string.Format("{0} {1}", strMinCntSpecChars, iterator);
		}
		#endregion

		#region PasswordRules
		public static string PasswordRules 
		{
			get { return Lang.Text("Passwordsecurity rules", 
								   "Правила безпеки пароля", 
								   "Правила безопасности пароля"); }
		}
	    #endregion

		#region ErrRegistrationPwd
		public static string ErrRegistrationPwd 
		{
			// The 3-16 range is written into the text itself and is not tied to the numbers passed
			// to MinLen or MaxLen, so changing the allowed lengths means editing these three
			// strings as well.
			get { return Lang.Text("Allowed password length 3-16 characters", 
								   "Допускається пароль довжиною 3-16 символів", 
								   "Допускается пароль длиной 3-16 символов"); }
		}
        #endregion

		#region ForgottenPassword
		public static string ForgottenPassword 
		{
			get { return Lang.Text("ForgottenPassword?", 
								   "Забули пароль?", 
								   "Забыли пароль?"); }
		}
		#endregion

		#region RegDriver
		public static string RegDriver 
		{
			get { return Lang.Text("Become a driver", 
								   "Стати водiєм", 
								   "Стать водителем"); }
		}
	    #endregion

		#region AskChangePassword
		public static string AskChangePassword 
		{
			get { return Lang.Text("Do you want change password?", 
								   "Ви хочете змінити пароль?", 
								   "Вы хотите изменить пароль?"); }
		}
	    #endregion

		#region ChangePasswordSeccess
		public static string ChangePasswordSeccess 
		{
			get { return Lang.Text("Password changed and sent to you by email", 
								   "Пароль змінений і висланий вам по електронній пошті", 
								   "Пароль изменен и выслан вам по электронной почте"); }
		}
	    #endregion

		#region ImgLogin
		public static string ImgLogin
		{
			// Returns a file name rather than display text, so each slot holds the name of an
			// image and the value depends on which of the three Lang.Text picks.
			get { return Lang.Text("log_ru.png", "log_ua.png", "log_ru.png"); }
		}
	    #endregion

		#region ImgRegistration
		public static string ImgRegistration
		{
			// Each language slot names its own registration image, following the same file-name
			// pattern as ImgLogin.
			get { return Lang.Text("reg_en.png", "reg_ua.png", "reg_ru.png"); }
		}
	    #endregion

		#region PdfAboutECP
		public static string PdfAboutECP
		{
			// Also returns image file names, chosen per language in the same way as ImgLogin and
			// ImgRegistration.
			get { return Lang.Text("reg_ua.png", "key_ua.png", "key_ru.png"); }
		}
	    #endregion

		#region Flag
		public static string Flag
		{
			// Each slot holds a short label for its language, written in that language itself, so
			// the result always names the language whose variant was picked.
			get { return Lang.Text("Eng", "Укр", "Рус"); }
		}
		#endregion

		#region MainMenu
		public static string MainMenu
		{
			get { return Lang.Text("Main menu", 
								   "Головне меню", 
								   "Главное меню"); }
		}
		#endregion

		#region Language
		public static string Language
		{
			// Like Flag, but with the full name of each language in its own language, for example
			// "Українська" in the Ukrainian slot.
			get { return Lang.Text("English", "Українська", "Русский"); }
		}
		#endregion

		#region DoNotShow
		public static string DoNotShow
		{
			get { return Lang.Text("Do not show", 
								   "Не показувати більше", 
								   "Не показывать"); }
		}
	    #endregion

		#region Attention
		public static string Attention
		{
			get { return Lang.Text("Dear user!", "Шановний користувач!", "Уважаемый пользователь!"); }
		}
		#endregion

		#region ToPurchaseTickets
		public static string ToPurchaseTickets
        {
            get { return Lang.Text("To purchase tickets and reservations you must register or log into an existing account", "Для покупки і бронювання квитків Вам необхідно зареєструватися або увійти під існуючим обліковим записом", "Для покупки и бронирования билетов Вам необходимо зарегистрироваться или войти под существующей учетной записью"); }
		}
		#endregion

		#region CertificatesNotFound
		public static string CertificatesNotFound 
		{
			// CertificatesNotFound, ObtainCertificate, StepsCertificate and HowDoIBuy read as a
			// sequence of sentences about getting an electronic digital signature.
			get { return Lang.Text("We need to add your electronic digital signature in order to continue.", 
								   "Для подальшої роботи необхідно додати Ваш електронний цифровий підпис.", 
								   "Для дальнейшей работы необходимо добавить Вашу личную электронную цифровую подпись."); }
		}
	    #endregion

		#region ObtainCertificate
		public static string ObtainCertificate 
		{
			// The inner quotation marks are escaped with \" so that the button and organisation
			// names appear in quotes in the returned text.
			get { return Lang.Text("You can set an existing signature or order a new one by clicking the \"Continue\". You can also get a digital signature, contact your nearest ACA \"Ukraine\". You will be required to provide:", 
								   "Ви можете встановити вже наявний ЕЦП або замовити новий, натиснувши \"Продовжити\". Також, Ви можете отримати ЕЦП, звернувшись до найближчого представництва АЦСК \"Україна\". Вам буде необхідно надати:", 
								   "Вы можете установить уже имеющуюся ЭЦП или заказать новую, нажав \"Продолжить\". Также Вы можете получить ЭЦП, обратившись в ближайшее представительство АЦСК \"Украина\". Вам будет необходимо предоставить:"); }
		}
	    #endregion

		#region StepsCertificate
		public static string StepsCertificate 
		{
			get { return Lang.Text("In order to purchase a digital signature is necessary:", 
								   "Для того щоб придбати електронний цифровий підпис необхідно:", 
								   "Для того чтобы приобрести электронную цифровую подпись необходимо:"); }
		}
	    #endregion

		#region HowDoIBuy
		public static string HowDoIBuy 
		{
			// Builds a list whose items start with " - " and are joined with Environment.NewLine.
			// The Ukrainian and Russian variants wrap the second item onto a third line with a
			// three-space continuation indent, while the English variant keeps it on one line.
			get { return Lang.Text(" - passport" + Environment.NewLine + " - help with identification code.", 
								   " - паспорт" + Environment.NewLine + " - довідку про присвоєння" + Environment.NewLine + "   ідентифікаційного коду.", 
								   " - паспорт" + Environment.NewLine + " - справку о присвоении" + Environment.NewLine + "   идентификационного кода."); }
		}
        #endregion

		#region DopBuy
		public static string DopBuy 
		{
			get { return Lang.Text("For more information, please call: (000) 000-00-00,01 (hours)", 
								   "За детальною інформацією звертайтесь за тел:(000)000-00-00,01 (цілодобово)", 
								   "За детальной информацией обращайтесь по тел: (000) 000-00-00,01 (круглосуточно)"); }
		}
	    #endregion

		#region GetAccountAt
		public static string GetAccountAt 
		{
			get { return Lang.Text("Get an account at", 
								   "Отримати рахунок на сайті", 
								   "Получить счет на сайте"); }
		}
	    #endregion

		#region OrderPhone
		public static string OrderPhone 
		{
			get { return Lang.Text("Order by phone", 
								   "Замовити по телефону", 
								   "Заказать по телефону"); }
		}
	    #endregion

		#region PurchasedFromDealers
		public static string PurchasedFromDealers 
		{
			get { return Lang.Text("Purchased from our dealers", 
								   "Придбати у наших дилерів", 
								   "Приобрести у наших дилеров"); }
		}
		#endregion

		#region PurchaseAuthorization
		public static string PurchaseAuthorization 
		{
			get { return Lang.Text("Authorization required", 
								   "Потрібна авторизація", 
								   "Требуется авторизация"); }
		}
	    #endregion

		#region PurchaseAuthorizationTicket
		public static string PurchaseAuthorizationTicket 
		{
			// PurchaseAuthorization is the short heading and PurchaseAuthorizationTicket the full
			// explanation; the two are separate members.
			get { return Lang.Text("To purchase a ticket you need to login. If you already have an account, please register.", 
								   "Для придбання квитка потрібно авторизуватися. Якщо у Вас ще немає облікового запису, будь ласка зареєструйтесь.", 
								   "Для приобретения билета нужно авторизоваться. Если у Вас еще нет учетной записи, пожалуйста зарегистрируйтесь."); }
		}
        #endregion

        #region HelperSMS1
        public static string HelperSMS1
        {
            // The quoted button name here is written literally in each language instead of being
            // read from SMSButton.
            get { return Lang.Text("Check your phone number and press \"Send SMS\" button", "Перевірте свій номер телефону для відправки SMS. Натисніть кнопку \"Відправити SMS\"", "Проверьте свой номер телефона для отправки SMS. Нажмите кнопку \"Отправить SMS\""); }
        }
        #endregion

        #region HelperSMS2
        public static string HelperSMS2
        {
            // NoConfirmationCode is read three times while the arguments are built, before
            // Lang.Text picks one of them, so all three variants quote the same field name. For
            // example, if NoConfirmationCode yields "Код підтвердження", the English variant
            // quotes that same Ukrainian text.
            get { return Lang.Text("Enter the password from SMS to the field \"" + NoConfirmationCode + "\"", "Введіть пароль із отриманого SMS в поле \"" + NoConfirmationCode + "\"", "Введите пароль из полученного SMS в поле \"" + NoConfirmationCode + "\""); }
        }
        #endregion

        #region HelperSMS3
        public static string HelperSMS3
        {
            // OkButton is read three times while the arguments are built, so every variant quotes
            // the same button text. For example, if OkButton yields "Увійти", the English result
            // reads Press "Увійти" button.
            get { return Lang.Text("Press \"" + OkButton + "\" button", "Натисніть кнопку \"" + OkButton + "\"", "Нажмите кнопку \"" + OkButton + "\""); }
        }
        #endregion

        #region HelperSMS4
        public static string HelperSMS4
        {
            get { return Lang.Text("You can use your phone number and the password for login to \"YouTime\" next time.", "Ви можете використовувати свій номер телефону та пароль для входу в \"ТвійЧас\" наступного разу.", "Вы можете использовать свой номер телефона и пароль для входа в \"ТвійЧас\" в следующий раз."); }
        }
        #endregion

        #region SMSHasBeenSent
        public static string SMSHasBeenSent
        {
            // SMSHasBeenSent and SMSHasNotBeenSent form a success and failure pair; the Ukrainian
            // and Russian failure text reads as "SMS sending error".
            get { return Lang.Text("SMS has been sent successfully.", "SMS на Ваш номер відправлено.", "SMS на Ваш номер отправлен."); }
        }
        #endregion

        #region SMSHasNotBeenSent
        public static string SMSHasNotBeenSent
        {
            get { return Lang.Text("SMS has not been sent.", "Помилка відправки SMS.", "Ошибка отправки SMS."); }
        }
        #endregion

        #region ServerSelect
        public static string ServerSelect
        {
            // The prompt for choosing a server; ServerTest and ServerProd hold one-word labels in
            // Ukrainian and Russian but two-word labels in English.
            get { return Lang.Text("Select the server", "Оберіть сервер", "Выберите сервер"); }
        }
        #endregion

        #region ServerTest
        public static string ServerTest
        {
            get { return Lang.Text("Test server", "Тестовий", "Тестовый"); }
        }
        #endregion

        #region ServerProd
        public static string ServerProd
        {
            // The Ukrainian and Russian labels describe the production server as "published",
            // while the English label says "Production server".
            get { return Lang.Text("Production server", "Опублікований", "Опубликованный"); }
        }
		#endregion
	}
}
