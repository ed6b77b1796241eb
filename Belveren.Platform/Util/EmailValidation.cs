using System.Text.RegularExpressions;

namespace Belveren.Platform.Util
{
    public static class EmailValidation
    {
        private static readonly Regex format = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$");

        /// <summary>Whether the text has the form of an e-mail address (name@domain.tld).</summary>
        public static bool IsValidFormat(string email)
        {
            // Null gives false; leading and trailing spaces are ignored.
            return email != null && format.IsMatch(email.Trim());
        }
    }
}
