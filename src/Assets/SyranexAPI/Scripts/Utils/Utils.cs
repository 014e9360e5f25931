using System.Text.RegularExpressions;

namespace Assets.SyranexAPI.Scripts.Utils
{
    public static class Utils {

        // A local part of letters, digits and ._%+-, an @, then dot-separated domain labels ending
        // in a top-level domain of at least two letters, e.g. "name.surname@mail.example.com".
        private static readonly Regex emailRegex = new Regex(@"^[A-Za-z0-9._%+-]+@([A-Za-z0-9-]+\.)+[A-Za-z]{2,}$");

        public static bool IsValidEmail(string email) {
            return emailRegex.IsMatch(email);
        }
    }
}
