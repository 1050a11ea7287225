/*
 * Supplies the help line about meeting all conditions, passing Lang.Text a new array of three
 * language variants on each read; nothing is cached here.
 */
namespace Language
{
    public static class HelpText
    {
        public static string IfAllConditions
        {
            get
            {
                return Lang.Text(new[]
                                     {
                                         "If all conditions are met button will pay",
                                         "При виконанні всіх умов з'явиться кнопка придбати",
                                         "При выполнении всех условий появится кнопка оплатить",
                                     });
            }
        }
    }
}
