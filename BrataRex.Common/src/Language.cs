/*
 * Holds shared culture and number-format objects and builds a display string of the server's
 * cultures.
 */
using System;
using System.Globalization;

namespace BrataRex.Common
{
    public class Language
    {
        public static System.Resources.ResourceManager ResourceManager;

        public static void SetServerCulture(string str)
        {
            ServerCulture = "";

            string[] stringArray = str.Split('\n');

            // A string with no '\n', the empty string included, gives the looked-up text for that
            // key instead of a list.
            if (stringArray.Length == 1)
            {
                ServerCulture = LanguageResourceManager.LM.Text("Ej implementerat");
            }
            else
            {
                // Each piece gets " ; " appended, so "a\nb" becomes "a ; b ; "; ServerCulture was
                // cleared first, so repeated calls do not accumulate.
                foreach (string stemp in stringArray)
                {
                    ServerCulture = ServerCulture + stemp + " ; ";
                }
            }
        }

        #region -- CCultureInfo --
        public static CultureInfo SwedishCulture = new CultureInfo("sv-SE", false);        
        public static string ServerCulture = "";
        #endregion


        public static NumberFormatInfo DisplayNumberFormatInfo = new NumberFormatInfo();
        public static NumberFormatInfo DisplayNumberFormatInfoWithOutDigitGrouping = new NumberFormatInfo();
    }
}
