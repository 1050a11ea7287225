/*
 * Supplies validation error texts, each a static property that builds a new three-entry array,
 * English then Ukrainian then Russian, on every read and returns what Lang.Text picks; nothing is
 * cached.
 */
namespace Language
{
    public static class Validation
    {
        public static string NotEmpty
        {
            // Lowercase tail meant to follow a field name, like Messages.CanNotBeEmpty; the two
            // hold differently worded text, so messages built from each do not match.
            get { return Lang.Text(new[] {"can`t be empty", "не може бути пустим", "не может быть пустым",}); }
        }

        /// <summary>
        /// Ім'я не може бути порожнім
        /// </summary>
        public static string NameNotEmpty
        {
            // A complete sentence with the field name included, unlike NotEmpty, so it is shown on
            // its own rather than appended.
            get { return Lang.Text(new[] {"Name can not be empty", "Ім'я не може бути порожнім", "Имя не может быть пустым",}); }
        }

        /// <summary>
        /// Некоректна e-mail адресса
        /// </summary>
        public static string WrongEmail
        {
            get
            {
                return Lang.Text(new[]
                                     {
                                         "Wrong e-mail adress",
                                         "Некоректна e-mail адресса",
                                         "Некоректный адрес e-mail",
                                     });
            }
        }

        /// <summary>
        /// Невірно вказано номер телефону, номер повинен мати формат (098) 111-1111
        /// </summary>
        public static string WrongPhone
        {
            get
            {
                // The sample number in parentheses is the same in all three variants; the text
                // only describes the format and checks nothing itself.
                return Lang.Text(new[]
                                     {
                                         "Incorrect telephone number must be in the format (098) 111-1111",
                                         "Невірно вказано номер телефону, номер повинен мати формат (098) 111-1111",
                                         "Неверно указан номер телефона, номер должен иметь формат (098) 111-1111",
                                     });
            }
        }

        /// <summary>
        /// В якості логіна повинен бути вказаний емейл або телефон. Перевірте введені Вами дані.
        /// </summary>
        public static string WrongCorrect
        {
            get
            {
                // The text tells the user a login must be an email or a phone; it checks nothing
                // itself and names no field.
                return Lang.Text(new[]
                                     {
                                         "As a login must be specified email or phone. Check your entries.",
                                         "В якості логіна повинен бути вказаний емейл або телефон. Перевірте введені Вами дані.",
                                         "В качестве логина должен быть указан емейл или телефон. Проверьте введенные Вами данные.",
                                     });
            }
        }

        /// <summary>
        /// Необхідно заповнити всі дані про пасажирів
        /// </summary>
        public static string PleaseFillAllPassengerData
        {
            get
            {
                // Asks for all passenger data at once and names no particular field, so a caller
                // that knows the missing field must report it separately.
                return Lang.Text(new[]
                                     {
                                         "Please fill in all passenger data", 
                                         "Необхідно заповнити всі дані про пасажирів",
                                         "Необходимо заполнить все данные о пассажирах",
                                     });
            }
        }
    }
}
