/*
 * Holds a country's two localized names with its phone and country codes; name returns nameru when
 * the current language is "RU" and nameua otherwise.
 */
using static Core.Common.JSON;

namespace Logic.Dictionaries.Structs
{
	public class Country
    {
        public string nameru;

        public string nameua;

        public string phone_code;

        public string code;

        [Ignore]
        public string name
        {
            get
            {
                return Language.Lang.Current == "RU" ? nameru : nameua;
            }
        }
    }
}
