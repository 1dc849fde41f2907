/*
 * Holds regex patterns for upper-cased file and folder names; DocumentFiles replaces the \d{3,4}
 * in FunkB and Grupp with a literal number.
 */
namespace BrataRex.Common.Functions
{
    public class RegexString
    {
        public static string FunkB = @"^FUNKB\d{3,4}\..";
        public static string Grupp = @"^GRUPP\d{3,4}\..";
        public static string XText = @"^XTEXT\d{3,6}\.TXT";
        public static string Obj = @"^OBJ\d{3,6}\..";
        public static string Page = @"^PAGE\s\d{1,4}\.XML";
        public static string Picture = @"^PICTURE\s\d{1,5}$";
    }
}
