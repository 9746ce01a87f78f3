/*
 * Independent static helpers for the client with no shared state. They fill company fields into
 * tab URL templates and pick black or white text for a hex background colour by weighted
 * brightness. They also supply page sizes, add a language suffix to keys, truncate text, round
 * times to slot boundaries and check email address format.
 */
using System.Drawing;
using System.Globalization;
using System.Text.RegularExpressions;
using SELVANO.Shared.Models;
using Color = System.Drawing.Color;

namespace SELVANO.Client.Helpers
{
    public static class Utils
    {
        /// <summary>
        /// Plain holder of string settings with no behaviour of its own.
        /// </summary>
        public class Tenant
        {
            public string authority { get; set; }
            public string clientid { get; set; }
            public string audience { get; set; }
            public string organization { get; set; }
            public string tenant_id { get; set; }
        }
        /// <summary>
        /// Replaces each 0name0 token in the template with the matching company field, ignoring
        /// case. For example "q=0CompanyName0" with Name "Acme" gives "q=Acme". When company is
        /// null no token is replaced and the template is stored unchanged.
        /// </summary>
        public static void UrlParser(CustomTabs c, string url, Company company)
        {
            if (c!=null && company!=null)
            {
                url = url.Replace("0companyweb0", company.Web,StringComparison.OrdinalIgnoreCase);
                url = url.Replace("0companyname0", company.Name, StringComparison.OrdinalIgnoreCase);
                url = url.Replace("0companycity0", company.City, StringComparison.OrdinalIgnoreCase);
                // The country name is read through the company's navigation property rather than
                // from a plain field.
                url = url.Replace("0companycountry0", company.CountryNavigation.CountryName, StringComparison.OrdinalIgnoreCase);
                url = url.Replace("0companydepartment0", company.Department, StringComparison.OrdinalIgnoreCase);
                url = url.Replace("0companystate0", company.State, StringComparison.OrdinalIgnoreCase);
                url = url.Replace("0companystreet0", company.Street, StringComparison.OrdinalIgnoreCase);
                url = url.Replace("0companyzip0", company.Zip, StringComparison.OrdinalIgnoreCase);
                url = url.Replace("0companyfinancekey0", company.FinanceKey, StringComparison.OrdinalIgnoreCase);
                url = url.Replace("0companyfax0", company.Fax, StringComparison.OrdinalIgnoreCase);
                url = url.Replace("0companymail0", company.Mail, StringComparison.OrdinalIgnoreCase);
                url = url.Replace("0companyphone0", company.Phone, StringComparison.OrdinalIgnoreCase);
                url = url.Replace("0companyvat0", company.VAT, StringComparison.OrdinalIgnoreCase);

            }
            c.Url = url;

        }
        /// <summary>
        /// Only the first seven characters are used, so a "#RRGGBBAA" value is reduced to
        /// "#RRGGBB". Substring throws on a string shorter than seven characters.
        /// </summary>
        public static string GetContrastColor(string color)
        {
            color = color.Substring(0, 7);
            // The threshold of 130 is on the 0–255 brightness scale. "#FFFF00" gives 76.245 +
            // 149.685 = 225, so black is returned. "#0000FF" gives 29, so white is returned.
            if (Brightness(color) > 130)
            {
                return "black";
            }
            else
            {
                return "white";
            }

        }
       
        private static int Brightness(Color c)
        {
            // Weights the red, green and blue channels by 0.299, 0.587 and 0.114, and the cast
            // truncates the fraction.
            return (int)(
                c.R * .299 +
                c.G * .587 +
                c.B * .114);
        }


        private static int Brightness(string color)
        {
            ColorConverter colorConvert = new System.Drawing.ColorConverter();
            var sysColor = colorConvert.ConvertFromString(color);
            if (sysColor != null)
            {
                return Brightness((Color)sysColor);
            }
            // Returning 1 makes an unconvertible colour count as dark, so white text is chosen.
            return 1;
        }
        public static int[] GetPageSizes()
        {
            // A new array is built on each call, so a caller may change its copy freely.
            int[] pageSizes = { 10, 20, 40, 100 };
            return pageSizes;
        }

        public static string SetLanguagePostfix(string s)
        {
            // Any UI culture whose name starts with "da" gets the "_da" suffix, and every other
            // culture falls back to "_us".
            if (CultureInfo.DefaultThreadCurrentUICulture.Name.ToLower().StartsWith("da"))
            {
                return s + "_da";
            }
            else
            {
                return s + "_us";
            }
        }

        public static string TruncateWithEllipsis(string text, int length)
        {
            if (text!=null)
            {
                // Two dots are appended, so the result can be length + 2 characters long. For
                // example "Hello world" with a length of 5 gives "Hello..". Null passes through
                // unchanged.
                if (text.Length > length)
                    return text.Substring(0, length) + "..";
                else
                    return text;
            }
            else
            {
                return text;
            }
          
        }

        public static DateTime TruncateTime(DateTime dt)
        {
            // Drops seconds and fractions of a second. The new DateTime has an Unspecified Kind
            // whatever the input's Kind was.
            return new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, 0);
        }
        public static DateTime GetNextHalfHourSlotStart(DateTime dt)
        {
            // For example 10:15 becomes 10:30, while 10:30 and 10:45 become 11:00. AddHours rolls
            // 23:40 over to 00:00 on the next day.
            if(dt.Minute<30)
                return new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, 30, 0);
            else
                return new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, 0, 0).AddHours(1);
        }
        public static DateTime GetNextFullHourSlotStart(DateTime dt)
        {
                // Always moves forward, so an exact 10:00 becomes 11:00 rather than staying at
                // 10:00.
                return new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, 0, 0).AddHours(1);
        }

        public static bool IsValidEmail(string email)
        {
            if (String.IsNullOrWhiteSpace(email))
                return false;

            // First converts the domain to its ASCII form. An invalid internationalised domain or
            // a regex timeout rejects the address before the format check runs.
            try
            {
                // Normalize the domain
                email = Regex.Replace(email, @"(@)(.+)$", DomainMapper,
                                      RegexOptions.None, TimeSpan.FromMilliseconds(200));

                // Examines the domain part of the email and normalizes it.
                string DomainMapper(Match match)
                {
                    // Use IdnMapping class to convert Unicode domain names.
                    var idn = new IdnMapping();

                    // Pull out and process domain name (throws ArgumentException on invalid)
                    var domainName = idn.GetAscii(match.Groups[2].Value);

                    // Rebuilds the text as "@" plus the ASCII domain. The local part before it is
                    // left untouched.
                    return match.Groups[1].Value + domainName;
                }
            }
            catch (RegexMatchTimeoutException e)
            {
                return false;
            }
            catch (ArgumentException e)
            {
                return false;
            }

            try
            {
                return Regex.IsMatch(email,
                    @"^[^@\s]+@[^@\s]+\.[^@\s]+$",
                    RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(250));
            }
            catch (RegexMatchTimeoutException)
            {
                return false;
            }
        }
    }
}
