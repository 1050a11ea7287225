/*
 * Builds a CookieCollection from every Set-Cookie header, in which several cookies may share one
 * header, separated by commas. Only name, value, domain, path and expires are copied; other
 * attributes are ignored.
 */
using System;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;

namespace Core.ServerIO
{
    public static class CookieParser
    {
        public static CookieCollection FindDomainCookies(WebHeaderCollection headers)
        {
            CookieCollection cookies = new CookieCollection();
            for (int i = 0; i < headers.Count; i++)
            {
                // The key comparison is exact and case-sensitive.
                if ("Set-Cookie" == headers.AllKeys[i])
                {
                    String rawCookies = headers[headers.AllKeys[i]];
                    // An expires date has a comma after its weekday, as in expires=Wed,
                    // DD-Mon-YYYY hh:mm:ss GMT; the regex drops that comma so the split below
                    // separates only cookies.
                    if (rawCookies.Contains(","))
                    {
                        String cookieExpiresPT = @"(?<day>expires=[A-Z,a-z]{3}),(?<date>\s\d{2}[-\s][A-Z,a-z]{3}[-\s]\d{4}\s\d{2}:\d{2}:\d{2}\sgmt)";
                        String replacement = @"${day}${date}";
                        rawCookies = Regex.Replace(rawCookies, cookieExpiresPT, replacement, RegexOptions.IgnoreCase);
                    }
                    String[] cooky = rawCookies.Split(',');
                    for (int j = 0; j < cooky.Length; j++)
                    {
                        Cookie ck = new Cookie();
                        String[] fields = cooky[j].Split(';');
                        foreach (String s in fields)
                        {
                            String[] flds = s.Trim().Split('=');
                            flds[0] = flds[0].ToLower();
                            if (flds[0] == "domain")
                                ck.Domain = s.Split('=')[1];
                            else if (flds[0] == "expires")
                            {
                                String expires = flds[1];
                                // Restores the comma after the weekday removed above so
                                // Convert.ToDateTime can parse the date.
                                expires = Regex.Replace(expires, @"(?<day>(sun|mon|tue|wed|thu|fri|sat))", "${day},", RegexOptions.IgnoreCase);
                                ck.Expires = Convert.ToDateTime(expires);
                            }
                            else if (flds[0] == "path")
                            {
                                ck.Path = flds[1];
                            }
                        }
                        // The first field is name=value, split at its first '='. A first field
                        // without '=' throws.
                        fields[0] = fields[0].Trim();
                        ck.Name = fields[0].Split('=')[0];
                        // Limiting the split to two parts keeps '=' inside the value, so
                        // token=ab== yields ab==.
                        ck.Value = fields[0].Split(new[] { '=' }, 2)[1];
                        cookies.Add(ck);
                    }
                }
            }
            return cookies;
        }
    }
}
